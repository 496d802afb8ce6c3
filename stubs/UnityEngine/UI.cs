// Stand-in for the game engine's API (headless): the UI components, as plain data.
namespace UnityEngine.UI;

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

public abstract class MaskableGraphic : Graphic { }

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
    public void SetNativeSize() { }
}

[RequireComponent(typeof(RectTransform))]
public class Selectable : MonoBehaviour
{
    public bool interactable { get; set; } = true;
}

public class Button : Selectable
{
    public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    public class ButtonClickedEvent : UnityEvent { }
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
    public class ScrollEvent : UnityEvent<float> { }
}

[RequireComponent(typeof(RectTransform))]
public class ScrollRect : MonoBehaviour
{
    public RectTransform content { get; set; }
    public Scrollbar verticalScrollbar { get; set; }

    /// <summary>As the engine does each frame: the vertical scrollbar follows the content's position.</summary>
    private void LateUpdate()
    {
        var view = this.GetComponent<RectTransform>();
        float overflow = this.content == null ? 0f : this.content.rect.height - view.rect.height;
        if (this.verticalScrollbar != null && overflow > 0f)
        {
            this.verticalScrollbar.size = view.rect.height / this.content.rect.height;
            this.verticalScrollbar.value = 1f - this.content.anchoredPosition.y / overflow;
        }
    }
}

public class Slider : Selectable
{
    private float current;
    public float minValue { get; set; }
    public float maxValue { get; set; } = 1f;

    public float value
    {
        get => this.current;
        // Only clamps to minValue..maxValue; this stub has no onValueChanged event, unlike Unity's
        // Slider, which invokes it whenever the value changes.
        set => this.current = Mathf.Clamp(value, this.minValue, this.maxValue);
    }
}

public class Shadow : MonoBehaviour
{
    public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
    public Vector2 effectDistance { get; set; } = new Vector2(1f, -1f);
}
