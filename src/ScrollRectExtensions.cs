/*
 * Scrolls a ScrollRect so a given child sits at the viewport's origin by moving the content to the
 * negated sum of the viewport's and the child's local positions.
 */
using UnityEngine;
using UnityEngine.UI;

public static class ScrollRectExtensions
{
    public static Vector2 GetSnapToPositionToBringChildIntoView(this ScrollRect instance, RectTransform child)
    {
        // Forces layout first so the positions read below reflect pending changes.
        Canvas.ForceUpdateCanvases();
        Vector2 viewportLocalPosition = instance.viewport.localPosition;
        Vector2 childLocalPosition = child.localPosition;
        Vector2 result = new Vector2(
            0 - (viewportLocalPosition.x + childLocalPosition.x),
            0 - (viewportLocalPosition.y + childLocalPosition.y)
        );

        return result;
    }

    public static void SetItemAsActive(this ScrollRect instance, RectTransform itemRect)
    {
        instance.content.localPosition = instance.GetSnapToPositionToBringChildIntoView(itemRect);
    }
}
