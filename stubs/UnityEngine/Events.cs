// Stand-in for the game engine's API (headless): events with their listeners.
namespace UnityEngine.Events;

using System;
using System.Collections.Generic;

public delegate void UnityAction();

public delegate void UnityAction<T0>(T0 arg0);

/// <summary>
/// The listeners of an event. Those added outside the game's messages (by the host's scene and
/// prefab builders, as a scene file would hold them) are copied by Instantiate; those the game
/// adds at run time are not.
/// </summary>
public abstract class UnityEventBase
{
    private List<KeyValuePair<Delegate, bool>> calls = new();
    internal void Add(Delegate call) => this.calls.Add(new KeyValuePair<Delegate, bool>(call, Engine.MessageDepth == 0));

    internal void Remove(Delegate call)
    {
        int i = this.calls.FindIndex(c => c.Key.Equals(call));
        if (i >= 0)
            this.calls.RemoveAt(i);
    }

    internal IEnumerable<Delegate> Calls()
    {
        foreach (var c in this.calls.ToArray())
            yield return c.Key;
    }

    internal UnityEventBase Copy(Dictionary<UnityEngine.Object, UnityEngine.Object> map)
    {
        var copy = (UnityEventBase)Activator.CreateInstance(this.GetType(), true);
        foreach (var c in this.calls)
        {
            if (!c.Value)
                continue;

            Delegate d = c.Key;
            if (d.Target is UnityEngine.Object target && map.TryGetValue(target, out UnityEngine.Object newTarget))
                d = Delegate.CreateDelegate(d.GetType(), newTarget, d.Method);

            copy.calls.Add(new KeyValuePair<Delegate, bool>(d, true));
        }

        return copy;
    }
}

public class UnityEvent : UnityEventBase
{
    public void AddListener(UnityAction call) => this.Add(call);
    public void RemoveListener(UnityAction call) => this.Remove(call);

    public void Invoke()
    {
        foreach (Delegate d in this.Calls())
            ((UnityAction)d)();
    }
}

public class UnityEvent<T0> : UnityEventBase
{
    public void AddListener(UnityAction<T0> call) => this.Add(call);
    public void RemoveListener(UnityAction<T0> call) => this.Remove(call);

    public void Invoke(T0 arg0)
    {
        foreach (Delegate d in this.Calls())
            ((UnityAction<T0>)d)(arg0);
    }
}
