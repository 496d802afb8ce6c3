// Stand-in for the game engine's API (headless): the player's core (messages, frames, coroutines,
// copies, destroys, scene loads) and the Host class through which the host program drives it.
#pragma warning disable SYSLIB0050 // the engine's serializer rules: [Serializable], [NonSerialized]

namespace UnityEngine
{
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
        public static List<string> Lines { get; } = new List<string>();

        /// <summary>Registers a scene builder; Awake/OnEnable wait until the builder returns.</summary>
        public static void RegisterScene(string name, Action build)
        {
            if (!Engine.Scenes.ContainsKey(name))
            {
                Engine.SceneOrder.Add(name);
            }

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

            Engine.Objects.Clear();
            Engine.Prefabs.Clear();
            Engine.Live.Clear();
            Engine.Routines.Clear();
            Engine.Timers.Clear();
            Engine.TimedDestroys.Clear();
            Engine.PendingDestroys.Clear();
            Engine.Scenes.Clear();
            Engine.SceneOrder.Clear();
            Engine.Assets.Clear();
            Engine.Placeholders.Clear();
            Engine.PendingLoad = null;
            Engine.Building = 0;
            Engine.MessageDepth = 0;
            Input.Clear();
            Time.Reset();
            Random.InitState(0);
            Application.loadedLevelName = string.Empty;
            Lines.Clear();
        }

        /// <summary>Builds the named scene as the first scene (no OnLevelWasLoaded).</summary>
        public static void LoadFirstScene(string name) => Engine.LoadScene(name, true);

        /// <summary>One frame.</summary>
        public static void Step() => Engine.Step();

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / 0.02);
            for (int i = 0; i < frames; i++)
            {
                Engine.Step();
            }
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
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<GameObject> Prefabs = new List<GameObject>();
        internal static readonly List<Component> Live = new List<Component>();
        internal static readonly List<Coroutine> Routines = new List<Coroutine>();
        internal static readonly List<Timer> Timers = new List<Timer>();
        internal static readonly List<KeyValuePair<Object, double>> TimedDestroys = new List<KeyValuePair<Object, double>>();
        internal static readonly List<Object> PendingDestroys = new List<Object>();
        internal static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        internal static readonly List<string> SceneOrder = new List<string>();
        internal static readonly List<KeyValuePair<string, Object>> Assets = new List<KeyValuePair<string, Object>>();
        internal static readonly Dictionary<(Type, string), Object> Placeholders = new Dictionary<(Type, string), Object>();
        internal static string PendingLoad;
        internal static int Building;
        internal static int MessageDepth;

        private const double Epsilon = 1e-4;
        private const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private static readonly Dictionary<(Type, string), MethodInfo[]> Methods = new Dictionary<(Type, string), MethodInfo[]>();
        private static readonly object NotCopied = new object();

        internal static void Register(GameObject go) => (go.prefab ? Prefabs : Objects).Add(go);

        // ---- messages ----

        /// <summary>The most-derived method of that name with no or one parameter, private or not.</summary>
        private static MethodInfo[] FindMethods(Type type, string name)
        {
            if (Methods.TryGetValue((type, name), out var found))
            {
                return found;
            }

            found = new MethodInfo[2];
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Declared))
                {
                    int n = m.GetParameters().Length;
                    if (m.Name == name && n < 2 && found[n] == null && !m.IsGenericMethodDefinition)
                    {
                        found[n] = m;
                    }
                }
            }

            Methods[(type, name)] = found;
            return found;
        }

        internal static bool Has(MonoBehaviour b, string name)
        {
            var ms = FindMethods(b.GetType(), name);
            return ms[0] != null || ms[1] != null;
        }

        /// <summary>Calls a message; an exception is printed as the engine logs it, and play goes on.</summary>
        internal static object Call(MonoBehaviour b, string name, bool hasArg = false, object arg = null)
        {
            var ms = FindMethods(b.GetType(), name);
            MethodInfo m = hasArg ? ms[1] ?? ms[0] : ms[0] ?? ms[1];
            if (m == null)
            {
                return null;
            }

            object[] args = null;
            if (m.GetParameters().Length == 1)
            {
                Type p = m.GetParameters()[0].ParameterType;
                args = new[] { hasArg ? arg : p.IsValueType ? Activator.CreateInstance(p) : null };
            }

            MessageDepth++;
            try
            {
                return m.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                Host.Print("ERROR: " + e.InnerException);
            }
            catch (ArgumentException e)
            {
                Host.Print("ERROR: " + name + ": " + e.Message);
            }
            finally
            {
                MessageDepth--;
            }

            return null;
        }

        /// <summary>SendMessage: every script of the object that has the method (disabled ones too).</summary>
        internal static void Send(GameObject go, string name, object arg, bool hasArg, bool requireReceiver)
        {
            if (go == null || go.prefab)
            {
                return;
            }

            bool found = false;
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour b && !b.destroyed && Has(b, name))
                {
                    found = true;
                    Call(b, name, hasArg, arg);
                }
            }

            if (!found && requireReceiver)
            {
                Host.Print($"ERROR: SendMessage {name} has no receiver! ({go.name})");
            }
        }

        /// <summary>Brings a script in line with its object: Awake once active, OnEnable/OnDisable.</summary>
        internal static void Sync(MonoBehaviour b)
        {
            if (b.destroyed || b.go.prefab || Building > 0)
            {
                return;
            }

            if (!b.awoken && b.go.activeInHierarchy)
            {
                b.awoken = true;
                Call(b, "Awake");
                if (b.destroyed)
                {
                    return;
                }
            }

            bool active = b.go.activeInHierarchy;
            bool want = b.awoken && active && b.enabledField;
            if (want && !b.on)
            {
                b.on = true;
                Call(b, "OnEnable");
            }
            else if (!want && b.on)
            {
                b.on = false;
                Call(b, "OnDisable");
            }

            if (!active)
            {
                StopCoroutines(b);
            }
        }

        internal static void Refresh(GameObject go)
        {
            if (!go.prefab && Building == 0 && !go.destroyed)
            {
                foreach (MonoBehaviour b in go.GetComponentsInChildren<MonoBehaviour>(true))
                {
                    Sync(b);
                }
            }
        }

        private static IEnumerable<MonoBehaviour> Scripts() => Live.ToArray().OfType<MonoBehaviour>();

        private static void Broadcast(string name)
        {
            foreach (MonoBehaviour b in Scripts())
            {
                if (!b.destroyed && b.on && b.started)
                {
                    Call(b, name);
                }
            }
        }

        internal static bool Contact(GameObject a, GameObject b, string message)
        {
            Collider2D ca = a == null ? null : EnabledCollider(a);
            Collider2D cb = b == null ? null : EnabledCollider(b);
            if (ca == null || cb == null || !a.activeInHierarchy || !b.activeInHierarchy)
            {
                return false;
            }

            Deliver(a, ca, message, cb);
            Deliver(b, cb, message, ca);
            return true;
        }

        private static Collider2D EnabledCollider(GameObject go) =>
            go.components.OfType<Collider2D>().FirstOrDefault(c => c.enabled);

        /// <summary>Physics messages go to the collider's object and to its rigid body's object.</summary>
        private static void Deliver(GameObject go, Collider2D own, string message, object arg)
        {
            Send(go, message, arg, true, false);
            Rigidbody2D body = own.attachedRigidbody;
            if (body != null && body.gameObject != go)
            {
                Send(body.gameObject, message, arg, true, false);
            }
        }

        // ---- frames ----

        internal static void Step()
        {
            Input.NextFrame();
            Time.Advance();

            foreach (MonoBehaviour b in Scripts())
            {
                if (!b.destroyed && b.on && !b.started)
                {
                    b.started = true;
                    if (Call(b, "Start") is IEnumerator routine)
                    {
                        StartCoroutine(b, routine);
                    }
                }
            }

            if (Time.timeScale != 0f)
            {
                Broadcast("FixedUpdate");
            }

            foreach (Rigidbody2D body in Live.ToArray().OfType<Rigidbody2D>())
            {
                if (!body.destroyed && body.gameObject.activeInHierarchy)
                {
                    body.transform.position += (Vector3)(body.velocity * Time.deltaTime);
                }
            }

            Broadcast("Update");
            RunRoutines(false);
            RunTimers();
            foreach (var pair in TimedDestroys.ToArray())
            {
                if (Time.Now + Epsilon >= pair.Value)
                {
                    TimedDestroys.Remove(pair);
                    DestroyLater(pair.Key, 0f);
                }
            }

            foreach (Animator animator in Live.ToArray().OfType<Animator>())
            {
                if (!animator.destroyed && animator.enabled && animator.gameObject.activeInHierarchy)
                {
                    animator.Advance(Time.deltaTime);
                }
            }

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
            {
                return;
            }

            Vector3 c = cam.transform.position;
            float halfH = cam.orthographicSize, halfW = halfH * cam.aspect;
            foreach (Renderer r in Live.ToArray().OfType<Renderer>())
            {
                if (r.destroyed || !r.enabled || !r.gameObject.activeInHierarchy)
                {
                    continue;
                }

                Vector3 p = r.transform.position;
                bool inside = Math.Abs(p.x - c.x) <= halfW && Math.Abs(p.y - c.y) <= halfH;
                if (r.seen && !inside)
                {
                    Send(r.gameObject, "OnBecameInvisible", null, false, false);
                }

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
                foreach (GameObject go in Objects.ToArray())
                {
                    if (!go.destroyed && go.transform.parent == null && !go.kept)
                    {
                        DestroyNow(go);
                    }
                }

                Cleanup();
            }

            int index = SceneOrder.IndexOf(name);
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
            finally
            {
                Building--;
            }

            foreach (MonoBehaviour b in Scripts())
            {
                if (!b.awoken)
                {
                    Sync(b);
                }
            }

            if (!first)
            {
                foreach (MonoBehaviour b in Scripts())
                {
                    if (!b.destroyed && b.gameObject.activeInHierarchy)
                    {
                        Call(b, "OnLevelWasLoaded", true, index);
                    }
                }
            }
        }

        // ---- coroutines and timers ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { Owner = owner, Body = routine };
            if (!owner.gameObject.activeInHierarchy || owner.destroyed)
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
            foreach (Coroutine c in Routines)
            {
                if (ReferenceEquals(c.Owner, owner))
                {
                    c.Done = true;
                }
            }
        }

        /// <summary>Runs the routine to its next yield and records what it waits for.</summary>
        private static void Advance(Coroutine c)
        {
            while (!c.Done)
            {
                bool more = false;
                MessageDepth++;
                try
                {
                    more = c.Body.MoveNext();
                }
                catch (Exception e)
                {
                    Host.Print("ERROR: " + e);
                }
                finally
                {
                    MessageDepth--;
                }

                if (!more)
                {
                    Finish(c);
                    return;
                }

                object y = c.Body.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction))
                {
                    y = StartCoroutine(c.Owner, nested);
                }

                c.Frame = Time.frameCount;
                c.Wait = y;
                switch (y)
                {
                    case WaitForSeconds w:
                        c.Until = Time.Now + w.Seconds;
                        return;
                    case CustomYieldInstruction custom:
                        if (custom.keepWaiting)
                        {
                            return;
                        }

                        continue;
                    case Coroutine inner:
                        if (inner.Done)
                        {
                            continue;
                        }

                        inner.Waiters.Add(c);
                        return;
                    default:
                        return;
                }
            }
        }

        private static void Finish(Coroutine c)
        {
            c.Done = true;
            foreach (Coroutine w in c.Waiters.ToArray())
            {
                if (!w.Done && ReferenceEquals(w.Wait, c) && !w.Owner.destroyed)
                {
                    Advance(w);
                }
            }
        }

        private static void RunRoutines(bool endOfFrame)
        {
            foreach (Coroutine c in Routines.ToArray())
            {
                if (c.Done)
                {
                    continue;
                }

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
                {
                    Advance(c);
                }
            }

            Routines.RemoveAll(c => c.Done);
        }

        internal static void AddTimer(MonoBehaviour owner, string method, float time, float rate) =>
            Timers.Add(new Timer { Owner = owner, Method = method, At = Time.Now + time, Rate = rate });

        private static void RunTimers()
        {
            foreach (Timer t in Timers.ToArray())
            {
                if (t.Owner.destroyed)
                {
                    Timers.Remove(t);
                }
                else if (Time.Now + Epsilon >= t.At)
                {
                    if (t.Rate > 0f)
                    {
                        t.At += t.Rate;
                    }
                    else
                    {
                        Timers.Remove(t);
                    }

                    Call(t.Owner, t.Method);
                }
            }
        }

        // ---- destroys ----

        internal static void DestroyLater(Object obj, float t)
        {
            if (obj == null)
            {
                return;
            }

            if ((obj as GameObject ?? (obj as Component)?.gameObject)?.prefab == true)
            {
                Host.Print("ERROR: Destroying assets is not permitted to avoid data loss: " + obj.name);
            }
            else if (t > 0f)
            {
                TimedDestroys.Add(new KeyValuePair<Object, double>(obj, Time.Now + t));
            }
            else if (!PendingDestroys.Contains(obj))
            {
                PendingDestroys.Add(obj);
            }
        }

        private static void FlushDestroys()
        {
            while (PendingDestroys.Count > 0)
            {
                Object[] due = PendingDestroys.ToArray();
                PendingDestroys.Clear();
                foreach (Object o in due)
                {
                    DestroyNow(o);
                }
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
            {
                return;
            }

            if (obj is Transform)
            {
                Host.Print("ERROR: Can't destroy Transform component of '" + obj.name + "'.");
                return;
            }

            GameObject[] gos = obj is GameObject g
                ? g.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToArray()
                : new GameObject[0];
            Component[] parts = obj is Component single
                ? new[] { single }
                : gos.SelectMany(x => x.components).ToArray();
            foreach (MonoBehaviour b in parts.OfType<MonoBehaviour>())
            {
                if (b.on)
                {
                    b.on = false;
                    Call(b, "OnDisable");
                }
            }

            foreach (MonoBehaviour b in parts.OfType<MonoBehaviour>())
            {
                if (b.awoken)
                {
                    Call(b, "OnDestroy");
                }
            }

            foreach (Component c in parts)
            {
                c.destroyed = true;
                if (c is MonoBehaviour b)
                {
                    StopCoroutines(b);
                }

                if (obj is Component)
                {
                    c.go.components.Remove(c);
                }
            }

            if (obj is GameObject root)
            {
                root.transform.parent?.children.Remove(root.transform);
                foreach (GameObject x in gos)
                {
                    x.destroyed = true;
                }
            }

            obj.destroyed = true;
        }

        // ---- copies (Instantiate) ----

        internal static Object Clone(Object original, Vector3? position)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }

            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return copy;
            }

            var map = new Dictionary<Object, Object>();
            var pairs = new List<KeyValuePair<Component, Component>>();
            var created = new List<GameObject>();
            GameObject root = CopyTree(source, null, map, pairs, created);
            foreach (var pair in pairs)
            {
                pair.Value.CopyFrom(pair.Key, map);
            }

            root.name = source.name + "(Clone)";
            root.transform.localPosition = position ?? source.transform.position;
            foreach (GameObject go in created)
            {
                Objects.Add(go);
                Live.AddRange(go.components.Skip(1));
            }

            Refresh(root);
            return original is GameObject ? root : map[original];
        }

        private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map,
            List<KeyValuePair<Component, Component>> pairs, List<GameObject> created)
        {
            var go = new GameObject(source.name, false, false) { tag = source.tag, layer = source.layer };
            go.SetActiveQuietly(source.activeSelf);
            if (source.transform is RectTransform)
            {
                go.AddComponent<RectTransform>();
            }

            created.Add(go);
            map[source] = go;
            if (parent != null)
            {
                go.transform.parentTransform = parent;
                parent.children.Add(go.transform);
            }

            for (int i = 0; i < source.components.Count; i++)
            {
                Component from = source.components[i];
                Component to = i == 0 ? go.transform : (Component)Activator.CreateInstance(from.GetType(), true);
                if (i > 0)
                {
                    go.Attach(to);
                }

                map[from] = to;
                pairs.Add(new KeyValuePair<Component, Component>(from, to));
            }

            foreach (Transform child in source.transform.children)
            {
                CopyTree(child.gameObject, go.transform, map, pairs, created);
            }

            return go;
        }

        /// <summary>
        /// Copies the fields the engine's serializer would keep: references to engine objects
        /// (pointed at the copy when inside the copied hierarchy), plain values, and [Serializable]
        /// classes, structs, arrays and lists deep; not delegates, readonly or [NonSerialized] fields.
        /// </summary>
        internal static void CopyFields(object source, object target, Type type, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour)
                 && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Declared))
                {
                    if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0 || !Copyable(f.FieldType))
                    {
                        continue;
                    }

                    object v = CopyValue(f.GetValue(source), map, depth);
                    if (v != NotCopied)
                    {
                        f.SetValue(target, v);
                    }
                }
            }
        }

        private static bool IsSystem(Type t) =>
            t.Assembly == typeof(object).Assembly || t.Assembly.GetName().Name.StartsWith("System");

        private static bool Copyable(Type t)
        {
            if (t.IsArray)
            {
                return Copyable(t.GetElementType());
            }

            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Copyable(t.GetGenericArguments()[0]);
            }

            return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                   || typeof(UnityEventBase).IsAssignableFrom(t) || ((t.Attributes & TypeAttributes.Serializable) != 0 && !IsSystem(t) && !typeof(Delegate).IsAssignableFrom(t));
        }

        private static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            switch (v)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object copy) ? copy : o;
                case string _:
                    return v;
                case UnityEventBase e:
                    return e.Copy(map);
                case Array a:
                    var array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++)
                    {
                        array.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                    }

                    return array;
                case IList list when v.GetType().IsGenericType:
                    var newList = (IList)Activator.CreateInstance(v.GetType());
                    foreach (object item in list)
                    {
                        newList.Add(CopyValue(item, map, depth + 1));
                    }

                    return newList;
            }

            Type t = v.GetType();
            if (depth > 10)
            {
                return NotCopied;
            }

            if (t.IsPrimitive || t.IsEnum || IsSystem(t) || t.Assembly == typeof(Object).Assembly)
            {
                return v;
            }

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
}
