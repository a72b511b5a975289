/*
 * Base for numeric PDF objects whose Format is always Number. Create rounds a double to 15 decimal
 * places and rejects NaN. It returns a cached integer object when the value survives conversion to
 * int unchanged, and a private RealNumber otherwise.
 */
using System;
using System.Text;

#pragma warning disable 1591

internal abstract class NumericObject : NumberBase
{
    public abstract bool IsInteger { get; }

    private protected abstract double NumericValue { get; }

    private protected NumericObject()
    {
    }

    public double GetValue()
    {
        return this.NumericValue;
    }

    public sealed override PdfObjectType Format 
    { 
        get { return PdfObjectType.Number;}
    }
 
    public static NumericObject Create(double real)
    {            
        // For example, 2.0000000000000004 rounds to 2 at 15 places and becomes the cached 2, while
        // 2.5 stays a RealNumber.
        real = Math.Round(ValidateNumber(real), 15, MidpointRounding.AwayFromZero);

        int integer = (int)real;
        if (real != integer)
            return new RealNumber(real);

        return CachedNumber.FromInt32(integer);
    }

    internal static NumericObject Create(double? real)
    {
        // Null gives null instead of a number object.
        if(real == null)
            return null;

        return Create(real.Value);
    }

    internal static double ValidateNumber(double real)
    {
        // Only NaN is rejected; infinities pass through.
        if (double.IsNaN(real))
            throw new ArgumentException(ResourceStrings.GetString(-1864733586), ResourceStrings.GetString(-1864733513));

        return real;
    }

    #region RealNumber
    private sealed class RealNumber : NumericObject
    {
        private readonly double real;

        internal RealNumber(double real)
        {
            this.real = real;
        }

        public double GetRealValue()
        {
            return this.real;
        }

        private protected override double NumericValue
        {
            get { return this.GetRealValue(); }
        }

        public override bool IsInteger
        {
            get { return false; }
        }

        /// <summary>
        /// A RealNumber is equal only to another RealNumber with exactly the same double value.
        /// </summary>
        public override bool Equals(object obj)
        {
            var realValue = obj as RealNumber;
            return realValue != null && this.Equals(realValue);
        }

        private bool Equals(RealNumber value)
        {
            return value != null && this.GetRealValue() == value.GetRealValue();
        }

        public override int GetHashCode()
        {
            return this.GetRealValue().GetHashCode();
        }

        /// <summary>
        /// Prints up to 15 decimals with trailing zeros dropped and '.' as the separator in every
        /// culture, so 0.5 gives '0.5' and 1e-16 gives '0'.
        /// </summary>
        public override string ToString()
        {
            return this.GetRealValue().ToString("0.###############", System.Globalization.NumberFormatInfo.InvariantInfo);
        }
    }

    #endregion
}
