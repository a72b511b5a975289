/// <summary>
/// Immutable integer fraction whose equality, hashing and formatting are delegated to a Fraction2
/// rebuilt from the stored parts. The integer constructors pass through Fraction2.Reduce by
/// default. The double constructors convert through Fraction2.FromDouble, exactly unless
/// approximate is true.
/// </summary>
internal readonly struct Fraction : System.IEquatable<Fraction>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int numerator;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int denominator;

    public int Numerator()
    {
        return numerator;
    }

    public int Denominator()
    {
        return denominator;
    }

    public static bool operator ==(Fraction left, Fraction right)
    {
        return left.Equals(right);
    }

    public static bool operator !=(Fraction left, Fraction right)
    {
        return !left.Equals(right);
    }

    public static Fraction FromDouble(double value)
    {
        return new Fraction(value, approximate: false);
    }

    public static Fraction FromDoubleApproximate(double value, bool approximate)
    {
        return new Fraction(value, approximate);
    }

    public override bool Equals(object obj)
    {
        if (obj is Fraction)
        {
            Fraction other = (Fraction)obj;
            return Equals(other);
        }
        return false;
    }

    public bool Equals(Fraction other)
    {
        // Compares through Fraction2, so whether a reduced value and an unreduced one with the
        // same ratio match depends on Fraction2.Equals.
        Fraction2 fraction = new Fraction2(Numerator(), Denominator());
        Fraction2 other2 = new Fraction2(other.Numerator(), other.Denominator());
        return fraction.Equals(other2);
    }

    public override int GetHashCode()
    {
        Fraction2 fraction = new Fraction2(Numerator(), Denominator());
        return fraction.GetHashCode();
    }

    public double ToDouble()
    {
        // Uses double division, so a zero denominator gives infinity or NaN rather than throwing.
        // For example, default(Fraction) is 0/0 and returns NaN.
        return (double)Numerator() / (double)Denominator();
    }

    /// <summary>
    /// ToString always formats with the invariant culture; FormatWith lets the caller choose the
    /// provider.
    /// </summary>
    public override string ToString()
    {
        return FormatWith(System.Globalization.CultureInfo.InvariantCulture);
    }

    public string FormatWith(System.IFormatProvider provider)
    {
        Fraction2 fraction = new Fraction2(Numerator(), Denominator());
        return fraction.Format(provider);
    }

    public Fraction(int numerator)
        : this(numerator, 1)
    {
    }

    public Fraction(int numerator, int denominator)
        : this(numerator, denominator, reduce: true)
    {
    }

    /// <summary>
    /// With reduce set to false, the numerator and denominator are stored exactly as given,
    /// including their signs and a zero denominator.
    /// </summary>
    public Fraction(int numerator, int denominator, bool reduce)
    {
        if (reduce)
        {
            Fraction2 fraction = new Fraction2(numerator, denominator).Reduce();
            this.numerator = (int)fraction.GetNumerator();
            this.denominator = (int)fraction.GetDenominator();
        }
        else
        {
            this.numerator = numerator;
            this.denominator = denominator;
        }
    }

    public Fraction(double value)
        : this(value, approximate: false)
    {
    }

    public Fraction(double value, bool approximate)
    {
        Fraction2 fraction = Fraction2.FromDouble(value, approximate);
        numerator = (int)fraction.GetNumerator();
        denominator = (int)fraction.GetDenominator();
    }
}
