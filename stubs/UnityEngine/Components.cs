// Stand-in for the game engine's API (headless): assets, rendering, camera, physics, audio and the
// animator, as plain data with the little behaviour the game relies on.
namespace UnityEngine;

using System;
using System.Collections.Generic;

public sealed class Sprite : Object { }

public sealed class Font : Object { }

public sealed class AudioClip : Object { }

public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

public class Renderer : Component
{
    /// <summary>Whether the object was inside the camera's view at the last check.</summary>
    [NonSerialized]
    internal bool seen;
    public bool enabled { get; set; } = true;
    public string sortingLayerName { get; set; } = "Default";
}

public sealed class SpriteRenderer : Renderer
{
    public Sprite sprite { get; set; }
    public Color color { get; set; } = Color.white;
}

public sealed class Camera : Behaviour
{
    public float orthographicSize = 5f;
    public float aspect = 16f / 9f;

    /// <summary>The first active, enabled camera tagged MainCamera.</summary>
    public static Camera main
    {
        get
        {
            foreach (Component c in Engine.Live)
            {
                if (c is Camera cam && !cam.destroyed && cam.enabled && cam.tag == "MainCamera" && cam.gameObject.activeInHierarchy)
                    return cam;
            }

            return null;
        }
    }
}

public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

[RequireComponent(typeof(RectTransform))]
public sealed class Canvas : Behaviour
{
    public RenderMode renderMode { get; set; }
    public int sortingOrder { get; set; }
}

public sealed class AudioListener : Behaviour { }

/// <summary>Records what is played by printing it.</summary>
public sealed class AudioSource : Behaviour
{
    public AudioClip clip { get; set; }
    public bool loop { get; set; }

    /// <summary>Prints "music: clip".</summary>
    public void Play()
    {
        if (this.clip != null)
            Host.Print("music: " + this.clip.name);
    }

    public void Stop() { }

    /// <summary>Prints "sound: clip".</summary>
    public void PlayOneShot(AudioClip clip)
    {
        if (clip == null)
        {
            Host.Print("ERROR: PlayOneShot was called with a null AudioClip.");
            return;
        }

        Host.Print("sound: " + clip.name);
    }
}

public enum ForceMode2D { Force, Impulse }

/// <summary>Moves by its velocity each frame; no solver, no gravity.</summary>
public sealed class Rigidbody2D : Component
{
    public Vector2 velocity { get; set; }
    public float mass { get; set; } = 1f;
    public float gravityScale { get; set; } = 1f;

    public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) =>
        this.velocity += mode == ForceMode2D.Impulse ? force / this.mass : force / this.mass * Time.fixedDeltaTime;
}

public class Collider2D : Behaviour
{
    public bool isTrigger { get; set; }

    /// <summary>The rigid body on the object or on a parent.</summary>
    public Rigidbody2D attachedRigidbody => this.GetComponentInParent<Rigidbody2D>();
}

public sealed class BoxCollider2D : Collider2D { }

public sealed class CircleCollider2D : Collider2D
{
    public float radius { get; set; } = 0.5f;
}

/// <summary>A collision the host reports (OnCollisionExit2D); the host makes it from the other collider.</summary>
public class Collision2D
{
    public Collision2D(Collider2D collider)
    {
        this.collider = collider;
    }

    public Collider2D collider { get; }
    public GameObject gameObject => this.collider.gameObject;
}

public struct AnimatorStateInfo
{
    private readonly string state;

    internal AnimatorStateInfo(string state)
    {
        this.state = state;
    }

    public bool IsName(string name) => this.state == name;
}

/// <summary>
/// Keeps its parameters; a trigger, or a bool turning true, makes the state of that name current;
/// a state with a length the host set returns to DefaultState after it; events the host added
/// are sent to the object as animation events.
/// </summary>
public sealed class Animator : Behaviour
{
    /// <summary>Host: the state an animation returns to, and the first state.</summary>
    public string DefaultState = "Idle";
    private Dictionary<string, bool> bools = new();
    private Dictionary<string, float> lengths = new();
    private List<AnimationEvent> events = new();
    private HashSet<int> fired = new();
    private string current;
    private double timeInState;
    private string CurrentState => this.current ?? this.DefaultState;

    /// <summary>Host: the state's length in seconds; without one it stays until changed.</summary>
    public void SetLength(string state, float seconds) => this.lengths[state] = seconds;

    /// <summary>Host: calls the method on the object when the state has been current that long.</summary>
    public void AddEvent(string state, float atSeconds, string methodName) =>
        this.events.Add(new AnimationEvent { State = state, At = atSeconds, Method = methodName });

    public void Play(string state) => this.Enter(state);
    public void SetTrigger(string name) => this.Enter(name);
    public void ResetTrigger(string name) { }

    public void SetBool(string name, bool value)
    {
        this.bools.TryGetValue(name, out bool old);
        this.bools[name] = value;
        if (value && !old)
            this.Enter(name);
        else if (!value && old && this.CurrentState == name)
            this.Enter(this.DefaultState);
    }

    public bool GetBool(string name) => this.bools.TryGetValue(name, out bool v) && v;
    public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(this.CurrentState);

    internal void Advance(float dt)
    {
        string state = this.CurrentState;
        this.timeInState += dt;
        for (int i = 0; i < this.events.Count && this.CurrentState == state; i++)
        {
            AnimationEvent e = this.events[i];
            if (e.State == state && this.timeInState + 1e-4 >= e.At && this.fired.Add(i))
                Engine.Send(this.gameObject, e.Method, null, false, true);
        }

        if (this.CurrentState == state && this.lengths.TryGetValue(state, out float length)
            && this.timeInState + 1e-4 >= length)
        {
            this.Enter(this.DefaultState);
        }
    }

    internal override void CopyFrom(Component original, Dictionary<Object, Object> map)
    {
        base.CopyFrom(original, map);
        var a = (Animator)original;
        this.bools = new Dictionary<string, bool>(a.bools);
        this.lengths = new Dictionary<string, float>(a.lengths);
        this.fired = new HashSet<int>(a.fired);
    }

    private void Enter(string state)
    {
        this.current = state;
        this.timeInState = 0;
        this.fired.Clear();
    }

    private struct AnimationEvent
    {
        public string State;
        public float At;
        public string Method;
    }
}
