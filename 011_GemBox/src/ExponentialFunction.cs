internal sealed partial class ExponentialFunction : Colorant
{
    /// <summary>
    /// Keys for the C0, C1 and exponent entries: C0 and C1 are optional arrays, while the exponent
    /// is a required number.
    /// </summary>
    private static readonly VersionedName C0Name = new(StringTable.bvwc(-1061110603), PdfObjectType.Array, 104, PdfVersion.PDF_1_0, ReferenceFlags.Optional, null);
    private static readonly VersionedName C1Name = new(StringTable.bvwc(-1061110642), PdfObjectType.Array, 104, PdfVersion.PDF_1_0, ReferenceFlags.Optional, null);
    private static readonly VersionedName ExponentName = new(StringTable.bvwc(-1060729946), PdfObjectType.Number, 104, PdfVersion.PDF_1_0, ReferenceFlags.Required, null);

    public System.Collections.Generic.IList<double> C0
    {
        set
        {
            // NumberSeries.FromList converts the list; when it returns null, the ?. passes null to
            // bikz.
            this.bign.bikz(C0Name, NumberSeries.FromList(value)?.Items.blgy(false));
        }
    }

    public System.Collections.Generic.IList<double> C1
    {
        set
        {
            this.bign.bikz(C1Name, NumberSeries.FromList(value)?.Items.blgy(false));
        }
    }

    static ExponentialFunction()
    {
        // Registers a dictionary-to-instance factory, so the static constructor runs before any
        // loading through ObjectSource can build this type.
        ObjectSource.tnn(PdfObjectFactory.ForDictionary<ExponentialFunction>(new System.Func<PdfDictionary, ExponentialFunction>(FactoryHolder.Instance.Create)));
    }

    private ExponentialFunction(PdfDictionary dictionary) : base(dictionary)
    {
    }

    /// <summary>
    /// Starts from a new dictionary from PdfDictionary.bikb(0), records the exponential kind and
    /// sets an empty PointList through bigu.
    /// </summary>
    public ExponentialFunction() : this(PdfDictionary.bikb(0))
    {
        this.bigr(InterpolationKind.ExponentialInterpolation);
        this.bigu(new PointList());
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override InterpolationKind __nacef5c4fba9bd2f02cbddc90()
    {
        return InterpolationKind.ExponentialInterpolation;
    }

    public double GetExponent()
    {
        // Assumes the stored exponent entry is a NumericValue; any other type makes the cast
        // throw.
        return ((NumericValue)this.bign.biky(ExponentName)).GetDouble();
    }

    public void SetExponent(double exponent)
    {
        this.bign.bikz(ExponentName, NumericValue.Create(exponent));
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override int ResolveCount()
    {
        // Count comes from the domain first, then C0, then C1, and is 1 only when all three are
        // null; with no domain and C0 of length 3 the result is 3.
        PointList domain = this.cfrz;

        if (domain is null)
            return this.C0?.Count ?? this.C1?.Count ?? 1;
        else
            return domain.Count;
    }

    internal override void ValidateLengths()
    {
        // The length check is skipped when there is no domain; with a domain of 4, a C0 of 3
        // throws, while a null C0 passes.
        if (this.cfrz is not null)
        {
            if (this.C0 is not null && this.C0.Count != this.cfrz.Count)
                throw new System.InvalidOperationException(DiagnosticMessages.DescribeSpan(this.cfrz.Count, this.C0.Count));
            if (this.C1 is not null && this.C1.Count != this.cfrz.Count)
                throw new System.InvalidOperationException(DiagnosticMessages.DescribeOffset(this.cfrz.Count, this.C1.Count));
        }
    }

    private protected override VectorOperation CreateEvaluator()
    {
        // Checking lengths first keeps an evaluator from being built over mismatched arrays.
        this.ValidateLengths();

        // Exact matches on 0, 1, 2 and 3 avoid Math.Pow; 2.5 or 1.0000001 goes to
        // PowerInterpolation.
        return this.GetExponent() switch
        {
            2d => new SquareInterpolation(this),
            3d => new CubeInterpolation(this),
            1d => new IdentityInterpolation(this),
            0d => new ConstantFunction(this),
            _ => new PowerInterpolation(this),
        };
    }

    private sealed class SquareInterpolation : InterpolationBase
    {
        public SquareInterpolation(ExponentialFunction function) : base(function)
        {
        }

        protected override double Interpolate(double value)
        {
            return value * value;
        }
    }

    private sealed class CubeInterpolation : InterpolationBase
    {
        public CubeInterpolation(ExponentialFunction function) : base(function)
        {
        }

        protected override double Interpolate(double value)
        {
            return value * value * value;
        }
    }

    private sealed partial class ConstantFunction : Colorant.EvaluatorBase
    {
        private readonly double[] values;

        internal override bool __n12ceb52edef2ecdee23ddbc2(System.Span<double> input, System.Span<double> output, [System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out System.Exception error)
        {
            // bihg returning true means it found a problem and filled error; the same
            // true-on-failure rule applies to this method's return.
            if (this.bihg(input, output, out error))
                return true;

            // Span.CopyTo throws ArgumentException if the output is shorter than values.
            this.values.CopyTo(output);

            error = null;

            return false;
        }
    }

    private sealed class IdentityInterpolation : InterpolationBase
    {
        public IdentityInterpolation(ExponentialFunction function) : base(function)
        {
        }

        protected override double Interpolate(double value)
        {
            return value;
        }
    }

    private sealed class PowerInterpolation : InterpolationBase
    {
        public PowerInterpolation(ExponentialFunction function) : base(function)
        {
        }

        protected override double Interpolate(double value)
        {
            // For example, an exponent of 0.5 turns 0.25 into 0.5; Math.Pow returns NaN for a
            // negative value with a fractional exponent.
            return System.Math.Pow(value, this.Exponent);
        }
    }

    [System.Serializable]
    private sealed class FactoryHolder
    {
        /// <summary>
        /// A single shared holder whose Create is the delegate registered in the static
        /// constructor.
        /// </summary>
        public static readonly FactoryHolder Instance = new();

        internal ExponentialFunction Create(PdfDictionary dictionary)
        {
            return new(dictionary);
        }
    }

    private abstract partial class InterpolationBase : Colorant.EvaluatorBase
    {
        protected readonly System.Collections.Generic.IList<double> C0Values;
        protected readonly System.Collections.Generic.IList<double> C1Values;
        protected readonly double Exponent;
        protected readonly int OutputLength;

        protected abstract double Interpolate(double value);

        private bool ValidateOutput(System.Span<double> input, System.Span<double> output, [System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out System.Exception error)
        {
            // A wrong output length is reported as an ArgumentException through error, with true
            // returned, before the bihg check runs.
            if (output.Length != this.OutputLength)
            {
                error = new System.ArgumentException($"{StringTable.bvwc(-1061110695)}{this.OutputLength}{StringTable.bvwc(-1060721481)}", StringTable.bvwc(-1060917981));
                return true;
            }
            else
            {
                return this.bihg(input, output, out error);
            }
        }
    }
}
