/*
 * Implements the PDF Type 2 function, which maps a single input x to the outputs C0 + x^N × (C1 −
 * C0). The C0, C1 and N properties read and write their entries directly in the underlying
 * PdfDictionary, and the static constructor registers a factory so that an existing dictionary can
 * be wrapped in this type. CompileCore first checks the lengths of C0 and C1 against Range. It
 * then picks an evaluator by N: a constant copy of C1 for 0, plain multiplications for 1 to 3, and
 * Math.Pow for any other value. Each evaluator reads only input[0].
 */
using GemBox.Collections;
using GemBox.Pdf.Objects;
using System.Diagnostics;
using System.Collections.Generic;
using System;

namespace GemBox.Pdf.Functions
{
    /// <summary>
    /// The exponential interpolation function FunctionType 2.
    /// </summary>
    /// <remarks>The exponential interpolation function is supported in PDF 1.0 or later.</remarks>
    internal sealed class PdfExponentialInterpolationFunction : PdfFunction
    {
        /// <exclude />
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfDictionaryEntryInfo C0EntryInfo =
            new("C0", PdfValueTypes.Array, 104, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

        /// <exclude />
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfDictionaryEntryInfo C1EntryInfo =
            new("C1", PdfValueTypes.Array, 104, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

        /// <exclude />
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfDictionaryEntryInfo NEntryInfo =
            new("N", PdfValueTypes.Number, 104, PdfVersion.PDF_1_0, PdfValueOptions.Required);

        /// <summary>
        /// Wraps an existing dictionary without changing it; both the registered factory and the
        /// public constructor build instances through this constructor.
        /// </summary>
        private PdfExponentialInterpolationFunction(PdfDictionary dictionary)
            : base(dictionary)
        {
        }

        static PdfExponentialInterpolationFunction()
        {
            // A static constructor runs before the type is first used, so the factory is
            // registered before any wrapping is needed.
            PdfBasicCollection.RegisterAttachedObjectFactory(PdfObjectFactory
                .FromDictionary<PdfExponentialInterpolationFunction>(dictionary =>
                    new PdfExponentialInterpolationFunction(dictionary)));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfExponentialInterpolationFunction"/> class.
        /// </summary>
        public PdfExponentialInterpolationFunction() : this(PdfDictionary.CreateIndirect())
        {
            // A new dictionary has no entries yet, so the function type and an empty Domain are
            // written here. N is a required entry but is left unset.
            this.SetFunctionType(PdfFunctionType.ExponentialInterpolation);
            this.Domain = new PdfNumberRangeCollection();
        }

        /// <inheritdoc/>
        public override PdfFunctionType FunctionType => PdfFunctionType.ExponentialInterpolation;

        /// <summary>
        /// Gets or sets an array of <b>n</b> numbers defining the function result when <b>x</b> = 0.0.
        /// Default value: <code>["0.0"]</code>.
        /// </summary>
        public IList<double> C0
        {
            // Returns null when the entry is absent, not the documented default. The list is
            // attached to the stored array, so edits to it change that array.
            get => this.dictionary.GetValue<PdfArray>(C0EntryInfo)?.GetOrCreateAttachedObject<PdfNumberCollection>();
            // A null value passes through the null-conditional chain, so null is stored for the
            // entry.
            set => this.dictionary[C0EntryInfo] = PdfNumberCollection.GetOrCreate(value)?.items.AsSettable();
        }

        /// <summary>
        /// Gets or sets an array of <b>n</b> numbers defining the function result when <b>x</b> = 1.0.
        /// Default value: <code>["1.0"]</code>.
        /// </summary>
        public IList<double> C1
        {
            get => this.dictionary.GetValue<PdfArray>(C1EntryInfo)?.GetOrCreateAttachedObject<PdfNumberCollection>();
            set => this.dictionary[C1EntryInfo] = PdfNumberCollection.GetOrCreate(value)?.items.AsSettable();
        }

        /// <summary>
        /// Gets or sets the interpolation exponent.
        /// </summary>
        public double N
        {
            // The entry is cast without a check, so the getter depends on N having been set.
            get => ((PdfNumber)this.dictionary[NEntryInfo]).Value;
            set => this.dictionary[NEntryInfo] = PdfNumber.Create(value);
        }

        /// <summary>
        /// Range takes priority, then C0, then C1, then 1. For example, with no Range and C0 = [0,
        /// 0, 0], the function has 3 outputs.
        /// </summary>
        internal override int OutputDimensionality =>
            Range?.Count ?? C0?.Count ?? C1?.Count ?? 1;

        internal override void Verify()
        {
            // Range counts are compared only when Range is present. Without it, C0 and C1 may have
            // different lengths.
            if (Range != null && C0 != null && C0.Count != Range.Count)
                throw new InvalidOperationException(
                    Messages.InvalidC0Count(Range.Count, C0.Count));
            if (Range != null && C1 != null && C1.Count != Range.Count)
                throw new InvalidOperationException(
                    Messages.InvalidC1Count(Range.Count, C1.Count));
        }

        private protected override Action<double[], double[]> CompileCore()
        {
            // Runs first so that count mismatches throw before any evaluator is built.
            Verify();
            // N is compared exactly as a double. A value of 2.0 selects the quadratic case, while
            // 2.5 falls through to Math.Pow.
            return N switch
            {
                0 => new CompiledConstant(this).Calculate,
                1 => new CompiledLinear(this).Calculate,
                2 => new CompiledQuadratic(this).Calculate,
                3 => new CompiledCubic(this).Calculate,
                _ => new CompiledNary(this).Calculate
            };
        }

        /// <summary>
        /// Handles N = 0. Because x^0 = 1, C0 + 1 × (C1 − C0) reduces to C1 for every input, so the
        /// result is computed once here.
        /// </summary>
        private sealed class CompiledConstant : PdfFunction.CompiledSingle
        {
            private readonly IList<double> c1;

            public CompiledConstant(PdfExponentialInterpolationFunction function) : base(function)
            {
                var c1 = function.C1;
                if (c1 == null)
                {
                    // A missing C1 defaults to 1.0 for every output.
                    var ones = new double[range != null ? range.Length : function.C0?.Count ?? 1];
                    for (var i = 0; i < ones.Length; i++)
                        ones[i] = 1.0;
                    c1 = ones;
                }

                // Clamping to Range happens once at construction, so each call only copies the
                // stored values.
                this.c1 = range != null ? range.Coerce(c1.ToArray<double>()) : c1;
            }

            protected override void CalculateInternal(double[] input, double[] output)
            {
                this.c1.CopyTo(output, 0);
            }
        }

        /// <summary>
        /// Precomputes C1 − C0 so that each evaluation costs one power and one multiply-add per
        /// output.
        /// </summary>
        private abstract class CompiledExponential : PdfFunction.CompiledSingle
        {
            protected readonly IList<double> c0;
            protected readonly IList<double> cDiff;
            protected readonly double n;
            protected readonly int outputCount;

            protected abstract double PowFor(double x);

            public CompiledExponential(PdfExponentialInterpolationFunction function) : base(function)
            {
                this.n = function.N;
                this.c0 = function.C0;
                var c1 = function.C1;
                // Uses the same precedence as OutputDimensionality but takes the compiled range's
                // Length.
                this.outputCount = (range != null ? range.Length : function.C0?.Count ?? function.C1?.Count ?? 1);
                this.cDiff = new double[this.outputCount];
                for (var i = 0; i < this.outputCount; i++)
                {
                    // Missing elements default to 1.0 for C1 and 0.0 for C0. For example, C0 =
                    // [0.2] and C1 = [1.0] give cDiff = [0.8].
                    this.cDiff[i] = c1.GetOrDefault(i, 1.0) - this.c0.GetOrDefault(i, 0.0);
                }
            }

            protected override void CalculateInternal(double[] input, double[] output)
            {
                // The input is brought into the domain first. Continuing the example with N = 1
                // and x = 0.5, xN is 0.5 and the output is 0.2 + 0.5 × 0.8 = 0.6.
                var x = domain.Coerce(input[0]);
                var xN = this.PowFor(x);
                for (var i = 0; i < this.outputCount; i++)
                {
                    output[i] = this.c0.GetOrDefault(i, 0.0) + xN * this.cDiff[i];
                }

                // Clamps the outputs in place, and only when a Range exists.
                range?.Coerce(output);
            }

            protected override void Verify(double[] input, double[] output)
            {
                // Rejects an output buffer whose length differs from the computed output count.
                if (output.Length != this.outputCount)
                {
                    throw new ArgumentException();
                }
            }
        }

        private sealed class CompiledLinear : CompiledExponential
        {
            public CompiledLinear(PdfExponentialInterpolationFunction function) : base(function)
            {
            }

            protected override double PowFor(double x)
            {
                return x;
            }
        }

        private sealed class CompiledQuadratic : CompiledExponential
        {
            public CompiledQuadratic(PdfExponentialInterpolationFunction function) : base(function)
            {
            }

            protected override double PowFor(double x)
            {
                return x * x;
            }
        }

        private sealed class CompiledCubic : CompiledExponential
        {
            public CompiledCubic(PdfExponentialInterpolationFunction function) : base(function)
            {
            }

            protected override double PowFor(double x)
            {
                return x * x * x;
            }
        }

        private sealed class CompiledNary : CompiledExponential
        {
            public CompiledNary(PdfExponentialInterpolationFunction function) : base(function)
            {
            }

            protected override double PowFor(double x)
            {
                // Used for N outside 0 to 3, including fractional and negative exponents.
                return Math.Pow(x, this.n);
            }
        }
    }
}
