/*
 * PdfFunction wraps a PDF function dictionary, reads and writes its FunctionType, Domain and Range
 * entries, and turns the function into a delegate that maps an input array to an output array.
 * FromDictionaryOrStream accepts either a dictionary or a stream's dictionary. It returns the
 * wrapper already attached to that dictionary, or creates one of the concrete kinds chosen by the
 * FunctionType integer. Compile asks the subclass's CompileCore for a delegate and, when the
 * dictionary belongs to a document, stores it in compiled and adds the function to the document's
 * compilation context, so later calls return the stored delegate. Compile(bool) wraps that
 * delegate so callers get a returned array, either one shared buffer or a fresh array per call,
 * and the nested Compiled classes check input and output lengths against Domain and Range before
 * calculating.
 */
using System;
using System.Diagnostics;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Functions
{
    /// <summary>
    /// Represents base class for a PDF function.
    /// </summary>
    internal abstract class PdfFunction : PdfObject
    {
        // For high performance. Defined once when function is compiled for the first time.
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Action<double[], double[]>? compiled;

        /// <summary>
        /// Set together with compiled, and only when Compile finds a document compilation context;
        /// it records the context this function was added to.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal PdfFunctionCompilationContext? compiledContext;

        /// <summary>
        /// The constructor makes this wrapper the dictionary's attached object, which is how
        /// FromDictionary finds the same instance again.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private protected PdfDictionary dictionary;

        #region Common

        /// <summary>
        /// Gets the type of PDF function.
        /// </summary>
        public abstract PdfFunctionType FunctionType { get; }

        /// <summary>
        /// Builds a new delegate that reads inputs from the first array and writes results into the
        /// second; Compile calls it only when no delegate is stored in compiled.
        /// </summary>
        private protected abstract Action<double[], double[]> CompileCore();

        internal abstract void Verify();

        /// <summary>
        /// Follows the dictionary's root to its attached PdfDocument; yields null when there is no
        /// root or nothing is attached, and then Compile stores nothing.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal PdfFunctionCompilationContext? CompilationContext =>
            ((PdfDocument?)dictionary.Root?.AttachedObject)?.FunctionCompilationContext;

        #endregion

        internal sealed override PdfBasicCollection Source => dictionary;

        internal sealed override PdfDictionary Dictionary => dictionary;

        internal static PdfFunction? FromDictionaryOrStream(PdfBasicObject dictionaryOrStream)
        {
            // Any other object type, such as a number or a name, gives null, which FromDictionary
            // passes straight back as a null result.
            PdfDictionary? dictionary =
                dictionaryOrStream.ObjectType switch
                {
                    PdfBasicObjectType.Dictionary =>
                        (PdfDictionary)dictionaryOrStream,
                    PdfBasicObjectType.Stream =>
                        ((PdfStream)dictionaryOrStream).Dictionary,
                    _ =>
                        null,
                };

            return FromDictionary(dictionary);
        }

        private static PdfFunction? FromDictionary(PdfDictionary? dictionary)
        {
            if (dictionary is null)
            {
                return null;
            }

            // Returning the attached wrapper keeps one PdfFunction per dictionary, so all callers
            // share its cached delegate.
            if (dictionary.AttachedObject is not null)
            {
                return (PdfFunction)dictionary.AttachedObject;
            }

            // A FunctionType value outside the four known kinds produces a PdfUnknownFunction
            // instead of failing.
            return GetFunctionType(dictionary) switch
            {
                PdfFunctionType.Sampled =>
                    dictionary.GetOrCreateAttachedObject<PdfSampledFunction>(),
                PdfFunctionType.ExponentialInterpolation =>
                    dictionary.GetOrCreateAttachedObject<PdfExponentialInterpolationFunction>(),
                PdfFunctionType.Stitching =>
                    dictionary.GetOrCreateAttachedObject<PdfStitchingFunction>(),
                PdfFunctionType.PostScriptCalculator =>
                    dictionary.GetOrCreateAttachedObject<PdfPostScriptCalculatorFunction>(),
                _ =>
                    dictionary.GetOrCreateAttachedObject<PdfUnknownFunction>(),
            };
        }

        private protected PdfFunction(PdfDictionary dictionary)
        {
            this.dictionary = dictionary;
            // Attaching here lets FromDictionary return this instance on later lookups of the same
            // dictionary.
            this.dictionary.AttachedObject = this;
        }

        private protected void SetFunctionType(PdfFunctionType value)
        {
            dictionary[FunctionTypeEntryInfo] = PdfInteger.Create((int)value);
        }

        internal static PdfFunctionType GetFunctionType(PdfDictionary dictionary)
        {
            // The integer is cast straight to the enum, so no value is rejected here; unrecognised
            // ones are handled by the default arm in FromDictionary.
            return (PdfFunctionType)dictionary.GetValue<PdfInteger>(FunctionTypeEntryInfo).Value;
        }

        public PdfNumberRangeCollection Domain
        {
            // Domain is required, so the array is read without a null check; the collection
            // wrapper is attached to that array and returned again on later reads.
            get => dictionary.GetValue<PdfArray>(DomainEntryInfo).GetOrCreateAttachedObject<PdfNumberRangeCollection>();

            // Null is rejected because Domain is required, while the Range setter below accepts
            // null.
            set => dictionary[DomainEntryInfo] =
                (PdfArray?)(value ?? throw new ArgumentNullException(nameof(value))).items.AsSettable();
        }

        public PdfNumberRangeCollection? Range
        {
            get => dictionary.GetValue<PdfArray>(RangeEntryInfo)?.GetOrCreateAttachedObject<PdfNumberRangeCollection>();

            set => dictionary[RangeEntryInfo] = (PdfArray?)value?.items.AsSettable();
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal virtual int OutputDimensionality
        {
            // One output per range in Range, so three ranges give 3; a function with no Range
            // throws here unless a subclass overrides this property.
            get => (Range ?? throw new InvalidPdfDictionaryEntryException(
                $"{nameof(Range)} cannot be null.", parent: null, key: null, value: null)).Count;
        }

        public Action<double[], double[]> Compile()
        {
            // ReSharper disable once SuspiciousFieldAccessSuggestion
            if (compiled is { } result)
            {
                // Optimization for performance when Compile() is called repeatedly between changes.
                return result;
            }

            // No stored delegate exists here; a function not attached to a document reaches this
            // line on every call because nothing gets stored.
            result = CompileCore();

            // It's null if this function is not attached to a document.
            if (CompilationContext is { } compilationContext)
            {
                compiled = result;
                compiledContext = compilationContext;

                compilationContext.Add(this);
            }

            return result;
        }

        /// <summary>
        /// With cacheOutput true, every call returns the same array and the next call overwrites
        /// it, so callers must copy results they keep; with false, each call allocates a new array.
        /// </summary>
        public Func<double[], double[]> Compile(bool cacheOutput)
        {
            if (!cacheOutput)
            {
                return new CompiledWithoutCachedOutput(this).Calculate;
            }

            return new CompiledWithCachedOutput(this).Calculate;
        }

        /// <summary>
        /// Descriptors for the three keys used above: FunctionType and Domain are marked Required,
        /// Range is Optional.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfDictionaryEntryInfo FunctionTypeEntryInfo = new(
            "FunctionType", PdfValueTypes.Number, 101, PdfVersion.PDF_1_0,
            PdfValueOptions.Required);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfDictionaryEntryInfo DomainEntryInfo = new(
            "Domain", PdfValueTypes.Array, 101, PdfVersion.PDF_1_0,
            PdfValueOptions.Required);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfDictionaryEntryInfo RangeEntryInfo = new(
            "Range", PdfValueTypes.Array, 101, PdfVersion.PDF_1_0,
            PdfValueOptions.Optional);

        private sealed class CompiledWithCachedOutput
        {
            private readonly Action<double[], double[]> func;
            private readonly double[] output;

            public CompiledWithCachedOutput(PdfFunction function)
            {
                func = function.Compile();
                // The delegate and the buffer size are fixed at construction, so
                // OutputDimensionality must already resolve, with Range present or the property
                // overridden, when this wrapper is created.
                output = new double[function.OutputDimensionality];
            }

            public double[] Calculate(double[] input)
            {
                // The same buffer is filled and returned each time, so a second call replaces the
                // first result.
                func(input, output);

                return output;
            }
        }

        private sealed class CompiledWithoutCachedOutput
        {
            private readonly Action<double[], double[]> func;
            private readonly int outputDimensionality;

            public CompiledWithoutCachedOutput(PdfFunction function)
            {
                func = function.Compile();
                outputDimensionality = function.OutputDimensionality;
            }

            public double[] Calculate(double[] input)
            {
                // A new array per call lets callers keep results across calls, at the cost of one
                // allocation each.
                var output = new double[outputDimensionality];
                func(input, output);

                return output;
            }
        }

        private protected abstract class Compiled
        {
            /// <summary>
            /// Range captured at construction; when the function has no Range it is null and
            /// Calculate skips the output length check.
            /// </summary>
            protected readonly PdfNumberRange[]? range;

            protected abstract void Verify(double[] input, double[] output);

            protected abstract void CalculateInternal(double[] input, double[] output);

            protected Compiled(PdfFunction function)
            {
                range = function.Range?.ToArray();
            }

            /// <summary>
            /// Calculates the value of an indefinite set of functions k0, ..., kn–1 of m input variables e0, ..., em–1. The input values and all values returned by the function shall be numbers or BooleanOperation values: false being represented by 0 and true by any nonzero number.
            /// </summary>
            public void Calculate(double[] input, double[] output)
            {
                // Null arrays raise ArgumentException before any length is checked.
                if (input is null)
                {
                    throw new ArgumentException();
                }

                if (output is null)
                {
                    throw new ArgumentException();
                }

                // The output array needs one slot per range, e.g. two ranges require an output of
                // length 2.
                if (range is not null && output.Length != range.Length)
                {
                    throw new InvalidOperationException();
                }

                // The subclass input-length check runs first, so CalculateInternal only sees
                // inputs of the expected length.
                Verify(input, output);
                CalculateInternal(input, output);
            }
        }

        /// <summary>
        /// Base for one-input functions: keeps the first Domain range and requires exactly one
        /// input value.
        /// </summary>
        private protected abstract class CompiledSingle : Compiled
        {
            protected readonly PdfNumberRange domain;

            protected CompiledSingle(PdfFunction function) : base(function)
            {
                domain = function.Domain[0];
            }

            protected override void Verify(double[] input, double[] output)
            {
                if (input.Length != 1)
                {
                    throw new InvalidOperationException();
                }
            }
        }

        /// <summary>
        /// Base for two-input functions: keeps the first two Domain ranges and requires exactly two
        /// input values.
        /// </summary>
        private protected abstract class CompiledDouble : Compiled
        {
            protected readonly PdfNumberRange domain0, domain1;

            protected CompiledDouble(PdfFunction function) : base(function)
            {
                var domain = function.Domain;
                domain0 = domain[0];
                domain1 = domain[1];
            }

            protected override void Verify(double[] input, double[] output)
            {
                if (input.Length != 2)
                {
                    throw new InvalidOperationException();
                }
            }
        }

        /// <summary>
        /// Base for three-input functions: keeps the first three Domain ranges and requires exactly
        /// three input values.
        /// </summary>
        private protected abstract class CompiledTriple : Compiled
        {
            protected readonly PdfNumberRange domain0, domain1, domain2;

            protected CompiledTriple(PdfFunction function) : base(function)
            {
                var domain = function.Domain;
                domain0 = domain[0];
                domain1 = domain[1];
                domain2 = domain[2];
            }

            protected override void Verify(double[] input, double[] output)
            {
                if (input.Length != 3)
                {
                    throw new InvalidOperationException();
                }
            }
        }

        /// <summary>
        /// General case: copies all Domain ranges and requires the input length to equal their
        /// number, e.g. four ranges need four inputs.
        /// </summary>
        private protected abstract class CompiledMulti : Compiled
        {
            protected readonly PdfNumberRange[] domain;

            protected readonly int count;

            protected CompiledMulti(PdfFunction function) : base(function)
            {
                domain = function.Domain.ToArray();
                count = domain.Length;
            }

            protected override void Verify(double[] input, double[] output)
            {
                if (input.Length != domain.Length)
                {
                    throw new InvalidOperationException();
                }
            }
        }
    }
}
