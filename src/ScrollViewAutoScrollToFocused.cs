/*
 * Keeps the focused control visible in a vertically scrolled list. Update polls the FocusManager
 * selection and restarts the ScrollToFocused coroutine when the selection changes to an object
 * whose parent lookup returns this component. The coroutine measures the focused rect in content
 * space and compares it with the viewport on Y. When the rect is not fully inside, it snaps the
 * content to the start of the page of VisibleRowsCount rows that holds it.
 */
using System;
using System.Collections;
using Assets.BelnoFen.GameEngine.Common.Logging;
using Assets.BelnoFen.GameEngine.Common.Unity.Extensions;
using Assets.BelnoFen.GameEngine.Common.Unity.MonoBehaviours;
using Assets.BelnoFen.Scripts.UI;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRect))]
public class ScrollViewAutoScrollToFocused : MonoBehaviour
{
    /// <summary>
    /// Specify how many rows are visible in the scrollview
    /// </summary>
    public int VisibleRowsCount;

    /// <summary>
    /// Cleared by the first scroll, so only that one waits a frame for layout.
    /// </summary>
    private bool isFirstTimeScrolling = true;

    private GameObject lastFocusedObject;

    private ScrollRect scrollRect;

    /// <summary>
    /// Maps the child's local origin, and the point one rect size away, into parent space. The y of
    /// the position is negated, giving a downward-positive offset to compare with the viewport.
    /// </summary>
    private static Rect CalculateRectRelatedToParent(
        RectTransform childTransform,
        RectTransform parentTransform)
    {
        var childLocalBottomLeft = childTransform
            .TransformPoint(0, 0, 0);
        var topRight = childTransform
            .TransformPoint(childTransform.rect.size.x, childTransform.rect.size.y, 0);

        var parentBottomLeft = parentTransform
            .InverseTransformPoint(childLocalBottomLeft);
        var parentTopRight = parentTransform
            .InverseTransformPoint(topRight);

        return new Rect(
            new Vector2(parentBottomLeft.x, -1f * parentBottomLeft.y),
            parentTopRight - parentBottomLeft);
    }

    private void Awake()
    {
        // VisibleRowsCount is both divisor and multiplier in ScrollToFocused, so a non-positive
        // value is refused at load.
        if (this.VisibleRowsCount <= 0)
        {
            throw new Exception("Rows count not set for " + this);
        }

        this.scrollRect = this.GetComponent<ScrollRect>();
    }

    private Rect CalculateViewport()
    {
        var viewRect = this.scrollRect.GetComponent<RectTransform>().rect;
        var contentPosition = this.scrollRect.content.anchoredPosition;

        return new Rect(contentPosition, viewRect.size);
    }

    /// <summary>
    /// Edges count as inside; a rect that only partly overlaps is outside and triggers a scroll.
    /// </summary>
    private bool IsRectInsideByYAxis(Rect who, Rect container)
    {
        return who.yMin >= container.yMin && who.yMax <= container.yMax;
    }

    private IEnumerator ScrollToFocused()
    {
        // The object that started this scroll: the focus may have left the view during the wait.
        var focusedObject = this.lastFocusedObject;
        if (this.isFirstTimeScrolling)
        {
            this.isFirstTimeScrolling = false;
            yield return null; // wait one frame to let layout elements settle on their positions
        }

        var viewportRect = this.CalculateViewport();
        var focusedRect = CalculateRectRelatedToParent(
            focusedObject.GetComponent<RectTransform>(),
            this.scrollRect.content);

        if (this.IsRectInsideByYAxis(focusedRect, viewportRect))
        {
            yield break;
        }

        // Example: rows 50 high, VisibleRowsCount 4, yMin 375. The row is 7.5 and the page 1.875,
        // truncated to 1, so targetY = 1 * 4 * 50 = 200.
        var rowIndex = focusedRect.yMin / focusedRect.size.y;
        rowIndex /= this.VisibleRowsCount;
        var targetY = (int)rowIndex * this.VisibleRowsCount * focusedRect.size.y;

        // calculate the content height
        var contentSize = this.scrollRect.content.rect.size;
        // With content 1000 high and targetY 200 the proportion is 0.8; targetY 0 gives 1.
        var scrollProportion = (contentSize.y - targetY) / contentSize.y;

        Global.Logger.Write(
            $"TargetY: {targetY}. Content height: {contentSize.y}. Scroll proportion: {scrollProportion}",
            LogSeverity.Info);

        this.scrollRect.verticalScrollbar.value = scrollProportion;
        this.scrollRect.content.anchoredPosition = new Vector3(this.scrollRect.content.anchoredPosition.x, targetY);
    }

    private void Update()
    {
        var focusedObject = SceneSingleton<FocusManager>.Instance.SelectedObject;
        // Only a change of focus triggers scrolling; a null selection has nothing to scroll to.
        if (focusedObject == this.lastFocusedObject)
        {
            return;
        }

        // Recorded before the null check, so focus leaving and returning to the same object counts
        // as a new change.
        this.lastFocusedObject = focusedObject;

        if (focusedObject == null)
        {
            return;
        }

        var scrollViewAutoScrollToFocused = focusedObject.transform
            .FindParentComponentRecursive<ScrollViewAutoScrollToFocused>();

        if (scrollViewAutoScrollToFocused != this)
        {
            return;
        }

        // Cancels a scroll still waiting on its first frame, so only the newest focus is scrolled
        // to.
        this.StopAllCoroutines();
        this.StartCoroutine(this.ScrollToFocused());
    }
}
