/*
 * Describes one layout setting as a Type kind plus an untyped value whose meaning depends on the
 * kind; GroupLayoutOption adds nothing of its own and passes both to the base constructor.
 */
using UnityEngine;

public class LayoutOption {
    public Type type;
    public object value;

    public LayoutOption(Type type, object value) {
        this.type = type;
        this.value = value;
    }

    public enum Type {
        fixedWidth,
        fixedHeight,
        minWidth,
        maxWidth,
        minHeight,
        maxHeight,
        xStretch,
        yStretch,
        alignStart,
        alignMiddle,
        alignEnd,
        alignJustify,
        equalSize,
        spacing
    }
}

public class GroupLayoutOption : LayoutOption {
    public GroupLayoutOption(Type type, object value) : base(type, value) { }
}
