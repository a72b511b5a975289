/*
 * Routes a cell-like target's style reads and writes either to a parent style accessor or to its
 * own stored data, and makes borders shared with adjacent targets read the same from both sides.
 * Every public member first calls GetParentStyle; when that returns an accessor the call is
 * forwarded there, otherwise it falls through to the StyleAccessor base. The internal Read and
 * Write overrides add neighbor handling on top of the own-data helpers (GetOwnData, GetOwnBorder
 * and similar), which call the base implementations directly and skip that handling. Reading a
 * side returns the stronger of this target's border and the neighbor's opposite border. Writing a
 * side clears a differing visible opposite border on the neighbor.
 */
using GemBox.Spreadsheet;
using System;
/// <summary>
/// Subclasses supply the parent accessor and the adjacent target for each side; the rest of the
/// behavior is fixed here, since most overrides are sealed.
/// </summary>
internal abstract class ICellTarget : StyleAccessor
{
    /// <summary>
    /// The null-conditional falls back to the base answer only when there is no parent, so a
    /// parent's answer always takes precedence.
    /// </summary>
    public sealed override bool IsFormatLocked()
    {
        return GetParentStyle()?.IsFormatLocked() ?? base.IsFormatLocked();
    }
    /// <summary>
    /// Not sealed, unlike most members here, so a subclass may replace this delegation.
    /// </summary>
    public override bool IsStyleShared()
    {
        return GetParentStyle()?.IsStyleShared() ?? base.IsStyleShared();
    }
    /// <summary>
    /// GetParentStyle is called afresh on every operation rather than cached, so if the parent
    /// changes between calls, later calls follow the new one.
    /// </summary>
    public sealed override void CommitStyle()
    {
        StyleAccessor parent = GetParentStyle();
        if (parent != null)
        {
            parent.CommitStyle();
            return;
        }
        base.CommitStyle();
    }
    /// <summary>
    /// Returns the parent's GetStyleFormat result when a parent exists, otherwise this accessor's
    /// own GetStyleFormat through the base.
    /// </summary>
    public sealed override StyleOverrides GetFormatData()
    {
        StyleAccessor parent = GetParentStyle();
        if (parent == null)
        {
            return base.GetStyleFormat();
        }
        return parent.GetStyleFormat();
    }
    public sealed override void SetFormatData(StyleOverrides value)
    {
        StyleAccessor parent = GetParentStyle();
        if (parent != null)
        {
            parent.SetFormatData(value);
            return;
        }
        base.SetFormatData(value);
    }
    public sealed override void SetFormatData(StyleOverrides value, CellPartFlags flags)
    {
        StyleAccessor parent = GetParentStyle();
        if (parent != null)
        {
            parent.SetFormatData(value, flags);
            return;
        }
        base.SetFormatData(value, flags);
    }
    public sealed override void SetFormatData(Action<StyleOverrides> action)
    {
        StyleAccessor parent = GetParentStyle();
        if (parent != null)
        {
            parent.SetFormatData(action);
            return;
        }
        base.SetFormatData(action);
    }
    public sealed override IntOrStringValue GetFill2()
    {
        StyleAccessor parent = GetParentStyle();
        if (parent == null)
        {
            return base.GetNumberFormat();
        }
        return parent.GetNumberFormat();
    }
    public sealed override void SetNumberFormat(IntOrStringValue value)
    {
        StyleAccessor parent = GetParentStyle();
        if (parent != null)
        {
            parent.SetNumberFormat(value);
            return;
        }
        base.SetNumberFormat(value);
    }
    public sealed override void SetNumberFormat(Action<IntOrStringValue> action)
    {
        StyleAccessor parent = GetParentStyle();
        if (parent != null)
        {
            parent.SetNumberFormat(action);
            return;
        }
        base.SetNumberFormat(action);
    }
    public sealed override CellAlignment GetFont2()
    {
        StyleAccessor parent = GetParentStyle();
        if (parent == null)
        {
            return base.GetAlignment();
        }
        return parent.GetAlignment();
    }
    public sealed override void SetAlignment(CellAlignment value)
    {
        StyleAccessor parent = GetParentStyle();
        if (parent != null)
        {
            parent.SetAlignment(value);
            return;
        }
        base.SetAlignment(value);
    }
    public sealed override void SetAlignment(Action<CellAlignment> action)
    {
        StyleAccessor parent = GetParentStyle();
        if (parent != null)
        {
            parent.SetAlignment(action);
            return;
        }
        base.SetAlignment(action);
    }
    public sealed override CharacterFormat GetProtection2()
    {
        StyleAccessor parent = GetParentStyle();
        if (parent == null)
        {
            return base.GetFont();
        }
        return parent.GetFont();
    }
    public sealed override void SetFont(CharacterFormat value)
    {
        StyleAccessor parent = GetParentStyle();
        if (parent != null)
        {
            parent.SetFont(value);
            return;
        }
        base.SetFont(value);
    }
    public sealed override void SetFont(Action<CharacterFormat> action)
    {
        StyleAccessor parent = GetParentStyle();
        if (parent != null)
        {
            parent.SetFont(action);
            return;
        }
        base.SetFont(action);
    }
    public sealed override CellBorders2 GetBorders2()
    {
        StyleAccessor parent = GetParentStyle();
        if (parent == null)
        {
            return base.GetBorders();
        }
        return parent.GetBorders();
    }
    public sealed override void SetBorders(CellBorders2 value)
    {
        StyleAccessor parent = GetParentStyle();
        if (parent != null)
        {
            parent.SetBorders(value);
            return;
        }
        base.SetBorders(value);
    }
    public sealed override CellBorder2? GetBorder2(IndividualBorder border)
    {
        StyleAccessor parent = GetParentStyle();
        if (parent == null)
        {
            return base.GetBorders(border);
        }
        return parent.GetBorders(border);
    }
    /// <summary>
    /// Not sealed, so a subclass can change how a single side is resolved; the default follows the
    /// same parent-or-base rule.
    /// </summary>
    public override CellBorder2? GetBorder(IndividualBorder border)
    {
        StyleAccessor parent = GetParentStyle();
        if (parent == null)
        {
            return base.GetBorder(border);
        }
        return parent.GetBorder(border);
    }
    public sealed override void SetBorder(IndividualBorder border, CellBorder2? value)
    {
        StyleAccessor parent = GetParentStyle();
        if (parent != null)
        {
            parent.SetBorder(border, value);
            return;
        }
        base.SetBorder(border, value);
    }
    public sealed override void SetBorder(MultipleBorders borders, CellBorder2? value)
    {
        StyleAccessor parent = GetParentStyle();
        if (parent != null)
        {
            parent.SetBorder(borders, value);
            return;
        }
        base.SetBorder(borders, value);
    }
    public sealed override ProtectionFormat GetAlignment2()
    {
        StyleAccessor parent = GetParentStyle();
        if (parent == null)
        {
            return base.GetFill();
        }
        return parent.GetFill();
    }
    public sealed override void SetFill(ProtectionFormat value)
    {
        StyleAccessor parent = GetParentStyle();
        if (parent != null)
        {
            parent.SetFill(value);
            return;
        }
        base.SetFill(value);
    }
    public sealed override void SetFill(Action<ProtectionFormat> action)
    {
        StyleAccessor parent = GetParentStyle();
        if (parent != null)
        {
            parent.SetFill(action);
            return;
        }
        base.SetFill(action);
    }
    public sealed override NullableBoolPair GetShading()
    {
        StyleAccessor parent = GetParentStyle();
        if (parent == null)
        {
            return base.GetProtection();
        }
        return parent.GetProtection();
    }
    public sealed override void SetProtection(NullableBoolPair value)
    {
        StyleAccessor parent = GetParentStyle();
        if (parent != null)
        {
            parent.SetProtection(value);
            return;
        }
        base.SetProtection(value);
    }
    public sealed override void SetProtection(Action<NullableBoolPair> action)
    {
        StyleAccessor parent = GetParentStyle();
        if (parent != null)
        {
            parent.SetProtection(action);
            return;
        }
        base.SetProtection(action);
    }
    /// <summary>
    /// A null result means this target owns its style, and every public member then uses the base
    /// implementation.
    /// </summary>
    protected abstract StyleAccessor GetParentStyle();
    /// <summary>
    /// May return null when no target is adjacent on that side; every caller here checks for that.
    /// </summary>
    protected abstract ICellTarget GetNeighbor(IndividualBorder border);
    /// <summary>
    /// Clears the side only if its current value is visible, so an invisible but non-null border is
    /// left stored as is.
    /// </summary>
    private void ResetOwnBorder(IndividualBorder border)
    {
        if (CellBorder2.IsVisible(GetOwnBorder(border)))
        {
            SetOwnBorder(border, default(CellBorder2?));
        }
    }
    /// <summary>
    /// Looks at the neighbor's facing side, e.g. for Left it reads the left neighbor's own Right
    /// border. It returns null when there is no neighbor.
    /// </summary>
    private CellBorder2? GetNeighborBorder(IndividualBorder border)
    {
        ICellTarget neighbor = GetNeighbor(border);
        if (neighbor == null)
        {
            return null;
        }
        return neighbor.GetOwnBorder(GetOppositeBorder(border));
    }
    /// <summary>
    /// Keeps the shared edge consistent after this target writes a side. If the neighbor's facing
    /// border differs from the new value, it is reset so it cannot win over the new value when
    /// read.
    /// </summary>
    internal void SyncNeighbor(IndividualBorder border, CellBorder2? value)
    {
        ICellTarget neighbor = GetNeighbor(border);
        if (neighbor == null)
        {
            return;
        }
        IndividualBorder individualBorder = GetOppositeBorder(border);
        CellBorder2? neighborValue = neighbor.GetOwnBorder(individualBorder);
        CellBorder2? left = value;
        CellBorder2? right = neighborValue;
        // Compares both the values and their presence, so a null value against a stored border
        // counts as different, while null against null does not.
        if (left.GetValueOrDefault() != right.GetValueOrDefault() || left.HasValue != right.HasValue)
        {
            neighbor.ResetOwnBorder(individualBorder);
        }
    }
    /// <summary>
    /// Orders two optional borders. A null second always makes first win, even when both are null;
    /// a null first against a present second returns -1.
    /// </summary>
    private int CompareBorders(CellBorder2? first, CellBorder2? second)
    {
        if (!second.HasValue)
        {
            return 1;
        }
        if (!first.HasValue)
        {
            return -1;
        }
        CellBorder2 border = first.Value;
        CellBorder2 border2 = second.Value;
        int num = border.CompareTo(border2);
        // On a tie of the borders themselves, their colors decide, resolved against this target's
        // appearance with black standing in for the automatic color.
        if (num == 0)
        {
            num = new SpreadsheetColor(border.GetColor(), GetAppearance(), useBlackAsAutomaticColor: true).CompareColor(new SpreadsheetColor(border2.GetColor(), GetAppearance(), useBlackAsAutomaticColor: true));
        }
        return num;
    }
    /// <summary>
    /// Ties go to first, which callers pass as this target's own border, so an equal neighbor
    /// border never replaces it.
    /// </summary>
    private CellBorder2? MaxBorder(CellBorder2? first, CellBorder2? second)
    {
        if (CompareBorders(first, second) < 0)
        {
            return second;
        }
        return first;
    }
    /// <summary>
    /// Returns null when no neighbor side is stronger, which lets callers use the stored borders
    /// without copying them.
    /// </summary>
    private CellBorders2 MergeNeighborBorders()
    {
        CellBorders2 result = null;
        MergeNeighborBorder(IndividualBorder.Left, ref result);
        MergeNeighborBorder(IndividualBorder.Right, ref result);
        MergeNeighborBorder(IndividualBorder.Top, ref result);
        MergeNeighborBorder(IndividualBorder.Bottom, ref result);
        return result;
    }
    /// <summary>
    /// Example: own Left is null and the left neighbor's Right is a thin border, so CompareBorders
    /// returns -1 and the thin border is placed into the result.
    /// </summary>
    private void MergeNeighborBorder(IndividualBorder border, ref CellBorders2 result)
    {
        CellBorder2? num = GetNeighborBorder(border);
        if (CompareBorders(GetOwnBorder(border), num) < 0)
        {
            if (result == null)
            {
                // The own borders are copied only once, on the first stronger side, and later
                // sides write into that same copy; the stored borders are never changed here.
                result = GetOwnBorders().Copy2();
            }
            result.SetBorder(border, num);
        }
    }
    /// <summary>
    /// Short-circuits on the first side whose neighbor border wins, checking Left, Right, Top and
    /// Bottom in that order.
    /// </summary>
    private bool HasStrongerNeighborBorder()
    {
        if (!HasStrongerNeighborBorder(IndividualBorder.Left) && !HasStrongerNeighborBorder(IndividualBorder.Right) && !HasStrongerNeighborBorder(IndividualBorder.Top))
        {
            return HasStrongerNeighborBorder(IndividualBorder.Bottom);
        }
        return true;
    }
    private bool HasStrongerNeighborBorder(IndividualBorder border)
    {
        return CompareBorders(GetOwnBorder(border), GetNeighborBorder(border)) < 0;
    }
    /// <summary>
    /// Any value other than the four sides throws InvalidOperationException, so the neighbor
    /// helpers only accept single sides.
    /// </summary>
    private static IndividualBorder GetOppositeBorder(IndividualBorder individualBorder)
    {
        return individualBorder switch
        {
            IndividualBorder.Left => IndividualBorder.Right,
            IndividualBorder.Right => IndividualBorder.Left,
            IndividualBorder.Top => IndividualBorder.Bottom,
            IndividualBorder.Bottom => IndividualBorder.Top,
            _ => throw new InvalidOperationException(),
        };
    }
    /// <summary>
    /// Depends only on this target's own data, not on any neighbor borders.
    /// </summary>
    internal override bool ReadFormatEnabled()
    {
        return GetOwnData().MatchesBaseBorder();
    }
    /// <summary>
    /// Non-empty own data always gives false; empty own data gives true unless a neighbor
    /// contributes a stronger border.
    /// </summary>
    internal override bool ReadFormatLocked()
    {
        if (!GetOwnData().IsEmpty())
        {
            return false;
        }
        return !HasStrongerNeighborBorder();
    }
    /// <summary>
    /// Returns the stored data object itself when no neighbor border is stronger, and a modified
    /// copy otherwise.
    /// </summary>
    internal sealed override StyleOverrides ReadStyleFormat()
    {
        StyleOverrides styleOverrides = GetOwnData();
        CellBorders2 borders = MergeNeighborBorders();
        if (borders != null)
        {
            // Copying first keeps the merged neighbor borders out of the stored data; the merged
            // borders go into the copy through its SetAlignment.
            styleOverrides = styleOverrides.Copy2();
            styleOverrides.SetAlignment(borders);
        }
        return styleOverrides;
    }
    /// <summary>
    /// Stores the data, then writes its borders again through WriteBorders so that every side's
    /// neighbor is synchronized.
    /// </summary>
    internal sealed override void WriteStyleFormat(StyleOverrides value)
    {
        ApplyOwnData(value);
        WriteBorders(value.GetAlignment());
    }
    /// <summary>
    /// This overload only stores the flagged parts and does not synchronize neighbors.
    /// </summary>
    internal sealed override void WriteStyleFormat(StyleOverrides value, CellPartFlags flags)
    {
        ApplyOwnData(value, flags);
    }
    /// <summary>
    /// Raw stored data from the base, without merged neighbor borders; ReadStyleFormat builds on
    /// it.
    /// </summary>
    internal StyleOverrides GetOwnData()
    {
        return base.ReadStyleFormat();
    }
    internal virtual void ApplyOwnData(StyleOverrides value)
    {
        base.WriteStyleFormat(value);
    }
    internal virtual void ApplyOwnData(StyleOverrides value, CellPartFlags flags)
    {
        base.WriteStyleFormat(value, flags);
    }
    /// <summary>
    /// Falls back to the stored borders when MergeNeighborBorders finds no stronger neighbor side.
    /// </summary>
    internal sealed override CellBorders2 ReadBorders()
    {
        return MergeNeighborBorders() ?? GetOwnBorders();
    }
    /// <summary>
    /// A null value clears the own borders and syncs each side with null, which resets any visible
    /// facing border that a neighbor still holds.
    /// </summary>
    internal sealed override void WriteBorders(CellBorders2 value)
    {
        SetOwnBorders(value);
        SyncNeighbor(IndividualBorder.Left, value?.GetLeft());
        SyncNeighbor(IndividualBorder.Right, value?.GetRight());
        SyncNeighbor(IndividualBorder.Top, value?.GetTop());
        SyncNeighbor(IndividualBorder.Bottom, value?.GetBottom());
    }
    /// <summary>
    /// Per-side version of the merge: the neighbor's facing border wins only if strictly stronger.
    /// </summary>
    internal sealed override CellBorder2? ReadBorder(IndividualBorder border)
    {
        return MaxBorder(GetOwnBorder(border), GetNeighborBorder(border));
    }
    /// <summary>
    /// Storing before syncing matters only for order of effects; SyncNeighbor compares the neighbor
    /// against the passed value, not the stored one.
    /// </summary>
    internal sealed override void WriteBorder(IndividualBorder border, CellBorder2? value)
    {
        SetOwnBorder(border, value);
        SyncNeighbor(border, value);
    }
    /// <summary>
    /// Each flagged side is synced with the same value; sides not in the mask keep their neighbors
    /// untouched.
    /// </summary>
    internal sealed override void WriteBorder(MultipleBorders borders, CellBorder2? value)
    {
        SetOwnBorder(borders, value);
        if ((borders & MultipleBorders.Left) != 0)
        {
            SyncNeighbor(IndividualBorder.Left, value);
        }
        if ((borders & MultipleBorders.Right) != 0)
        {
            SyncNeighbor(IndividualBorder.Right, value);
        }
        if ((borders & MultipleBorders.Top) != 0)
        {
            SyncNeighbor(IndividualBorder.Top, value);
        }
        if ((borders & MultipleBorders.Bottom) != 0)
        {
            SyncNeighbor(IndividualBorder.Bottom, value);
        }
    }
    /// <summary>
    /// These helpers reach the base storage directly, bypassing neighbor merging and syncing; the
    /// Write overrides use them to avoid calling themselves.
    /// </summary>
    internal CellBorders2 GetOwnBorders()
    {
        return base.ReadBorders();
    }
    internal void SetOwnBorders(CellBorders2 value)
    {
        base.WriteBorders(value);
    }
    internal CellBorder2? GetOwnBorder(IndividualBorder border)
    {
        return base.ReadBorder(border);
    }
    internal void SetOwnBorder(IndividualBorder border, CellBorder2? value)
    {
        base.WriteBorder(border, value);
    }
    internal void SetOwnBorder(MultipleBorders borders, CellBorder2? value)
    {
        base.WriteBorder(borders, value);
    }
}
