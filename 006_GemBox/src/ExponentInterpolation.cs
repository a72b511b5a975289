/*
 * Wraps a PDF exponential-interpolation function dictionary, which has two optional number arrays
 * and a required exponent, and turns it into an evaluator. The static constructor builds the key
 * descriptors and registers a factory, so existing dictionaries can be wrapped as this type. The
 * point count comes from the range, then the arrays, then defaults to 1. CreateCurve first checks
 * array lengths against the range. It then picks an evaluator by the exact exponent: 0 fills
 * stored values, 1, 2 and 3 use direct arithmetic, and any other value uses Math.Pow.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

internal sealed partial class ExponentInterpolation : FunctionItem
{
    /// <summary>
    /// Descriptors for the two optional array entries and the required numeric exponent entry,
    /// shared by every instance.
    /// </summary>
    private static readonly PdfKeyDescriptor _c0Key;
    private static readonly PdfKeyDescriptor _c1Key;
    private static readonly PdfKeyDescriptor _nKey;

    static ExponentInterpolation()
    {
        _c0Key = new PdfKeyDescriptor(ResourceStrings.GetString(-1864721680), PdfObjectType2.Array, 104, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));
        _c1Key = new PdfKeyDescriptor(ResourceStrings.GetString(-1864721689), PdfObjectType2.Array, 104, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));
        _nKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865222337), PdfObjectType2.Number, 104, PdfVersion.PDF_1_0, PdfRequirement.Required, default(PdfRequirement?));
        // The factory routes through the private constructor, so wrapped dictionaries keep their
        // existing entries untouched.
        DataSource2.RegisterFactory(TypeFactory.CreateFactory<ExponentInterpolation>(dictionary => new ExponentInterpolation(dictionary)));
    }

    private ExponentInterpolation(PdfDictionary dictionary)
        : base(dictionary)
    {
    }

    public ExponentInterpolation()
        : this(PdfDictionary.CreateIndirect(0))
    {
        // A new function gets its type marker and an empty domain before any arrays or exponent
        // are assigned.
        this.SetFunctionType(FunctionType.ExponentialInterpolation);
        this.SetDomain(new PointList2());
    }

    public override FunctionType GetInterpolationKind()
    {
        return FunctionType.ExponentialInterpolation;
    }

    public IList<double> XValues
    {
        // A null list stays null through the ?. chain, and that null is what gets stored for the
        // key.
        set { this.Dictionary.SetInheritableValue(_c0Key, DoubleVector.FromList(value)?.Array.Optimize(false)); }
    }

    public IList<double> YValues
    {
        set { this.Dictionary.SetInheritableValue(_c1Key, DoubleVector.FromList(value)?.Array.Optimize(false)); }
    }

    public double GetExponent()
    {
        // The direct cast requires the exponent entry to be a numeric object.
        return ((NumericObject)this.Dictionary.GetInheritableValue(_nKey)).GetValue();
    }

    public void SetExponent(double value)
    {
        this.Dictionary.SetInheritableValue(_nKey, NumericObject.Create(value));
    }

    /// <summary>
    /// With a range of 4 entries the count is 4. With no range and three X values it is 3. With no
    /// range and neither array set it is 1.
    /// </summary>
    internal override int GetPointCount()
    {
        var range = this.Range;
        if (range == null)
        {
            var xValues = this.XValues;
            if (xValues == null)
                return this.YValues?.Count ?? 1;

            return xValues.Count;
        }

        return range.Count;
    }

    /// <summary>
    /// Lengths are only compared when a range exists, so without one, arrays of any length pass.
    /// </summary>
    internal override void ValidateDomainAndRange()
    {
        if (this.Range is not null)
        {
            if (this.XValues is not null && this.XValues.Count != this.Range.Count)
                throw new InvalidOperationException(MessageFormatter2.FormatColumnPair(this.Range.Count, this.XValues.Count));

            if (this.YValues is not null && this.YValues.Count != this.Range.Count)
                throw new InvalidOperationException(MessageFormatter2.FormatTilePair(this.Range.Count, this.YValues.Count));
        }
    }

    private protected override ColorTransform CreateCurve()
    {
        this.ValidateDomainAndRange();
        // The match is on exact doubles, so 2.0 selects SquareCurve while 2.0000001 falls through
        // to PowerCurve.
        switch (this.GetExponent())
        {
            case 0d:
                return new StoredValueCurve(this);
            case 1d:
                return new LinearCurve(this);
            case 2d:
                return new SquareCurve(this);
            case 3d:
                return new CubeCurve(this);
            default:
                return new PowerCurve(this);
        }
    }

    private abstract partial class PowerCurveBase : FunctionItem.GetOutputFunction
    {
        /// <summary>
        /// These hold the two arrays, the exponent and the number of output slots each evaluation
        /// must fill.
        /// </summary>
        protected readonly IList<double> c0;
        protected readonly IList<double> c1;
        protected readonly double Exponent;
        protected readonly int ExpectedLength;

        protected abstract double Evaluate(double sourceValue);

        /// <summary>
        /// Returning true signals failure with the exception set. For example, an expected length
        /// of 3 with a 4-slot destination fails here; otherwise the base checks decide.
        /// </summary>
        private bool TryCheckLength(Span<double> source, Span<double> destination, [NotNullWhen(true)] out Exception? exception)
        {
            if (destination.Length != this.ExpectedLength)
            {
                exception = new ArgumentException($"{ResourceStrings.GetString(-1864722028)}{this.ExpectedLength}{ResourceStrings.GetString(-1865223385)}", ResourceStrings.GetString(-1865040831));
                return true;
            }

            return base.TryInternal(source, destination, out exception);
        }
    }

    private sealed class SquareCurve : PowerCurveBase
    {
        public SquareCurve(ExponentInterpolation function)
            : base(function) { }

        protected override double Evaluate(double sourceValue)
        {
            return sourceValue * sourceValue;
        }
    }

    private sealed class CubeCurve : PowerCurveBase
    {
        public CubeCurve(ExponentInterpolation function)
            : base(function) { }

        protected override double Evaluate(double sourceValue)
        {
            return sourceValue * sourceValue * sourceValue;
        }
    }

    private sealed class PowerCurve : PowerCurveBase
    {
        public PowerCurve(ExponentInterpolation function)
            : base(function) { }

        protected override double Evaluate(double sourceValue)
        {
            // Math.Pow returns NaN for a negative base with a non-integer exponent, for example
            // Pow(-0.5, 0.5).
            return Math.Pow(sourceValue, this.Exponent);
        }
    }

    private sealed class LinearCurve : PowerCurveBase
    {
        public LinearCurve(ExponentInterpolation function)
            : base(function) { }

        protected override double Evaluate(double sourceValue)
        {
            return sourceValue;
        }
    }

    private sealed partial class StoredValueCurve : FunctionItem.GetOutputFunction
    {
        private readonly double[] oneArray;

        /// <summary>
        /// Any failure from the base check is passed straight back. Otherwise the source is ignored
        /// and the stored values are copied into the destination.
        /// </summary>
        internal override bool TryFillValues(Span<double> source, Span<double> destination, [NotNullWhen(true)] out Exception? exception)
        {
            if (base.TryInternal(source, destination, out exception))
                return true;

            this.oneArray.CopyTo(destination);
            exception = null;
            return false;
        }
    }
}
