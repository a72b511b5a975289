/*
 * Holds a cell's border set: the four outer sides handled by SideValues plus inner horizontal and
 * vertical borders kept in this class, along with editable, hidden and locked flags and spacing
 * and margin values. The indexer sends the Horizontal and Vertical keys to the local fields and
 * every other key to the base indexer. EnumerateSides reports all six lines, so iteration in the
 * base class also covers the inner borders.
 */
using System.Collections.Generic;
using System.Diagnostics;

internal sealed class CellBorders2 : SideValues {

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    Border horizontal;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    Border vertical;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    bool isEditable;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    bool isHidden;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    bool isLocked;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    double spacing;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    double margin;

    public CellBorders2() {
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    static readonly BorderLine[] sides = new BorderLine[] { BorderLine.Left, BorderLine.Top, BorderLine.Right, BorderLine.Bottom, BorderLine.Horizontal, BorderLine.Vertical };

    public Border GetHorizontal() => horizontal;
    public void SetHorizontal(Border value) => horizontal = value;
    public Border GetVertical() => vertical;
    public void SetVertical(Border value) => vertical = value;
    public bool GetIsEditable() => isEditable;
    public void SetIsEditable(bool value) => isEditable = value;
    public bool GetIsHidden() => isHidden;
    public void SetIsHidden(bool value) => isHidden = value;
    public bool GetIsLocked() => isLocked;
    public void SetIsLocked(bool value) => isLocked = value;
    public double GetSpacing() => spacing;
    public void SetSpacing(double value) => spacing = value;
    public double GetMargin() => margin;
    public void SetMargin(double value) => margin = value;

    protected override IEnumerable<BorderLine> EnumerateSides() {
        return sides;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public override Border this[BorderLine key] {
        get {
            switch (key) {
                case BorderLine.Horizontal: return GetHorizontal();
                case BorderLine.Vertical: return GetVertical();
                default: return base[key];
            }
        }
        set {
            switch (key) {
                case BorderLine.Horizontal:
                    SetHorizontal(value);
                    return;
                case BorderLine.Vertical:
                    SetVertical(value);
                    return;
                default:
                    base[key] = value;
                    return;
            }
        }
    }
}
