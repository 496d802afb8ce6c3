// Stand-in for the game engine's API (headless): events and the UI components, as plain data.
namespace UnityEngine.Events
{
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
        private List<KeyValuePair<Delegate, bool>> calls = new List<KeyValuePair<Delegate, bool>>();

        internal void Add(Delegate call) => this.calls.Add(new KeyValuePair<Delegate, bool>(call, Engine.MessageDepth == 0));

        internal void Remove(Delegate call)
        {
            int i = this.calls.FindIndex(c => c.Key.Equals(call));
            if (i >= 0)
            {
                this.calls.RemoveAt(i);
            }
        }

        internal IEnumerable<Delegate> Calls()
        {
            foreach (var c in this.calls.ToArray())
            {
                yield return c.Key;
            }
        }

        internal UnityEventBase Copy(Dictionary<UnityEngine.Object, UnityEngine.Object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(this.GetType(), true);
            foreach (var c in this.calls)
            {
                if (!c.Value)
                {
                    continue;
                }

                Delegate d = c.Key;
                if (d.Target is UnityEngine.Object target && map.TryGetValue(target, out UnityEngine.Object newTarget))
                {
                    d = Delegate.CreateDelegate(d.GetType(), newTarget, d.Method);
                }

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
            {
                ((UnityAction)d)();
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => this.Add(call);

        public void RemoveListener(UnityAction<T0> call) => this.Remove(call);

        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in this.Calls())
            {
                ((UnityAction<T0>)d)(arg0);
            }
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : MonoBehaviour
    {
        public virtual Color color { get; set; } = Color.white;

        public RectTransform rectTransform => this.transform as RectTransform;

        /// <summary>Headless: the colour is set at once.</summary>
        public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha) =>
            this.color = useAlpha ? targetColor : new Color(targetColor.r, targetColor.g, targetColor.b, this.color.a);
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        public string text { get; set; } = string.Empty;

        public Font font { get; set; }

        public int fontSize { get; set; } = 14;

        public FontStyle fontStyle { get; set; }
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }

        /// <summary>Headless: sprites have no pixel size, so nothing changes.</summary>
        public void SetNativeSize()
        {
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        public class ButtonClickedEvent : UnityEvent
        {
        }
    }

    public class Scrollbar : Selectable
    {
        private float current;
        private float handleSize = 0.2f;

        /// <summary>Kept within 0 to 1; a change invokes onValueChanged.</summary>
        public float value
        {
            get => this.current;
            set
            {
                float v = Mathf.Clamp01(value);
                if (v != this.current)
                {
                    this.current = v;
                    this.onValueChanged.Invoke(v);
                }
            }
        }

        public float size
        {
            get => this.handleSize;
            set => this.handleSize = Mathf.Clamp01(value);
        }

        public ScrollEvent onValueChanged { get; set; } = new ScrollEvent();

        public class ScrollEvent : UnityEvent<float>
        {
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content { get; set; }

        public Scrollbar verticalScrollbar { get; set; }
    }

    public class Slider : Selectable
    {
        private float current;

        public float minValue { get; set; }

        public float maxValue { get; set; } = 1f;

        public float value
        {
            get => this.current;
            set => this.current = Mathf.Clamp(value, this.minValue, this.maxValue);
        }
    }

    public class Shadow : MonoBehaviour
    {
        public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);

        public Vector2 effectDistance { get; set; } = new Vector2(1f, -1f);
    }
}
