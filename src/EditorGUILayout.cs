/*
 * Wraps EditorGUI drag windows and connector slot buttons so they take part in GUILayout. During
 * the Layout event BeginDragWindow builds a layout group, stores it under Hash.Get of the rect,
 * and on other events fetches that stored group and resets its cursor. Either way the group
 * becomes the current top-level group until EndDragWindow, which must be called with the same
 * rect. On Layout, EndDragWindow clamps the rect to the group's measured size, lays the group out
 * inside it and rounds the edges.
 */
using System.Collections;
using UnityEngine;

// extensions to custom editors

public class EditorGUILayout : GUILayout
{
/// <summary>
/// Layout groups built during Layout and looked up again on later events by the rect's hash.
/// </summary>
private static Hashtable groups = new Hashtable();

public static bool BeginDragWindow(ref Rect rect, float opacity, bool selected, GUI.Content content, GUIStyle style, params LayoutOption[] options) {
    GUILayout.LayoutGroup h = null;
    switch (Event.current.type) {
    case EventType.Layout:
        h = new GUILayout.LayoutGroup(style, options);
        h.resetCoords = true;
        h.rect.xMin = rect.xMin;
        h.rect.yMin = rect.yMin;
        groups[Hash.Get(ref rect)] = h;
        break;
    default:
        // A missing entry means no Layout pass registered this rect, so nothing is pushed and
        // false is returned.
        h = groups[Hash.Get(ref rect)] as GUILayout.LayoutGroup;
        // left a window open
        if (h == null) {
            Debug.LogError("GUILayout: Mismatched DragWindow.");
            return false;
        }
        h.ResetCursor();
        break;
    }
    // Until EndDragWindow pops it, the following GUILayout calls place controls inside this
    // window.
    GUILayout.s_LayoutGroups.Push(h);
    GUILayout.s_TopLevel = h;
    return EditorGUI.BeginDragWindow(ref rect, opacity, selected, content, style);
}

public static void EndDragWindow(ref Rect rect) {
    switch (Event.current.type) {
    case EventType.Layout:
        GUILayout.LayoutGroup group = GUILayout.s_LayoutGroups.Pop() as GUILayout.LayoutGroup;
        GUILayout.s_TopLevel = GUILayout.s_LayoutGroups.Peek() as GUILayout.LayoutGroup;

        group.CalcWidth();
        // Width example: width 50 with minWidth 120 becomes 120, and width 400 with maxWidth 300
        // and no xStretch becomes 300.
        if (rect.width < group.minWidth) {
            rect.width = group.minWidth;
        } else if (rect.width > group.maxWidth && !group.xStretch) {
            rect.width = group.maxWidth;
        }

        group.SetHorizontal(rect.xMin, rect.width);

        group.CalcHeight();
        float top = rect.yMax;
        if (rect.height < group.minHeight) {
            rect.height = group.minHeight;
        } else if (rect.height > group.maxHeight && !group.yStretch) {
            rect.height = group.maxHeight;
        }
        // The top edge (yMax) is saved before the height is clamped, and the rect is moved so it
        // stays fixed: yMax 300, height 50 clamped to minHeight 80 gives a window from 220 to 300,
        // and the group is laid out over the same span.
        rect.y = top - rect.height;
        group.SetVertical(top - rect.height, rect.height);
        // Each edge is rounded to a whole pixel.
        rect.xMin = Mathf.Round(rect.xMin);
        rect.yMin = Mathf.Round(rect.yMin);
        rect.yMax = Mathf.Round(rect.yMax);
        rect.xMax = Mathf.Round(rect.xMax);
        break;
    }
    EditorGUI.EndDragWindow(ref rect);
}
public static bool ConnectorSlotButton(bool value, string caption, params LayoutOption[] options) {
    return ConnectorSlotButton(value, caption, GUI.skin.toggle, options);
}
public static bool ConnectorSlotButton(bool value, string caption, GUIStyle style, params LayoutOption[] options) {
    // GetRect reserves layout space sized for the caption in this style.
    return EditorGUI.ConnectorSlotButton(GetRect(style, caption, options), value, new GUI.Content(caption), style);
}
public static bool ConnectorSlotButton(bool value, GUI.Content contents, GUIStyle style, params LayoutOption[] options) {
    return EditorGUI.ConnectorSlotButton(GetRect(style, contents, options), value, contents, style);
}
}
