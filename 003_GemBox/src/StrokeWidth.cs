/// <summary>
/// Immutable stroke length given in absolute units or as a fraction of a size's width or height;
/// Resolve turns it into an absolute length once the size is known.
/// </summary>
internal readonly struct StrokeWidth : System.IEquatable<StrokeWidth> {

    #region Constructors

    /// <summary>
    /// Relative amounts are fractions from 0 to 1, not percents: 0.25 passes the range check, 25
    /// does not.
    /// </summary>
    public StrokeWidth(float amount, Unit unit) {
        // Only mode 'Absolute' can have negative length.
        if (unit != Unit.Absolute)
            Guard.CheckRange(amount, 0f, 1f, StringTable.GetLabel(-535592758));

        this.amount = amount;
        this.unit = unit;
    }

    #endregion


    #region Methods

    public float GetAmount() {
        return amount;
    }

    public Unit GetUnit() {
        return unit;
    }

    /// <summary>
    /// A bare float becomes an absolute width.
    /// </summary>
    public static implicit operator StrokeWidth(float amount) {
        return FromAbsolute(amount);
    }

    public static StrokeWidth FromPercentOfWidth(float amount) {
        return new StrokeWidth(amount, Unit.PercentageOfWidth);
    }

    public static StrokeWidth FromPercentOfHeight(float amount) {
        return new StrokeWidth(amount, Unit.PercentageOfHeight);
    }

    public static StrokeWidth FromAbsolute(float amount) {
        return new StrokeWidth(amount, Unit.Absolute);
    }

    public float Resolve(Header size) {
        // Example: 0.25 of width with a size whose X is 200 resolves to 50; any unit other than
        // the two relative ones returns the amount unchanged.
        switch (GetUnit()) {
            case Unit.PercentageOfWidth:
                return GetAmount() * size.GetX();

            case Unit.PercentageOfHeight:
                return GetAmount() * size.GetY();

            default:
                // Return the absolute length.
                return GetAmount();
        }
    }

    public override string ToString() {
        return $"{GetAmount()}{StringTable.GetLabel(-535592752)}{GetUnit()}";
    }

    public override bool Equals(object obj) {
        return
            obj is StrokeWidth len &&
            Equals(len);
    }

    /// <summary>
    /// float.Equals treats NaN as equal to NaN, so two NaN amounts with the same unit compare
    /// equal.
    /// </summary>
    public bool Equals(StrokeWidth other) {
        return
            GetUnit() == other.GetUnit() &&
            GetAmount().Equals(other.GetAmount());
    }

    public override int GetHashCode() {
        // Hashes the same two parts that Equals compares.
        return HashBuilder.Combine<float, Unit>(GetAmount(), GetUnit());
    }

    #endregion


    #region Instance fields

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly float amount;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly Unit unit;

    #endregion

    #region Nested types

    internal enum Unit {
        Absolute, PercentageOfWidth, PercentageOfHeight
    }

    #endregion
}
