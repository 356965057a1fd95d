using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// What the scene files and the animations hold in the engine: objects with their components,
/// blank placeholder art and sounds, and the animation events.
/// </summary>
public static class SceneKit
{
    private class AnimationEvent
    {
        public GameObject Shown;
        public float Delay;
        public Action Action;
        public float ShownAt = -1;
        public bool Fired;
    }

    private static readonly List<AnimationEvent> _animationEvents = new List<AnimationEvent>();

    public static GameObject Make(string name, GameObject parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null)
        {
            go.transform.parent = parent.transform;
        }
        go.SetActive(active);
        return go;
    }

    public static T Add<T>(string name, GameObject parent = null, bool active = true) where T : Component
    {
        return Make(name, parent, active).AddComponent<T>();
    }

    public static UILabel Label(string name, GameObject parent, string text = "")
    {
        var label = Add<UILabel>(name, parent);
        label.text = text;
        return label;
    }

    public static UISprite Sprite(string name, GameObject parent, string spriteName, bool active = true)
    {
        var sprite = Add<UISprite>(name, parent, active);
        sprite.spriteName = spriteName;
        return sprite;
    }

    /// <summary>
    /// A button on its sprite; with a target, its click calls that method, as a prefab's button
    /// does.
    /// </summary>
    public static UIButton Button(string name, GameObject parent, MonoBehaviour target = null, string method = null, bool active = true)
    {
        var button = Sprite(name, parent, "button", active).gameObject.AddComponent<UIButton>();
        if (target != null)
        {
            button.onClick.Add(new EventDelegate(target, method));
        }
        return button;
    }

    /// <summary>
    /// A world object that a touch can hit: a box collider on the 2D_Colliders layer.
    /// </summary>
    public static GameObject Tappable(string name, GameObject parent, float x, float y, float size, bool active = true)
    {
        var go = Make(name, parent, active);
        go.layer = LayerMask.NameToLayer("2D_Colliders");
        go.transform.localPosition = new Vector3(x, y, 0);
        go.AddComponent<BoxCollider2D>().size = new Vector2(size, size);
        return go;
    }

    public static Animator Animator(string name, GameObject parent)
    {
        return Add<Animator>(name, parent);
    }

    /// <summary>
    /// The audio manager with blank placeholder clips: effects 0 to 24 (20 on: the notes of the birds on the wire) and the two music tracks.
    /// </summary>
    public static AudioManager Audio()
    {
        var audio = Add<AudioManager>("AudioManager");
        audio.SfxClips = Enumerable.Range(0, 25).Select(i => new AudioClip("Sfx_" + i, 1f)).ToList();
        audio.MusicClips = new List<AudioClip> { new AudioClip("Menu", 60f), new AudioClip("Round", 60f) };
        return audio;
    }

    /// <summary>
    /// An animation event: the action runs once the object has been shown for the delay, again on
    /// each later showing.
    /// </summary>
    public static void OnShown(GameObject shown, float delay, Action action)
    {
        _animationEvents.Add(new AnimationEvent { Shown = shown, Delay = delay, Action = action });
    }

    public static void ClearAnimationEvents()
    {
        _animationEvents.Clear();
    }

    public static void RunAnimationEvents()
    {
        foreach (var animationEvent in _animationEvents.ToList())
        {
            if (!animationEvent.Shown.activeInHierarchy)
            {
                animationEvent.ShownAt = -1;
                animationEvent.Fired = false;
                continue;
            }
            if (animationEvent.ShownAt < 0)
            {
                animationEvent.ShownAt = Time.time;
            }
            if (!animationEvent.Fired && Time.time - animationEvent.ShownAt >= animationEvent.Delay - 0.001f)
            {
                animationEvent.Fired = true;
                animationEvent.Action();
            }
        }
    }
}
