// Stand-in for the Unity engine's player loop, seen from the host side: scenes are built by
// builders that the host registers, frames are stepped by a time step, keys are held for a time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class EngineHost
    {
        private static readonly List<GameObject> _objects = new List<GameObject>();
        private static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
        private static readonly Dictionary<KeyCode, float> _heldKeys = new Dictionary<KeyCode, float>();
        private static readonly HashSet<KeyCode> _pressedKeys = new HashSet<KeyCode>();
        private static string _pendingScene;
        private static AsyncOperation _pendingLoad;

        /// <summary>
        /// While a scene is being built, no message runs; Awake and OnEnable follow the build.
        /// </summary>
        public static bool Building { get; private set; }
        public static bool QuitRequested { get; internal set; }
        public static string SceneName { get; private set; }
        public static TextWriter Log = Console.Out;

        public static IEnumerable<GameObject> Objects { get { return _objects.ToList(); } }

        internal static void Register(GameObject go)
        {
            _objects.Add(go);
        }

        internal static void Unregister(GameObject go)
        {
            _objects.Remove(go);
        }

        public static void RegisterScene(string name, Action build)
        {
            _scenes[name] = build;
        }

        /// <summary>
        /// Drops every object, the game time and the held keys, for a fresh start in this process.
        /// </summary>
        public static void Reset()
        {
            _objects.Where(x => x.transform.parent == null).ToList().ForEach(x => x.DestroyTree());
            _objects.Clear();
            _heldKeys.Clear();
            _pressedKeys.Clear();
            _pendingScene = null;
            QuitRequested = false;
            Time.time = 0;
            Time.frameCount = 0;
        }

        /// <summary>
        /// Unloads what is not kept on load, builds the named scene, then wakes its objects.
        /// </summary>
        public static void LoadScene(string name)
        {
            _objects.Where(x => x.transform.parent == null && !x._keepOnLoad).ToList().ForEach(x => x.DestroyTree());
            SceneName = name;
            Building = true;
            try
            {
                _scenes[name]();
            }
            finally
            {
                Building = false;
            }
            foreach (var go in Objects.Where(x => x.activeInHierarchy))
            {
                go._components.ToList().ForEach(x => x.SetEnabledState(true));
            }
        }

        internal static AsyncOperation LoadSceneAsync(string name)
        {
            _pendingScene = name;
            return _pendingLoad = new AsyncOperation();
        }

        /// <summary>
        /// Holds the key down from the next frame for that many seconds, at least one frame. Only a
        /// key that was up counts as pressed, on the first frame it is held.
        /// </summary>
        public static void HoldKey(KeyCode key, float seconds)
        {
            if (!_heldKeys.ContainsKey(key))
            {
                _pressedKeys.Add(key);
            }
            _heldKeys[key] = seconds;
        }

        internal static bool IsPressed(KeyCode key)
        {
            return _pressedKeys.Contains(key);
        }

        /// <summary>
        /// One frame: Start for new behaviours, Update, coroutines, then the end of the frame.
        /// </summary>
        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Time.frameCount++;

            foreach (var behaviour in LiveBehaviours())
            {
                if (!behaviour._started && behaviour._enabled && !behaviour._destroyed)
                {
                    behaviour._started = true;
                    behaviour.Invoke("Start");
                }
            }
            // Only Start, Update and coroutines run in a step; Unity also calls FixedUpdate and
            // LateUpdate, so those methods never run in this stub.
            foreach (var behaviour in LiveBehaviours())
            {
                if (behaviour._started && behaviour._enabled && !behaviour._destroyed)
                {
                    behaviour.Invoke("Update");
                }
            }
            ResumeCoroutines(false);
            ResumeCoroutines(true);

            _pressedKeys.Clear();
            foreach (var key in _heldKeys.Keys.ToList())
            {
                if ((_heldKeys[key] -= deltaTime) <= 0.0001f)
                {
                    _heldKeys.Remove(key);
                }
            }
            if (_pendingScene != null)
            {
                var name = _pendingScene;
                _pendingScene = null;
                // The scene is built in one go at the end of the step after the request, and
                // isDone turns true only afterwards, whereas Unity loads the scene in the
                // background over several frames.
                LoadScene(name);
                _pendingLoad.isDone = true;
            }
        }

        internal static void Quit()
        {
            foreach (var behaviour in LiveBehaviours())
            {
                behaviour.Invoke("OnApplicationQuit");
            }
            PlayerPrefs.Save();
            QuitRequested = true;
        }

        private static List<MonoBehaviour> LiveBehaviours()
        {
            return _objects.Where(x => x.activeInHierarchy).SelectMany(x => x._components).OfType<MonoBehaviour>().ToList();
        }

        private static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (var coroutine in _objects.SelectMany(x => x._components).OfType<MonoBehaviour>().SelectMany(x => x._coroutines).ToList())
            {
                if (!coroutine.Done && coroutine.Ready(endOfFrame))
                {
                    coroutine.MoveNext();
                }
            }
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        private readonly MonoBehaviour _owner;
        private readonly IEnumerator _routine;
        private int _yieldFrame;
        private float _resumeAt;
        internal bool Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            _owner = owner;
            _routine = routine;
        }

        internal void MoveNext()
        {
            if (!_routine.MoveNext())
            {
                _owner.StopCoroutine(this);
                return;
            }
            _yieldFrame = Time.frameCount;
            if (_routine.Current is WaitForSeconds wait)
            {
                _resumeAt = Time.time + wait.Seconds;
            }
        }

        internal bool Ready(bool endOfFrame)
        {
            switch (_routine.Current)
            {
                case WaitForEndOfFrame _:
                    return endOfFrame;
                case WaitForSeconds _:
                    return !endOfFrame && Time.time + 0.0001f >= _resumeAt;
                case AsyncOperation operation:
                    return operation.isDone;
                case Coroutine inner:
                    return inner.Done;
                default:
                    return !endOfFrame && Time.frameCount > _yieldFrame;
            }
        }
    }
}
