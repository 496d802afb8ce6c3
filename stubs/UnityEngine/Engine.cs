// Stand-in for the game engine's API (headless): the player's core (messages, frames, coroutines,
// copies, destroys, scene loads) and the Host class through which the host program drives it.
#pragma warning disable SYSLIB0050 // the engine's serializer rules: [Serializable], [NonSerialized]

namespace UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

/// <summary>The engine player's part; only the host program and tests call it.</summary>
public static class Host
{
    public static List<string> Lines { get; } = new();

    /// <summary>Registers a scene builder; Awake/OnEnable wait until the builder returns.</summary>
    public static void RegisterScene(string name, Action build)
    {
        if (!Engine.Scenes.ContainsKey(name))
            Engine.SceneOrder.Add(name);

        Engine.Scenes[name] = build;
    }

    /// <summary>Clears every object, prefab, resource, scene, key, the time and the printed lines.</summary>
    public static void Reset()
    {
        foreach (GameObject go in Engine.Objects.Concat(Engine.Prefabs))
        {
            go.destroyed = true;
            go.components.ForEach(c => c.destroyed = true);
        }

        foreach (IList list in new IList[] { Engine.Objects, Engine.Prefabs, Engine.Live, Engine.Routines, Engine.Timers, Engine.TimedDestroys, Engine.PendingDestroys, Engine.SceneOrder, Engine.Assets })
            list.Clear();
        Engine.Scenes.Clear();
        Engine.Placeholders.Clear();
        Engine.PendingLoad = null;
        Engine.Building = Engine.MessageDepth = 0;
        Input.Clear();
        Time.Reset();
        Random.InitState(0);
        Application.loadedLevelName = string.Empty;
        Lines.Clear();
    }

    /// <summary>Builds the named scene as the first scene (no OnLevelWasLoaded).</summary>
    public static void LoadFirstScene(string name) => Engine.LoadScene(name, true);
    public static void Step() => Engine.Step();

    /// <summary>Steps for seconds / 0.02 frames.</summary>
    public static void Run(float seconds)
    {
        for (int i = (int)Math.Round(seconds / 0.02); i > 0; i--)
            Engine.Step();
    }

    /// <summary>A prefab root: in no scene, no messages, not found, kept across loads.</summary>
    public static GameObject NewPrefab(string name) => new GameObject(name, true, true);

    /// <summary>A child object; a prefab's child is a prefab part.</summary>
    public static GameObject NewChild(GameObject parent, string name)
    {
        var go = new GameObject(name, parent.prefab, true);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    public static void RegisterResource(string path, Object asset)
    {
        Engine.Assets.RemoveAll(a => a.Key == path);
        Engine.Assets.Add(new KeyValuePair<string, Object>(path, asset));
    }

    /// <summary>Trigger contact both ways (OnTriggerEnter2D); false when it cannot happen.</summary>
    public static bool Touch(GameObject a, GameObject b) => Engine.Contact(a, b, "OnTriggerEnter2D");
    public static bool Leave(GameObject a, GameObject b) => Engine.Contact(a, b, "OnTriggerExit2D");

    /// <summary>The first active scene object of that name, or null.</summary>
    public static GameObject Find(string name) =>
        Engine.Objects.Find(g => !g.destroyed && g.name == name && g.activeInHierarchy);

    public static void Print(string line)
    {
        Console.WriteLine(line);
        Lines.Add(line);
    }
}

internal static class Engine
{
    internal static readonly List<GameObject> Objects = new();
    internal static readonly List<GameObject> Prefabs = new();
    internal static readonly List<Component> Live = new();
    internal static readonly List<Coroutine> Routines = new();
    internal static readonly List<Timer> Timers = new();
    internal static readonly List<KeyValuePair<Object, double>> TimedDestroys = new();
    internal static readonly List<Object> PendingDestroys = new();
    internal static readonly Dictionary<string, Action> Scenes = new();
    internal static readonly List<string> SceneOrder = new();
    internal static readonly List<KeyValuePair<string, Object>> Assets = new();
    internal static readonly Dictionary<(Type, string), Object> Placeholders = new();
    internal static string PendingLoad;
    internal static int Building;
    internal static int MessageDepth;
    private const double Epsilon = 1e-4;
    private const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
    private static readonly Dictionary<(Type, string), MethodInfo[]> Methods = new();
    private static readonly object NotCopied = new();
    internal static void Register(GameObject go) => (go.prefab ? Prefabs : Objects).Add(go);

    /// <summary>The most-derived methods of that name with no and with one parameter, private or not.</summary>
    private static MethodInfo[] FindMethods(Type type, string name)
    {
        if (!Methods.TryGetValue((type, name), out MethodInfo[] found))
        {
            found = new MethodInfo[2];
            for (Type t = type; t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Declared).Where(m => m.Name == name && !m.IsGenericMethodDefinition))
                {
                    int n = m.GetParameters().Length;
                    if (n < 2 && found[n] == null)
                        found[n] = m;
                }
            }

            Methods[(type, name)] = found;
        }

        return found;
    }

    private static MethodInfo Pick(MonoBehaviour b, string name, bool hasArg)
    {
        MethodInfo[] ms = FindMethods(b.GetType(), name);
        return hasArg ? ms[1] ?? ms[0] : ms[0];
    }

    /// <summary>Runs game code: an exception is printed as the engine logs it, and play goes on.</summary>
    private static T Guard<T>(Func<T> run)
    {
        MessageDepth++;
        try
        {
            return run();
        }
        catch (Exception e)
        {
            Host.Print("ERROR: " + (e is TargetInvocationException t ? t.InnerException : e));
            return default;
        }
        finally
        {
            MessageDepth--;
        }
    }

    internal static object Call(MonoBehaviour b, string name, bool hasArg = false, object arg = null)
    {
        MethodInfo m = Pick(b, name, hasArg);
        return m == null ? null : Guard(() => m.Invoke(b, m.GetParameters().Length == 1 ? new[] { arg } : null));
    }

    /// <summary>SendMessage: every script of the object that has the method (disabled ones too).</summary>
    internal static void Send(GameObject go, string name, object arg, bool hasArg, bool requireReceiver)
    {
        if (go.prefab)
            return;

        var receivers = go.components.OfType<MonoBehaviour>().Where(b => Pick(b, name, hasArg) != null).ToArray();
        foreach (MonoBehaviour b in receivers)
        {
            if (!b.destroyed)
                Call(b, name, hasArg, arg);
        }

        if (receivers.Length == 0 && requireReceiver)
            Host.Print($"ERROR: SendMessage {name} has no receiver! ({go.name})");
    }

    /// <summary>Brings a script in line with its object: Awake once active, OnEnable/OnDisable.</summary>
    internal static void Sync(MonoBehaviour b)
    {
        if (b.destroyed || b.go.prefab || Building > 0)
            return;

        if (!b.awoken && b.go.activeInHierarchy)
        {
            b.awoken = true;
            Call(b, "Awake");
            if (b.destroyed)
                return;
        }

        bool active = b.go.activeInHierarchy, want = b.awoken && active && b.enabledField;
        if (want != b.on)
        {
            b.on = want;
            Call(b, want ? "OnEnable" : "OnDisable");
        }

        if (!active)
            StopCoroutines(b);
    }

    internal static void Refresh(GameObject go)
    {
        if (!go.prefab && Building == 0 && !go.destroyed)
        {
            foreach (MonoBehaviour b in go.GetComponentsInChildren<MonoBehaviour>(true))
                Sync(b);
        }
    }

    private static MonoBehaviour[] Scripts() => Live.OfType<MonoBehaviour>().ToArray();

    /// <summary>The components of the type that are not destroyed, on active objects.</summary>
    private static T[] Active<T>() where T : Component => Live.OfType<T>().Where(c => !c.destroyed && c.gameObject.activeInHierarchy).ToArray();

    private static void Broadcast(string name)
    {
        foreach (MonoBehaviour b in Scripts().Where(b => !b.destroyed && b.on && b.started))
            Call(b, name);
    }

    internal static bool Contact(GameObject a, GameObject b, string message)
    {
        Collider2D ca = a?.components.OfType<Collider2D>().FirstOrDefault(c => c.enabled);
        Collider2D cb = b?.components.OfType<Collider2D>().FirstOrDefault(c => c.enabled);
        // Only the first enabled collider of each object is used, and neither isTrigger nor a
        // rigid body is checked, so any two active objects with colliders exchange the message;
        // Unity sends trigger messages only when one collider is a trigger and one of the two
        // objects has a Rigidbody2D.
        if (ca == null || cb == null || !a.activeInHierarchy || !b.activeInHierarchy)
            return false;

        // The engine's physics runs after the Starts of the frame: none is left pending.
        RunStarts();
        Deliver(ca, message, cb);
        Deliver(cb, message, ca);
        return true;
    }

    /// <summary>Physics messages go to the collider's object and to its rigid body's object.</summary>
    private static void Deliver(Collider2D own, string message, Collider2D other)
    {
        Send(own.gameObject, message, other, true, false);
        Rigidbody2D body = own.attachedRigidbody;
        if (body != null && body.gameObject != own.gameObject)
            Send(body.gameObject, message, other, true, false);
    }

    private static void RunStarts()
    {
        foreach (MonoBehaviour b in Scripts().Where(b => !b.destroyed && b.on && !b.started))
        {
            b.started = true;
            if (Call(b, "Start") is IEnumerator routine)
                StartCoroutine(b, routine);
        }
    }

    internal static void Step()
    {
        Input.NextFrame();
        Time.Advance();
        RunStarts();
        // FixedUpdate runs exactly once per frame here, before Update, and not at all while the
        // time scale is 0; Unity runs it zero or more times per frame to keep to its fixed
        // timestep.
        if (Time.timeScale != 0f)
            Broadcast("FixedUpdate");

        // Bodies move by velocity times the frame's deltaTime, with no collision response and no
        // gravity whatever gravityScale holds; Unity's physics integrates them in its own fixed
        // step.
        foreach (Rigidbody2D body in Active<Rigidbody2D>())
            body.transform.position += (Vector3)(body.velocity * Time.deltaTime);

        Broadcast("Update");
        RunRoutines(false);
        RunTimers();
        foreach (var pair in TimedDestroys.Where(p => Time.Now + Epsilon >= p.Value).ToArray())
        {
            TimedDestroys.Remove(pair);
            DestroyLater(pair.Key, 0f);
        }

        foreach (Animator animator in Active<Animator>().Where(a => a.enabled))
            animator.Advance(Time.deltaTime);

        Broadcast("LateUpdate");
        CheckVisibility();
        RunRoutines(true);
        FlushDestroys();
        if (PendingLoad != null)
        {
            string scene = PendingLoad;
            PendingLoad = null;
            LoadScene(scene, false);
        }
    }

    /// <summary>A renderer leaving the main camera's view rectangle gets OnBecameInvisible.</summary>
    private static void CheckVisibility()
    {
        Camera cam = Camera.main;
        if (cam == null)
            return;

        Vector3 c = cam.transform.position;
        foreach (Renderer r in Active<Renderer>().Where(r => r.enabled))
        {
            Vector3 p = r.transform.position;
            // Only the renderer's position is tested against the main camera's orthographic
            // rectangle (size 5 and aspect 16/9 give half-extents 5 by about 8.89), and only
            // OnBecameInvisible is sent; Unity tests the renderer's bounds against every camera
            // and also sends OnBecameVisible.
            bool inside = Math.Abs(p.y - c.y) <= cam.orthographicSize && Math.Abs(p.x - c.x) <= cam.orthographicSize * cam.aspect;
            if (r.seen && !inside)
                Send(r.gameObject, "OnBecameInvisible", null, false, false);

            r.seen = inside;
        }
    }

    internal static void LoadScene(string name, bool first)
    {
        if (!Scenes.TryGetValue(name, out Action build))
        {
            Host.Print($"ERROR: Scene '{name}' couldn't be loaded: no scene is registered under that name.");
            return;
        }

        if (!first)
        {
            foreach (GameObject go in Objects.Where(g => !g.destroyed && g.transform.parent == null && !g.kept).ToArray())
                DestroyNow(go);

            Cleanup();
        }

        Application.loadedLevelName = name;
        Host.Print("scene: " + name);
        Building++;
        try
        {
            build();
        }
        catch (Exception e)
        {
            Host.Print("ERROR: " + e);
        }

        Building--;

        foreach (MonoBehaviour b in Scripts().Where(b => !b.awoken))
            Sync(b);

        foreach (MonoBehaviour b in first ? new MonoBehaviour[0] : Scripts())
        {
            if (!b.destroyed && b.gameObject.activeInHierarchy)
                Call(b, "OnLevelWasLoaded", true, SceneOrder.IndexOf(name));
        }
    }

    internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
    {
        var c = new Coroutine { Owner = owner, Body = routine };
        if (owner.destroyed || !owner.gameObject.activeInHierarchy)
        {
            Host.Print($"ERROR: Coroutine couldn't be started because the game object '{owner.name}' is inactive!");
            c.Done = true;
            return c;
        }

        Routines.Add(c);
        Advance(c);
        return c;
    }

    internal static void StopCoroutines(MonoBehaviour owner)
    {
        foreach (Coroutine c in Routines.Where(c => ReferenceEquals(c.Owner, owner)))
            c.Done = true;
    }

    /// <summary>Runs the routine to its next yield and records what it waits for.</summary>
    private static void Advance(Coroutine c)
    {
        while (!c.Done)
        {
            if (!Guard(c.Body.MoveNext))
            {
                c.Done = true;
                foreach (Coroutine w in c.Waiters.Where(w => !w.Done && ReferenceEquals(w.Wait, c) && !w.Owner.destroyed).ToArray())
                    Advance(w);

                return;
            }

            object y = c.Body.Current;
            if (y is IEnumerator nested && !(y is CustomYieldInstruction))
                y = StartCoroutine(c.Owner, nested);

            c.Frame = Time.frameCount;
            c.Wait = y;
            if (y is WaitForSeconds seconds)
                c.Until = Time.Now + seconds.Seconds;

            bool ready = y is CustomYieldInstruction custom ? !custom.keepWaiting : y is Coroutine inner && inner.Done;
            if (!ready)
            {
                (y as Coroutine)?.Waiters.Add(c);
                return;
            }
        }
    }

    private static void RunRoutines(bool endOfFrame)
    {
        foreach (Coroutine c in Routines.ToArray())
        {
            if (c.Done)
                continue;

            if (c.Owner.destroyed || !c.Owner.gameObject.activeInHierarchy)
            {
                c.Done = true;
                continue;
            }

            bool later = c.Frame < Time.frameCount;
            bool due = endOfFrame
                ? c.Wait is WaitForEndOfFrame
                : c.Wait switch
                {
                    WaitForEndOfFrame _ => false,
                    Coroutine _ => false,
                    WaitForSeconds _ => later && Time.Now + Epsilon >= c.Until,
                    CustomYieldInstruction custom => !custom.keepWaiting,
                    _ => later,
                };
            if (due)
                Advance(c);
        }

        Routines.RemoveAll(c => c.Done);
    }

    internal static void AddTimer(MonoBehaviour owner, string method, float time, float rate) =>
        Timers.Add(new Timer { Owner = owner, Method = method, At = Time.Now + time, Rate = rate });

    private static void RunTimers()
    {
        Timers.RemoveAll(t => t.Owner.destroyed);
        foreach (Timer t in Timers.Where(t => Time.Now + Epsilon >= t.At).ToArray())
        {
            t.At += t.Rate;
            Call(t.Owner, t.Method);
        }
    }

    internal static void DestroyLater(Object obj, float t)
    {
        if (obj == null)
            return;

        if ((obj as GameObject ?? (obj as Component)?.gameObject)?.prefab == true)
            Host.Print("ERROR: Destroying assets is not permitted to avoid data loss: " + obj.name);
        else if (t > 0f)
            TimedDestroys.Add(new KeyValuePair<Object, double>(obj, Time.Now + t));
        else if (!PendingDestroys.Contains(obj))
            PendingDestroys.Add(obj);
    }

    private static void FlushDestroys()
    {
        while (PendingDestroys.Count > 0)
        {
            Object[] due = PendingDestroys.ToArray();
            PendingDestroys.Clear();
            foreach (Object o in due)
                DestroyNow(o);
        }

        Cleanup();
    }

    private static void Cleanup()
    {
        Objects.RemoveAll(g => g.destroyed);
        Live.RemoveAll(c => c.destroyed);
    }

    /// <summary>OnDisable, then OnDestroy; afterwards the objects compare equal to null.</summary>
    private static void DestroyNow(Object obj)
    {
        if (obj.destroyed)
            return;

        var root = obj as GameObject;
        GameObject[] gos = root == null ? new GameObject[0]
            : root.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToArray();
        Component[] parts = root == null ? new[] { (Component)obj } : gos.SelectMany(x => x.components).ToArray();
        MonoBehaviour[] scripts = parts.OfType<MonoBehaviour>().ToArray();
        foreach (MonoBehaviour b in scripts.Where(b => b.on))
        {
            b.on = false;
            Call(b, "OnDisable");
        }

        foreach (MonoBehaviour b in scripts.Where(b => b.awoken))
            Call(b, "OnDestroy");

        foreach (Component c in parts)
        {
            c.destroyed = true;
            (c as MonoBehaviour)?.StopAllCoroutines();
            if (root == null)
                c.go.components.Remove(c);
        }

        root?.transform.parent?.children.Remove(root.transform);
        foreach (GameObject x in gos)
            x.destroyed = true;

        obj.destroyed = true;
    }

    internal static Object Clone(Object original, Vector3? position)
    {
        if (original == null)
            throw new ArgumentException("The Object you want to instantiate is null.");

        GameObject source = original as GameObject ?? (original as Component)?.gameObject;
        if (source == null)
        {
            Object copy = original.ShallowCopy();
            copy.name = original.name + "(Clone)";
            return copy;
        }

        var map = new Dictionary<Object, Object>();
        var created = new List<GameObject>();
        GameObject root = CopyTree(source, null, map, created);
        foreach (var pair in map.Where(p => p.Key is Component).ToArray())
            ((Component)pair.Value).CopyFrom((Component)pair.Key, map);

        root.name = source.name + "(Clone)";
        root.transform.localPosition = position ?? source.transform.position;
        foreach (GameObject go in created)
        {
            Objects.Add(go);
            Live.AddRange(go.components.Skip(1));
        }

        Refresh(root);
        return map[original];
    }

    private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<GameObject> created)
    {
        var go = new GameObject(source.name, false, false) { tag = source.tag, layer = source.layer };
        go.SetActiveQuietly(source.activeSelf);
        if (source.transform is RectTransform)
            go.AddComponent<RectTransform>();

        created.Add(go);
        map[source] = go;
        if (parent != null)
        {
            go.transform.parentTransform = parent;
            parent.children.Add(go.transform);
        }

        map[source.transform] = go.transform;
        foreach (Component from in source.components.Skip(1))
        {
            var to = (Component)Activator.CreateInstance(from.GetType(), true);
            go.Attach(to);
            map[from] = to;
        }

        foreach (Transform child in source.transform.children)
            CopyTree(child.gameObject, go.transform, map, created);

        return go;
    }

    /// <summary>
    /// Copies the fields the engine's serializer would keep: references to engine objects
    /// (pointed at the copy when inside the copied hierarchy), plain values, and [Serializable]
    /// classes, structs, arrays and lists deep; not delegates, readonly or [NonSerialized] fields.
    /// </summary>
    internal static void CopyFields(object source, object target, Type type, Dictionary<Object, Object> map, int depth)
    {
        for (Type t = type; t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
        {
            // Every instance field that passes these checks is copied, private ones without
            // [SerializeField] included; Unity's serializer, and so Instantiate, keeps only public
            // fields and those marked [SerializeField].
            foreach (FieldInfo f in t.GetFields(Declared).Where(f => !f.IsInitOnly && !f.IsNotSerialized && Copyable(f.FieldType)))
            {
                object v = CopyValue(f.GetValue(source), map, depth);
                if (v != NotCopied)
                    f.SetValue(target, v);
            }
        }
    }

    private static bool IsSystem(Type t) => t.Assembly == typeof(object).Assembly || t.Assembly.GetName().Name.StartsWith("System");

    private static bool Copyable(Type t)
    {
        if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
            return Copyable(t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0]);

        return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t)
               || (t.IsSerializable && !IsSystem(t) && !typeof(Delegate).IsAssignableFrom(t));
    }

    private static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
    {
        switch (v)
        {
            case null:
                return null;
            case Object o:
                return map.TryGetValue(o, out Object copy) ? copy : o;
            case UnityEventBase e:
                return e.Copy(map);
            case Array a:
                var array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                    array.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);

                return array;
            case IList list when v.GetType().IsGenericType:
                var newList = (IList)Activator.CreateInstance(v.GetType());
                foreach (object item in list)
                    newList.Add(CopyValue(item, map, depth + 1));

                return newList;
        }

        Type t = v.GetType();
        if (t.IsPrimitive || t.IsEnum || IsSystem(t) || t.Assembly == typeof(Object).Assembly)
            return v;

        if (depth > 10)
            return NotCopied;

        object target = t.IsValueType ? v
            : t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true)
                : RuntimeHelpers.GetUninitializedObject(t);
        CopyFields(v, target, t, map, depth + 1);
        return target;
    }
}

internal sealed class Timer
{
    internal MonoBehaviour Owner;
    internal string Method;
    internal double At;
    internal float Rate;
}
