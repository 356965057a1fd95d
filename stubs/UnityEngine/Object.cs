// Stand-in for the Unity engine's object model: objects, game objects, components and their
// messages. No renderer; the host (example/) builds the scenes and steps the frames (EngineHost).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Object
    {
        private string _name;
        internal bool _destroyed;

        public virtual string name { get { return _name; } set { _name = value; } }

        /// <summary>
        /// A destroyed object compares equal to null, as in the engine.
        /// </summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a._destroyed, bNull = (object)b == null || b._destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return o != null;
        }

        /// <summary>
        /// Destruction takes effect at once, so the object compares equal to null right after this
        /// call, and no OnDestroy message is sent; Unity defers destruction to the end of the
        /// current frame and calls OnDestroy.
        /// </summary>
        public static void Destroy(Object o)
        {
            var go = o is Component c ? c.gameObject : o as GameObject;
            if (o is GameObject || o is Transform)
            {
                // A Transform takes its whole object tree with it here, whereas Unity refuses to
                // destroy a Transform and logs an error.
                go.DestroyTree();
            }
            else if (o is Component component && !component._destroyed)
            {
                component.SetEnabledState(false);
                component._destroyed = true;
                go._components.Remove(component);
            }
        }

        public static void DontDestroyOnLoad(Object o)
        {
            var go = o is Component c ? c.gameObject : (GameObject)o;
            // For a child, its root's tree is kept here, whereas Unity applies DontDestroyOnLoad
            // only to root objects and warns for others.
            go.transform.root.gameObject._keepOnLoad = true;
        }

        /// <summary>
        /// The first live component of the type on an object active in the hierarchy.
        /// </summary>
        public static Object FindObjectOfType(Type type)
        {
            return EngineHost.Objects.Where(x => x.activeInHierarchy)
                .SelectMany(x => x._components).FirstOrDefault(type.IsInstanceOfType);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _keepOnLoad;
        private bool _activeSelf = true;

        public GameObject(string name)
        {
            this.name = name;
            EngineHost.Register(this);
            AddComponent<Transform>();
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return (Transform)_components[0]; } }
        public int layer { get; set; }
        public bool activeSelf { get { return _activeSelf; } }

        public bool activeInHierarchy
        {
            get { return !_destroyed && _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Enables or disables every behaviour of the subtree whose state in the hierarchy changes.
        /// </summary>
        public void SetActive(bool value)
        {
            if (_activeSelf == value || _destroyed)
            {
                return;
            }
            var subtree = Subtree().ToList();
            var before = subtree.Select(x => x.activeInHierarchy).ToList();
            _activeSelf = value;
            for (int i = 0; i < subtree.Count && !EngineHost.Building; i++)
            {
                if (subtree[i].activeInHierarchy != before[i])
                {
                    subtree[i]._components.ToList().ForEach(x => x.SetEnabledState(!before[i]));
                }
            }
        }

        public T AddComponent<T>() where T : Component
        {
            var component = Activator.CreateInstance<T>();
            component.Attach(this);
            _components.Add(component);
            if (activeInHierarchy && !EngineHost.Building)
            {
                component.SetEnabledState(true);
            }
            return component;
        }

        public T GetComponent<T>()
        {
            return _components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>()
        {
            // Inactive objects are included, whereas Unity's parameterless GetComponentsInChildren
            // skips them.
            return Subtree().SelectMany(x => x._components).OfType<T>().ToArray();
        }

        /// <summary>
        /// Calls the named method, public or not, on each of the object's components.
        /// </summary>
        public void SendMessage(string methodName, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            foreach (var component in _components.ToList())
            {
                received |= component.Invoke(methodName);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                throw new MissingMethodException(name, methodName);
            }
        }

        internal IEnumerable<GameObject> Subtree()
        {
            yield return this;
            foreach (var child in transform._children.ToList())
            {
                foreach (var go in child.gameObject.Subtree())
                {
                    yield return go;
                }
            }
        }

        internal void DestroyTree()
        {
            if (_destroyed)
            {
                return;
            }
            SetActive(false);
            foreach (var go in Subtree().ToList())
            {
                go._destroyed = true;
                go._components.ForEach(x => x._destroyed = true);
                EngineHost.Unregister(go);
            }
            transform.parent = null;
        }
    }

    public class Component : Object
    {
        private GameObject _gameObject;

        public GameObject gameObject { get { return _gameObject; } }
        public Transform transform { get { return _gameObject.transform; } }
        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

        public override string name { get { return _gameObject.name; } set { _gameObject.name = value; } }

        public T GetComponent<T>()
        {
            return _gameObject.GetComponent<T>();
        }

        internal void Attach(GameObject go)
        {
            _gameObject = go;
        }

        internal virtual void SetEnabledState(bool enabled)
        {
        }

        /// <summary>
        /// Calls a parameterless method by name, public or not, declared here or in a base class.
        /// </summary>
        internal bool Invoke(string methodName)
        {
            for (var type = GetType(); type != null && type != typeof(Component); type = type.BaseType)
            {
                var method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (method != null)
                {
                    var result = method.Invoke(this, null);
                    if (result is IEnumerator routine && this is MonoBehaviour behaviour)
                    {
                        behaviour.StartCoroutine(routine);
                    }
                    return true;
                }
            }
            return false;
        }
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool _awoken;
        internal bool _started;
        internal bool _enabled;
        internal readonly List<Coroutine> _coroutines = new List<Coroutine>();

        internal override void SetEnabledState(bool enabled)
        {
            if (enabled && !_enabled)
            {
                _enabled = true;
                if (!_awoken)
                {
                    _awoken = true;
                    Invoke("Awake");
                }
                if (_enabled && !_destroyed)
                {
                    Invoke("OnEnable");
                }
            }
            else if (!enabled && _enabled)
            {
                _enabled = false;
                StopAllCoroutines();
                Invoke("OnDisable");
            }
        }

        /// <summary>
        /// Runs the routine to its first yield at once; the host resumes it over the frames.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(this, routine);
            _coroutines.Add(coroutine);
            coroutine.MoveNext();
            return coroutine;
        }

        public void StopCoroutine(Coroutine coroutine)
        {
            if (coroutine != null)
            {
                coroutine.Done = true;
                _coroutines.Remove(coroutine);
            }
        }

        public void StopAllCoroutines()
        {
            _coroutines.ToList().ForEach(StopCoroutine);
        }
    }

    public class Transform : Component
    {
        private Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent
        {
            get { return _parent; }
            set
            {
                if (_parent != null)
                {
                    _parent._children.Remove(this);
                }
                // Only the link changes, so localPosition keeps its value and the world position
                // moves; Unity's parent setter keeps the world position and adjusts the local
                // values instead.
                _parent = value;
                if (value != null)
                {
                    value._children.Add(this);
                }
            }
        }

        public Transform root { get { return _parent == null ? this : _parent.root; } }

        public Vector3 lossyScale
        {
            get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); }
        }

        /// <summary>
        /// World position through the parent chain, with scale and no rotation.
        /// </summary>
        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.position + Vector3.Scale(_parent.lossyScale, localPosition); }
        }

        /// <summary>
        /// Parents' rotations are not combined, while Unity's rotation includes them.
        /// </summary>
        public Quaternion rotation { get { return localRotation; } }
    }
}
