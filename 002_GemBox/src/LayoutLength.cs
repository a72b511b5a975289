using System;

/// <summary>
/// Represents a value with a unit.
/// </summary>
internal readonly struct LayoutLength : IEquatable<LayoutLength>
{
    /// <summary>
    /// The value.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly float amount;

    /// <summary>
    /// The unit.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly LengthUnit unit;

    /// <summary>
    /// Value units.
    /// </summary>
    internal enum LengthUnit
    {
        /// <summary>
        /// An absolute value.
        /// </summary>
        Absolute = 0,

        /// <summary>
        /// A value in percentages of width.
        /// </summary>
        PercentageOfWidth = 1,

        /// <summary>
        /// A value in percentages of height.
        /// </summary>
        PercentageOfHeight = 2,
    }

    /// <summary>
    /// Creates a new instance of the <see cref="LayoutLength"/> structure.
    /// </summary>
    /// <param name="value">The value.</param>
    /// <param name="unit">The unit.</param>
    public LayoutLength(float value, LengthUnit unit)
    {
        // Percentage units take a ratio, so 50 % is 0.5 and values are checked against 0..1.
        // Absolute values are not restricted.
        if (unit != LengthUnit.Absolute)
        {
            Guard2.RequireInRange(value, 0f, 1f, ResourceStrings.ResolveString(1898425893));
        }

        this.amount = value;
        this.unit = unit;
    }

    /// <summary>
    /// The value.
    /// </summary>
    public float GetAmount()
    {
        return this.amount;
    }

    /// <summary>
    /// The unit.
    /// </summary>
    public LengthUnit GetUnit()
    {
        return this.unit;
    }

    /// <summary>
    /// Converts a number to an absolute <see cref="LayoutLength"/>.
    /// </summary>
    /// <param name="value">The number.</param>
    public static implicit operator LayoutLength(float value)
    {
        // This lets a plain float be passed wherever a LayoutLength is expected; the result is
        // always absolute.
        return FromAbsolute(value);
    }

    /// <summary>
    /// Creates a <see cref="LayoutLength"/> from a percentage of width.
    /// </summary>
    /// <param name="value">The ratio.</param>
    public static LayoutLength FromWidthPercentage(float value)
    {
        return new LayoutLength(value, LengthUnit.PercentageOfWidth);
    }

    /// <summary>
    /// Creates a <see cref="LayoutLength"/> from a percentage of height.
    /// </summary>
    /// <param name="value">The ratio.</param>
    public static LayoutLength FromHeightPercentage(float value)
    {
        return new LayoutLength(value, LengthUnit.PercentageOfHeight);
    }

    /// <summary>
    /// Creates an absolute <see cref="LayoutLength"/> from a number.
    /// </summary>
    /// <param name="value">The number.</param>
    public static LayoutLength FromAbsolute(float value)
    {
        return new LayoutLength(value, LengthUnit.Absolute);
    }

    /// <summary>
    /// Converts the value to an absolute value.
    /// </summary>
    /// <param name="context">The context providing the reference width and height.</param>
    /// <returns>An absolute value.</returns>
    public float Resolve(ColorSpace3 context)
    {
        // Percentages are multiplied by the context's dimension. For example,
        // FromWidthPercentage(0.25) with an aezv() of 800 resolves to 200.
        switch (this.GetUnit())
        {
            case LengthUnit.PercentageOfWidth:
                return this.GetAmount() * context.aezv();
            case LengthUnit.PercentageOfHeight:
                return this.GetAmount() * context.aezx();
            // Any unknown unit value is treated as absolute.
            case LengthUnit.Absolute:
            default:
                return this.GetAmount();
        }
    }

    /// <inheritdoc/>
    public override string ToString()
    {
        return $"{this.GetAmount()}{ResourceStrings.ResolveString(1898425907)}{this.GetUnit()}";
    }

    /// <inheritdoc/>
    public override bool Equals(object obj)
    {
        if (obj is LayoutLength)
        {
            LayoutLength other = (LayoutLength)obj;
            return this.Equals(other);
        }

        return false;
    }

    /// <inheritdoc/>
    public bool Equals(LayoutLength other)
    {
        // The unit is part of the identity: 0.5 absolute does not equal 0.5 of width. float.Equals
        // treats NaN as equal to NaN, which keeps this consistent with GetHashCode.
        if (this.GetUnit() == other.GetUnit())
        {
            return this.GetAmount().Equals(other.GetAmount());
        }

        return false;
    }

    /// <inheritdoc/>
    public override int GetHashCode()
    {
        return System.HashCode.Combine(this.GetAmount(), this.GetUnit());
    }
}
