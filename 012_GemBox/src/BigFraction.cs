/// <summary>
/// Holds four public BigInteger values as two numerator and denominator pairs. Sum multiplies the
/// two numerators, multiplies the two denominators and adds the two products.
/// </summary>
internal struct BigFraction {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public System.Numerics.BigInteger numerator1;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public System.Numerics.BigInteger denominator1;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public System.Numerics.BigInteger numerator2;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public System.Numerics.BigInteger denominator2;

    /// <summary>
    /// Example: numerators 2 and 5 with denominators 3 and 7 give 10 + 21 = 31.
    /// </summary>
    public readonly System.Numerics.BigInteger Sum() {
        return (this.numerator2 * this.numerator1) + (this.denominator2 * this.denominator1);
    }
}
