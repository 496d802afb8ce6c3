// Stand-in for the game engine's API (headless): objects, game objects, components, behaviours.
namespace UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

[AttributeUsage(AttributeTargets.Field)]
public sealed class SerializeField : Attribute { }

[AttributeUsage(AttributeTargets.Class)]
public sealed class ExecuteInEditMode : Attribute { }

/// <summary>AddComponent adds the named component first when the object lacks it.</summary>
[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public sealed class RequireComponent : Attribute
{
    public RequireComponent(Type requiredComponent)
    {
        this.Type = requiredComponent;
    }

    internal Type Type { get; }
}

public class Object
{
    /// <summary>Set once the object is really destroyed: it then compares equal to null.</summary>
    internal bool destroyed;
    private string objectName;

    public virtual string name
    {
        get => this.objectName;
        set => this.objectName = value;
    }

    public static implicit operator bool(Object o) => !IsNull(o);
    public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);
    public static Object Instantiate(Object original) => Engine.Clone(original, null);
    /// <summary>
    /// Here and in the generic overload below, the rotation argument is ignored, so the copy keeps
    /// the original's rotation. Unity gives the new object the rotation that was passed in.
    /// </summary>
    public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Engine.Clone(original, position);
    public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null);

    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
        (T)Engine.Clone(original, position);

    /// <summary>Destroys the object at the end of the frame (a component: just that component).</summary>
    public static void Destroy(Object obj) => Engine.DestroyLater(obj, 0f);
    public static void Destroy(Object obj, float t) => Engine.DestroyLater(obj, t);

    /// <summary>Keeps the object's root across scene loads.</summary>
    public static void DontDestroyOnLoad(Object target)
    {
        GameObject go = target as GameObject ?? (target as Component)?.gameObject;
        // Here a call on a child object keeps that child's whole root, unlike Unity, where
        // DontDestroyOnLoad only works on root objects and only warns when given a child.
        if (go != null)
            go.transform.root.gameObject.kept = true;
    }

    /// <summary>The first object of the type on an active scene object (null when none).</summary>
    public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

    public static Object FindObjectOfType(Type type) =>
        Engine.Objects.Where(g => !g.destroyed && g.activeInHierarchy)
            .SelectMany(g => new Object[] { g }.Concat(g.components))
            .FirstOrDefault(type.IsInstanceOfType);

    public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
    public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
    /// <summary>
    /// This stub gives just the name, while Unity's ToString adds the object's type in parentheses
    /// after the name.
    /// </summary>
    public override string ToString() => this.name;
    internal Object ShallowCopy() => (Object)this.MemberwiseClone();
    private static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
}

public sealed class GameObject : Object
{
    internal readonly List<Component> components = new();
    internal bool prefab;
    internal bool kept;
    private bool active = true;
    public GameObject(string name) : this(name, false, true) { }

    internal GameObject(string name, bool prefab, bool register)
    {
        this.name = name;
        this.prefab = prefab;
        this.Attach(new Transform());
        if (register)
            Engine.Register(this);
    }

    /// <summary>
    /// Any string is accepted as a tag in this stub, unlike Unity, which throws when the tag is not
    /// defined.
    /// </summary>
    public string tag { get; set; } = "Untagged";
    public int layer { get; set; }
    public Transform transform => (Transform)this.components[0];
    public GameObject gameObject => this;
    public bool activeSelf => this.active;
    public bool activeInHierarchy => this.active && (this.transform.parent == null || this.transform.parent.gameObject.activeInHierarchy);

    public void SetActive(bool value)
    {
        if (this.active != value)
        {
            this.active = value;
            Engine.Refresh(this);
        }
    }

    public T AddComponent<T>() where T : Component => (T)this.AddComponent(typeof(T));

    public Component AddComponent(Type type)
    {
        foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
        {
            if (this.GetComponent(req.Type) == null)
                this.AddComponent(req.Type);
        }

        if (type == typeof(RectTransform))
            return this.transform as RectTransform ?? this.UseRectTransform();

        var c = (Component)Activator.CreateInstance(type, true);
        this.Attach(c);
        if (!this.prefab)
        {
            Engine.Live.Add(c);
            if (c is MonoBehaviour b)
                Engine.Sync(b);
        }

        return c;
    }

    public T GetComponent<T>() => this.components.OfType<T>().FirstOrDefault();
    public Component GetComponent(Type type) => this.components.Find(type.IsInstanceOfType);
    public T GetComponentInChildren<T>(bool includeInactive = false) => this.GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

    /// <summary>The components on the object and below it, depth first.</summary>
    public T[] GetComponentsInChildren<T>(bool includeInactive = false)
    {
        var list = new List<T>();
        this.Collect(list, includeInactive);
        return list.ToArray();
    }

    /// <summary>
    /// This stub searches inactive objects too, unlike Unity's default, which returns only
    /// components on active objects.
    /// </summary>
    public T GetComponentInParent<T>()
    {
        for (Transform t = this.transform; t != null; t = t.parent)
        {
            T c = t.gameObject.GetComponent<T>();
            if (c != null)
                return c;
        }

        return default;
    }

    /// <summary>Calls the method of that name on every script of the object.</summary>
    public void SendMessage(string methodName) => Engine.Send(this, methodName, null, false, true);
    public void SendMessage(string methodName, object value) => Engine.Send(this, methodName, value, true, true);
    internal void SetActiveQuietly(bool value) => this.active = value;

    internal void Attach(Component c)
    {
        c.go = this;
        this.components.Add(c);
    }

    private void Collect<T>(List<T> list, bool includeInactive)
    {
        if (includeInactive || this.activeInHierarchy)
        {
            list.AddRange(this.components.OfType<T>());
            foreach (Transform child in this.transform.children)
                child.gameObject.Collect(list, includeInactive);
        }
    }

    /// <summary>UI objects carry a RectTransform in place of the plain Transform.</summary>
    private RectTransform UseRectTransform()
    {
        Transform old = this.transform;
        var rt = new RectTransform { go = this, localPosition = old.localPosition, localRotation = old.localRotation, localScale = old.localScale };
        rt.parentTransform = old.parentTransform;
        rt.children.AddRange(old.children);
        rt.children.ForEach(child => child.parentTransform = rt);
        if (old.parentTransform != null)
        {
            List<Transform> siblings = old.parentTransform.children;
            siblings[siblings.IndexOf(old)] = rt;
        }

        this.components[0] = rt;
        old.destroyed = true;
        return rt;
    }
}

public class Component : Object
{
    internal GameObject go;
    public GameObject gameObject => this.go;
    public Transform transform => this.go.transform;

    public string tag
    {
        get => this.go.tag;
        set => this.go.tag = value;
    }

    public override string name
    {
        get => this.go != null ? this.go.name : base.name;
        set => this.go.name = value;
    }

    public T GetComponent<T>() => this.go.GetComponent<T>();
    public T GetComponentInChildren<T>(bool includeInactive = false) => this.go.GetComponentInChildren<T>(includeInactive);
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) => this.go.GetComponentsInChildren<T>(includeInactive);
    public T GetComponentInParent<T>() => this.go.GetComponentInParent<T>();

    /// <summary>Instantiate: copies the state of the original into this new component.</summary>
    internal virtual void CopyFrom(Component original, Dictionary<Object, Object> map) =>
        Engine.CopyFields(original, this, this.GetType(), map, 0);
}

public class Behaviour : Component
{
    internal bool enabledField = true;

    public bool enabled
    {
        get => this.enabledField;
        set
        {
            if (this.enabledField != value)
            {
                this.enabledField = value;
                if (this is MonoBehaviour b)
                    Engine.Sync(b);
            }
        }
    }

    public bool isActiveAndEnabled => this is MonoBehaviour b ? b.on : this.enabledField && this.go.activeInHierarchy;

    internal override void CopyFrom(Component original, Dictionary<Object, Object> map)
    {
        base.CopyFrom(original, map);
        this.enabledField = ((Behaviour)original).enabledField;
    }
}

/// <summary>The game's scripts: their messages are found by name (see Engine.Call).</summary>
public class MonoBehaviour : Behaviour
{
    internal bool awoken;
    internal bool on;
    internal bool started;
    public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
    public void StopAllCoroutines() => Engine.StopCoroutines(this);
    public void StopCoroutine(Coroutine routine) => routine.Done = true;

    /// <summary>Calls the method of that name after time seconds, then every repeatRate seconds (game time).</summary>
    public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.AddTimer(this, methodName, time, repeatRate);
}

public class Transform : Component, IEnumerable
{
    internal readonly List<Transform> children = new();
    internal Transform parentTransform;
    public Vector3 localPosition { get; set; }
    public Quaternion localRotation { get; set; } = Quaternion.identity;
    public Vector3 localScale { get; set; } = Vector3.one;

    /// <summary>Plain composition: the parent's position plus the local position.</summary>
    public Vector3 position
    {
        // Unity also applies the parent's rotation and scale to the local position. This stub
        // ignores both, in the getter and in the setter.
        get => this.parentTransform == null ? this.localPosition : this.parentTransform.position + this.localPosition;
        set => this.localPosition = this.parentTransform == null ? value : value - this.parentTransform.position;
    }

    public Transform parent
    {
        get => this.parentTransform;
        set => this.SetParent(value, true);
    }

    public Transform root => this.parentTransform == null ? this : this.parentTransform.root;
    public void SetParent(Transform parent) => this.SetParent(parent, true);

    public void SetParent(Transform parent, bool worldPositionStays)
    {
        Vector3 world = this.position;
        this.parentTransform?.children.Remove(this);
        this.parentTransform = parent;
        parent?.children.Add(this);
        if (worldPositionStays)
            this.position = world;

        Engine.Refresh(this.gameObject);
    }

    /// <summary>
    /// This stub ignores rotation and scale here and in InverseTransformPoint, unlike Unity, which
    /// applies the transform's full rotation and scale.
    /// </summary>
    public Vector3 TransformPoint(Vector3 point) => this.position + point;
    public Vector3 TransformPoint(float x, float y, float z) => this.TransformPoint(new Vector3(x, y, z));
    public Vector3 InverseTransformPoint(Vector3 point) => point - this.position;
    public IEnumerator GetEnumerator() => this.children.ToArray().GetEnumerator();

    internal override void CopyFrom(Component original, Dictionary<Object, Object> map)
    {
        var t = (Transform)original;
        this.localPosition = t.localPosition;
        this.localRotation = t.localRotation;
        this.localScale = t.localScale;
    }
}

public sealed class RectTransform : Transform
{
    public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
    public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
    public Vector2 pivot = new Vector2(0.5f, 0.5f);
    public Vector2 sizeDelta;

    /// <summary>The position relative to the parent (the anchors are not laid out).</summary>
    public Vector2 anchoredPosition
    {
        get => this.localPosition;
        set => this.localPosition = new Vector3(value.x, value.y, this.localPosition.z);
    }

    /// <summary>The rectangle around the pivot; its size is sizeDelta.</summary>
    public Rect rect => new Rect(-this.pivot.x * this.sizeDelta.x, -this.pivot.y * this.sizeDelta.y, this.sizeDelta.x, this.sizeDelta.y);

    internal override void CopyFrom(Component original, Dictionary<Object, Object> map)
    {
        base.CopyFrom(original, map);
        var t = (RectTransform)original;
        this.anchorMin = t.anchorMin;
        this.anchorMax = t.anchorMax;
        this.pivot = t.pivot;
        this.sizeDelta = t.sizeDelta;
    }
}
