/// <summary>
/// Immutable geometry value that pairs an absolute/relative flag with an amount; equality and
/// hashing use both.
/// </summary>
internal sealed class StackedValue : Geometry2
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly bool isAbsolute;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly double amount;

    public StackedValue(bool isAbsolute, double amount)
    {
        this.isAbsolute = isAbsolute;
        this.amount = amount;
    }

    public override BoundsMode GetDescriptor() => BoundsMode.Stacked;

    /// <summary>
    /// Zero or negative amounts count as transparent. NaN does not, since every comparison with NaN
    /// is false.
    /// </summary>
    public override bool IsTransparent() => this.GetAmount() <= 0.0;

    public bool GetIsAbsolute() => this.isAbsolute;

    public double GetAmount() => this.amount;

    public bool HasNaNAmount() => double.IsNaN(this.GetAmount());

    internal override void AddToHash(ref System.HashCode hash)
    {
        hash.Add(this.GetIsAbsolute().GetHashCode());
        hash.Add(this.GetAmount().GetHashCode());
    }

    public override bool Equals(Geometry2 other) => this.EqualsValue(other as StackedValue);

    /// <summary>
    /// Unlike ==, two NaN amounts count as equal here, so a value equals itself even when its
    /// amount is NaN. Null or a different flag gives false.
    /// </summary>
    public bool EqualsValue(StackedValue other)
    {
        if (other != null && this.GetIsAbsolute() == other.GetIsAbsolute())
        {
            if (!double.IsNaN(this.GetAmount()))
                return this.GetAmount() == other.GetAmount();

            return double.IsNaN(other.GetAmount());
        }

        return false;
    }

    /// <summary>
    /// Builds culture-aware text from a resource format string, with the flag and the amount
    /// formatted by the given provider.
    /// </summary>
    public override string Format(string format, System.IFormatProvider provider)
    {
        return string.Format(provider, ResourceStrings.ResolveString(1898191727), this.GetIsAbsolute().ToString(provider), this.GetAmount().ToString(format, provider));
    }
}
