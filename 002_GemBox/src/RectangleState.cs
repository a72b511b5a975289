/*
 * Holds integer left, top, right and bottom edges plus two change flags. The constructor clears
 * both flags. Changing the left or top edge sets the left flag, and changing the right or bottom
 * edge sets the right flag. The flag setters are private and only the constructor passes false, so
 * once set, a flag stays set for the object's lifetime.
 */
using GemBox.Pdf;
using GemBox.Pdf.Objects;
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.CompilerServices;
internal sealed class RectangleState {
    private int left;
    private int top;
    private int right;
    private int bottom;
    private bool isLeftDirty;
    private bool isRightDirty;
    public RectangleState(int left, int top, int right, int bottom) {
        this.left = left;
        this.top = top;
        this.right = right;
        this.bottom = bottom;
        SetIsLeftDirty(false);
        SetIsRightDirty(false);
    }
    public int GetLeft() {
        return left;
    }
    public void SetLeft(int value) {
        left = value;
        SetIsLeftDirty(true);
    }
    public int GetTop() {
        return top;
    }
    public void SetTop(int value) {
        top = value;
        SetIsLeftDirty(true);
    }
    public int GetRight() {
        return right;
    }
    public void SetRight(int value) {
        right = value;
        SetIsRightDirty(true);
    }
    public int GetBottom() {
        return bottom;
    }
    public void SetBottom(int value) {
        bottom = value;
        SetIsRightDirty(true);
    }
    public bool GetIsLeftDirty() {
        return isLeftDirty;
    }
    private void SetIsLeftDirty(bool value) {
        isLeftDirty = value;
    }
    public bool GetIsRightDirty() {
        return isRightDirty;
    }
    private void SetIsRightDirty(bool value) {
        isRightDirty = value;
    }
    /// <summary>
    /// Formats all four edges and both flags with the invariant culture for debugging.
    /// </summary>
    private string ToDebugString() {
        return FormattableString.Invariant(FormattableStringFactory.Create(ResourceStrings.ResolveString(1898420898), GetLeft(), GetTop(), GetRight(), GetBottom(), GetIsLeftDirty(), GetIsRightDirty()));
    }
}
