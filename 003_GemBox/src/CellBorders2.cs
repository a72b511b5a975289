/// <summary>
/// Holds the border lines of a cell: four outer sides, one diagonal line shared by two direction
/// flags, and two inside lines. The sides and the diagonal are written through SetField by the
/// setters and the two SetBorder overloads. They are read back through the getters and the
/// IndividualBorder indexer, which reports the diagonal for a direction only while that direction's
/// flag is on. Copy2, EqualsCore and PopulateHashState each cover the same nine fields, so a copy
/// compares equal to its source and hashes alike.
/// </summary>
internal sealed class CellBorders2 : EquatableBase<CellBorders2>
{
    /// <summary>
    /// Whether the shared diagonal line applies in the up direction; the line itself lives in
    /// diagonal.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private bool diagonalUpSet;

    /// <summary>
    /// Whether the shared diagonal line applies in the down direction; it is set and cleared
    /// alongside diagonalUpSet by SetBorder.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private bool diagonalDownSet;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.Nullable<CellBorder2> left;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.Nullable<CellBorder2> right;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.Nullable<CellBorder2> top;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.Nullable<CellBorder2> bottom;

    /// <summary>
    /// One line serves both diagonal directions, so up and down cannot carry different styles at
    /// the same time.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.Nullable<CellBorder2> diagonal;

    /// <summary>
    /// Unlike the other borders, these are plain fields with no setter, so writes to them skip
    /// SetField. They are still copied, compared and hashed, but ToString leaves them out and the
    /// indexer cannot reach them.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal System.Nullable<CellBorder2> HorizontalInside;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal System.Nullable<CellBorder2> VerticalInside;

    public CellBorders2()
    {
    }

    /// <summary>
    /// Copies all nine fields; CellBorder2 is a struct (Nullable requires one), so each border is
    /// copied by value.
    /// </summary>
    private CellBorders2(CellBorders2 that)
    {
        this.diagonalUpSet = that.diagonalUpSet;
        this.diagonalDownSet = that.diagonalDownSet;
        this.left = that.left;
        this.right = that.right;
        this.top = that.top;
        this.bottom = that.bottom;
        this.diagonal = that.diagonal;
        this.HorizontalInside = that.HorizontalInside;
        this.VerticalInside = that.VerticalInside;
    }

    public bool GetDiagonalUpSet()
        => this.diagonalUpSet;

    public void SetDiagonalUpSet(bool value)
        => this.SetField(ref this.diagonalUpSet, value);

    public bool GetDiagonalDownSet()
        => this.diagonalDownSet;

    public void SetDiagonalDownSet(bool value)
        => this.SetField(ref this.diagonalDownSet, value);

    public System.Nullable<CellBorder2> GetLeft()
        => this.left;

    public void SetLeft(System.Nullable<CellBorder2> value)
        => this.SetField(ref this.left, value);

    public System.Nullable<CellBorder2> GetRight()
        => this.right;

    public void SetRight(System.Nullable<CellBorder2> value)
        => this.SetField(ref this.right, value);

    public System.Nullable<CellBorder2> GetTop()
        => this.top;

    public void SetTop(System.Nullable<CellBorder2> value)
        => this.SetField(ref this.top, value);

    public System.Nullable<CellBorder2> GetBottom()
        => this.bottom;

    public void SetBottom(System.Nullable<CellBorder2> value)
        => this.SetField(ref this.bottom, value);

    public System.Nullable<CellBorder2> GetDiagonal()
        => this.diagonal;

    public void SetDiagonal(System.Nullable<CellBorder2> value)
        => this.SetField(ref this.diagonal, value);

    /// <summary>
    /// Only the four outer sides count, and a side that has a value but reports IsEmpty counts as
    /// unset; diagonals and inside lines are ignored.
    /// </summary>
    public bool HasOuterBorder()
        => IsSet(this.left) || IsSet(this.right) || IsSet(this.top) || IsSet(this.bottom);

    /// <summary>
    /// A diagonal direction yields the shared line only while its own flag is on. With
    /// diagonalDownSet true and diagonalUpSet false, DiagonalUp gives null and DiagonalDown gives
    /// the line. Any value not listed also gives null.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public System.Nullable<CellBorder2> this[GemBox.Spreadsheet.IndividualBorder border]
        => border switch
        {
            GemBox.Spreadsheet.IndividualBorder.Left => this.left,
            GemBox.Spreadsheet.IndividualBorder.Right => this.right,
            GemBox.Spreadsheet.IndividualBorder.Top => this.top,
            GemBox.Spreadsheet.IndividualBorder.Bottom => this.bottom,
            GemBox.Spreadsheet.IndividualBorder.DiagonalUp => this.diagonalUpSet ? this.diagonal : default(System.Nullable<CellBorder2>),
            GemBox.Spreadsheet.IndividualBorder.DiagonalDown => this.diagonalDownSet ? this.diagonal : default(System.Nullable<CellBorder2>),
            _ => default(System.Nullable<CellBorder2>),
        };

    private static bool IsSet(System.Nullable<CellBorder2> borderLine)
        => borderLine.HasValue && !borderLine.Value.IsEmpty();

    public void SetBorder(GemBox.Spreadsheet.IndividualBorder border, System.Nullable<CellBorder2> value)
    {
        // Captured before the next line replaces null with the default CellBorder2, so every field
        // this method writes receives a value rather than null.
        var hasValue = value.HasValue;
        value = value.GetValueOrDefault();

        switch (border)
        {
            case GemBox.Spreadsheet.IndividualBorder.Left:
                this.SetField(ref this.left, value);
                break;

            case GemBox.Spreadsheet.IndividualBorder.Right:
                this.SetField(ref this.right, value);
                break;

            case GemBox.Spreadsheet.IndividualBorder.Top:
                this.SetField(ref this.top, value);
                break;

            case GemBox.Spreadsheet.IndividualBorder.Bottom:
                this.SetField(ref this.bottom, value);
                break;

            // Both directions write the one shared line. Setting DiagonalDown to x and then
            // DiagonalUp to y leaves both flags on, with both directions reporting y.
            case GemBox.Spreadsheet.IndividualBorder.DiagonalUp:
            case GemBox.Spreadsheet.IndividualBorder.DiagonalDown:
                this.SetField(ref this.diagonal, value);
                // A value passed in marks the direction even if it is empty; a null passed in
                // marks it only when the default CellBorder2 is not empty.
                var isSet = hasValue || !value.Value.IsEmpty();
                // When set, only the named direction's flag turns on and the other keeps its
                // state; when not set, both flags are cleared together, because the line they
                // share has just been cleared.
                if (isSet)
                {
                    if (border == GemBox.Spreadsheet.IndividualBorder.DiagonalUp)
                        this.diagonalUpSet = isSet;
                    else
                        this.diagonalDownSet = isSet;
                }
                else
                    this.diagonalUpSet = this.diagonalDownSet = isSet;

                break;
        }
    }

    /// <summary>
    /// Follows the same rules as the IndividualBorder overload, but every side whose bit is present
    /// gets the same value, so Left | Top writes both sides.
    /// </summary>
    public void SetBorder(GemBox.Spreadsheet.MultipleBorders border, System.Nullable<CellBorder2> value)
    {
        var hasValue = value.HasValue;
        value = value.GetValueOrDefault();

        if ((border & GemBox.Spreadsheet.MultipleBorders.Left) != 0)
            this.SetField(ref this.left, value);

        if ((border & GemBox.Spreadsheet.MultipleBorders.Right) != 0)
            this.SetField(ref this.right, value);

        if ((border & GemBox.Spreadsheet.MultipleBorders.Top) != 0)
            this.SetField(ref this.top, value);

        if ((border & GemBox.Spreadsheet.MultipleBorders.Bottom) != 0)
            this.SetField(ref this.bottom, value);

        // Entered when border shares any bit with the Diagonal mask; each direction's flag is then
        // turned on only if its own bit is present, while clearing still turns off both.
        if ((border & GemBox.Spreadsheet.MultipleBorders.Diagonal) != 0)
        {
            this.SetField(ref this.diagonal, value);
            var isSet = hasValue || !value.Value.IsEmpty();
            if (isSet)
            {
                if ((border & GemBox.Spreadsheet.MultipleBorders.DiagonalUp) != 0)
                    this.diagonalUpSet = isSet;
                if ((border & GemBox.Spreadsheet.MultipleBorders.DiagonalDown) != 0)
                    this.diagonalDownSet = isSet;
            }
            else
                this.diagonalUpSet = this.diagonalDownSet = isSet;
        }
    }

    public override CellBorders2 Copy2()
        => new CellBorders2(this);

    /// <summary>
    /// Includes the inside lines, matching PopulateHashState so that equal objects produce equal
    /// hashes.
    /// </summary>
    protected override bool EqualsCore(CellBorders2 that)
        => this.diagonalUpSet == that.diagonalUpSet
        && this.diagonalDownSet == that.diagonalDownSet
        && this.left == that.left
        && this.right == that.right
        && this.top == that.top
        && this.bottom == that.bottom
        && this.diagonal == that.diagonal
        && this.HorizontalInside == that.HorizontalInside
        && this.VerticalInside == that.VerticalInside;

    protected override void PopulateHashState(ref HashBuilder hashCode)
    {
        hashCode.Add(this.diagonalUpSet.GetHashCode());
        hashCode.Add(this.diagonalDownSet.GetHashCode());
        hashCode.Add(this.left.GetHashCode());
        hashCode.Add(this.right.GetHashCode());
        hashCode.Add(this.top.GetHashCode());
        hashCode.Add(this.bottom.GetHashCode());
        hashCode.Add(this.diagonal.GetHashCode());
        hashCode.Add(this.HorizontalInside.GetHashCode());
        hashCode.Add(this.VerticalInside.GetHashCode());
    }

    /// <summary>
    /// Lists seven label/value pairs; the inside lines are not shown.
    /// </summary>
    public override string ToString()
        => EqualityHelpers.FormatPairs(new object[]
        {
            StringTable.GetLabel(-535162888), this.GetDiagonalUpSet(),
            StringTable.GetLabel(-535162903), this.GetDiagonalDownSet(),
            StringTable.GetLabel(-535546534), this.GetLeft(),
            StringTable.GetLabel(-535546558), this.GetRight(),
            StringTable.GetLabel(-535546498), this.GetTop(),
            StringTable.GetLabel(-535546539), this.GetBottom(),
            StringTable.GetLabel(-535163108), this.GetDiagonal(),
        });
}
