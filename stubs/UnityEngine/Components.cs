// Stand-in for the Unity engine's camera, 2D physics, animation, particles, audio and meshes:
// state only, no renderer and no sound device.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is discarded and AddComponent adds nothing for it, whereas Unity adds the
        /// required component when the class is added to an object.
        /// </summary>
        public RequireComponent(Type type)
        {
        }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;
    }

    /// <summary>
    /// An orthographic camera looking down the z axis; screen pixels start at the bottom left.
    /// </summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        /// <summary>
        /// Returns the first camera found on any active object, whereas Unity returns the first
        /// enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main { get { return FindObjectOfType(typeof(Camera)) as Camera; } }

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        public Ray ScreenPointToRay(Vector3 position)
        {
            var center = transform.position;
            var origin = new Vector3(center.x + (position.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect,
                center.y + (position.y / Screen.height - 0.5f) * 2 * orthographicSize, center.z);
            // The ray always points along +z and the camera's rotation is ignored, while Unity
            // builds the ray from the camera's rotation and projection.
            return new Ray { origin = origin, direction = new Vector3(0, 0, 1) };
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var center = transform.position;
            return new Vector3(((position.x - center.x) / (2 * orthographicSize * aspect) + 0.5f) * Screen.width,
                ((position.y - center.y) / (2 * orthographicSize) + 0.5f) * Screen.height, position.z - center.z);
        }
    }

    public static class Screen
    {
        public static int width = 1536;
        public static int height = 2048;
    }

    public static class LayerMask
    {
        private static readonly string[] _layers = { "Default", null, null, null, null, "UI", null, null, "2D_Colliders" };

        public static int NameToLayer(string layerName)
        {
            return Array.IndexOf(_layers, layerName);
        }
    }

    public class Collider2D : Behaviour
    {
        internal virtual bool OverlapPoint(Vector2 point)
        {
            return false;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public Vector2 offset;

        internal override bool OverlapPoint(Vector2 point)
        {
            var scale = transform.lossyScale;
            var center = transform.position + Vector3.Scale(scale, offset);
            return Math.Abs(point.x - center.x) <= Math.Abs(size.x * scale.x) / 2 &&
                Math.Abs(point.y - center.y) <= Math.Abs(size.y * scale.y) / 2;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        /// <summary>
        /// A ray along the view finds the first collider, active and on a layer of the mask, that
        /// holds the origin point.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            // Direction and distance are ignored and the first collider in object order that holds
            // the origin wins, whereas Unity casts along the direction for the distance and
            // returns the nearest hit.
            return new RaycastHit2D
            {
                collider = EngineHost.Objects.Where(x => x.activeInHierarchy && ((1 << x.layer) & layerMask) != 0)
                    .SelectMany(x => x._components).OfType<Collider2D>().FirstOrDefault(x => x.OverlapPoint(origin))
            };
        }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> _parameters = new Dictionary<string, bool>();

        public float speed = 1;

        public void SetBool(string name, bool value)
        {
            _parameters[name] = value;
        }

        public bool GetBool(string name)
        {
            return _parameters.TryGetValue(name, out var value) && value;
        }

        /// <summary>
        /// With no state machine to consume it, a trigger stays set.
        /// </summary>
        public void SetTrigger(string name)
        {
            _parameters[name] = true;
        }
    }

    public class Renderer : Component
    {
        public string sortingLayerName;
    }

    public class ParticleSystem : Component
    {
        private bool _playing;
        private float _stopAt;

        public float duration = 1;
        public Renderer renderer = new Renderer();

        public bool isPlaying { get { return _playing && Time.time < _stopAt; } }

        public void Play()
        {
            _playing = true;
            _stopAt = Time.time + duration;
        }

        public void Stop()
        {
            _playing = false;
        }
    }

    public class AudioClip : Object
    {
        public float length;

        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public class AudioSource : Behaviour
    {
        private bool _playing;
        private float _startedAt;

        public AudioClip clip;
        public float volume = 1;
        public bool loop;

        public bool isPlaying
        {
            get { return _playing && clip != null && (loop || Time.time < _startedAt + clip.length); }
        }

        public void Play()
        {
            _playing = true;
            _startedAt = Time.time;
        }

        public void Stop()
        {
            _playing = false;
        }

        /// <summary>
        /// With no sound device, a one-shot leaves nothing to track.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1)
        {
        }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices;
        public int[] triangles;

        public void Clear()
        {
            // Unity leaves empty arrays after Clear; here both become null.
            vertices = null;
            triangles = null;
        }

        public void Optimize()
        {
        }

        public void RecalculateNormals()
        {
        }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh = new Mesh();
    }

    public class MeshRenderer : Renderer
    {
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            EngineHost.Log.WriteLine(message);
        }
    }

    public enum KeyCode { None, Escape }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key)
        {
            return EngineHost.IsPressed(key);
        }
    }

    public static class Application
    {
        /// <summary>
        /// Saves the prefs, as the engine does on quit, and asks the host to end.
        /// </summary>
        public static void Quit()
        {
            EngineHost.Quit();
        }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            return EngineHost.LoadSceneAsync(name);
        }
    }
}
