/*
 * Wraps the dictionary and stream of a PDF sampled function. Typed properties read and write the
 * Size, BitsPerSample, Order, Encode and Decode entries, and Samples packs or unpacks the stream
 * data at BitsPerSample bits per value. CompileCore checks the entries with Verify and builds an
 * evaluator from the nested compiled classes, chosen by Order and the number of inputs. Those
 * evaluators call the static helpers at the end, which interpolate linearly or cubically over the
 * flat sample array, working from the outer dimension inward.
 */
using GemBox.Binary;
using GemBox.Pdf.Objects;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

namespace GemBox.Pdf.Functions
{
    internal sealed partial class PdfSampledFunction : PdfFunction
    {
        /// <summary>
        /// Short alias for the MethodImpl attributes on the small helpers below.
        /// </summary>
        private const MethodImplOptions AggressiveInlining = MethodImplOptions.AggressiveInlining;

        /// <summary>
        /// Entry descriptors for the function dictionary; Size and BitsPerSample are marked
        /// required and the others optional.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfDictionaryEntryInfo SizeEntryInfo =
            new("Size", PdfValueTypes.Array, 102, PdfVersion.PDF_1_0, PdfValueOptions.Required);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfDictionaryEntryInfo BitsPerSampleEntryInfo =
            new("BitsPerSample", PdfValueTypes.Number, 102, PdfVersion.PDF_1_0, PdfValueOptions.Required);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfDictionaryEntryInfo OrderEntryInfo =
            new("Order", PdfValueTypes.Number, 102, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfDictionaryEntryInfo EncodeEntryInfo =
            new("Encode", PdfValueTypes.Array, 102, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfDictionaryEntryInfo DecodeEntryInfo =
            new("Decode", PdfValueTypes.Array, 102, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

        static PdfSampledFunction()
        {
            // Registers a factory that wraps a given dictionary in a PdfSampledFunction through
            // the private constructor.
            PdfBasicCollection.RegisterAttachedObjectFactory(
                PdfObjectFactory.FromDictionary((dictionary) => new PdfSampledFunction(dictionary)));
        }

        private PdfSampledFunction(PdfDictionary dictionary) : base(dictionary)
        {
        }

        /// <summary>
        /// Creates a new indirect stream to hold the samples and marks the function as sampled.
        /// Domain, Range and Size start empty, and BitsPerSample stays unset until it is assigned.
        /// </summary>
        public PdfSampledFunction() : this(PdfStream.CreateIndirect().Dictionary)
        {
            SetFunctionType(PdfFunctionType.Sampled);

            Domain = new();
            Range = new();
            Size = new PdfIntegerCollection();
        }

        /// <summary>
        /// Number of values that Samples must hold: the product of all Size entries times
        /// Range.Count, or 0 when Size is empty. Example: Size [4, 5] with Range.Count 3 gives 60.
        /// </summary>
        internal int SampleSize
        {
            get
            {
                if (Size.Count == 0)
                {
                    return 0;
                }

                int result = 1;

                foreach (int size in Size)
                {
                    result *= size;
                }

                return result * Range.Count;
            }
        }

        public override PdfFunctionType FunctionType => PdfFunctionType.Sampled;

        public IList<int> Size
        {
            get => dictionary.GetValue<PdfArray>(SizeEntryInfo).GetOrCreateAttachedObject<PdfIntegerCollection>();

            // Null is rejected; any other list goes through PdfIntegerCollection.GetOrCreate and
            // is stored as a non-referenceable array.
            set => dictionary[SizeEntryInfo] = value == null ? throw new ArgumentNullException(nameof(value)) : PdfIntegerCollection.GetOrCreate(value).items.AsSettable(referenceable: false);
        }

        public int BitsPerSample
        {
            get => ((PdfInteger)dictionary[BitsPerSampleEntryInfo]).Value;

            set
            {
                // Only these bit depths are allowed, and any other value throws before the
                // dictionary is changed.
                if (value is not (1 or 2 or 4 or 8 or 12 or 16 or 24 or 32))
                {
                    throw new ArgumentOutOfRangeException(nameof(value));
                }

                dictionary[BitsPerSampleEntryInfo] = PdfInteger.Create(value);
            }
        }

        public int Order
        {
            // A missing Order entry reads as 1.
            get => dictionary.GetValue<PdfInteger>(OrderEntryInfo)?.Value ?? 1;

            set
            {
                // Order 1 is stored as null, which the getter reads back as 1; 3 is written
                // explicitly, and any other value throws.
                dictionary[OrderEntryInfo] = value switch
                {
                    1 => null,
                    3 => PdfInteger.Create(value),
                    _ => throw new ArgumentOutOfRangeException(nameof(value)),
                };
            }
        }

        public PdfNumberRangeCollection? Encode
        {
            // Returns null when absent; the evaluators then map each input onto 0..Size[i] - 1.
            get => dictionary.GetValue<PdfArray>(EncodeEntryInfo)?.GetOrCreateAttachedObject<PdfNumberRangeCollection>();

            set => dictionary[EncodeEntryInfo] = value?.items.AsSettable(referenceable: false);
        }

        public PdfNumberRangeCollection? Decode
        {
            // Returns null when absent; the evaluators then use the Range pairs as the decode
            // ranges.
            get => dictionary.GetValue<PdfArray>(DecodeEntryInfo)?.GetOrCreateAttachedObject<PdfNumberRangeCollection>();

            set => dictionary[DecodeEntryInfo] = value?.items.AsSettable(referenceable: false);
        }

        [CLSCompliant(false)]
        public uint[] Samples
        {
            get
            {
                // Each read calls Decode on the parent stream and unpacks the result into a new
                // array. The evaluator constructors read this property once and keep the array.
                var decoded = Dictionary.ParentStream.Decode();

                return PdfFunctionExtensions.Unpack(decoded.Array, decoded.Offset, decoded.Count, BitsPerSample).ToArray();
            }

            set
            {
                // The length must equal SampleSize, so Size, Range and BitsPerSample must already
                // hold their final values; Pack also uses BitsPerSample.
                if (value.Length != SampleSize)
                {
                    throw new InvalidOperationException(Messages.InvalidSampleCount(SampleSize, value.Length));
                }

                var packed = PdfFunctionExtensions.Pack(value, BitsPerSample).ToArray();

                // The packed bytes are written as decoded data, and disposing the stream ends the
                // write.
                using (var stream = Dictionary.ParentStream.OpenWriteInternal(PdfStreamDataState.Decoded, PdfStreamDataOptions.CacheDecoded))
                {
                    stream.Write(packed, 0, packed.Length);
                }
            }
        }

        /// <summary>
        /// Checks the entries that the compiled evaluators depend on and throws
        /// InvalidOperationException at the first entry that breaks a rule.
        /// </summary>
        internal override void Verify()
        {
            if (Range == null)
            {
                throw new InvalidOperationException("Range cannot be null.");
            }

            int domainCount = Domain.Count;
            int rangeCount = Range.Count;

            // One Size entry is needed per input; with zero inputs this check passes, and
            // CompileCore then picks the multi-dimension variant.
            if (Size.Count != domainCount)
            {
                throw new InvalidOperationException(Messages.InvalidSizeCount(domainCount, Size.Count));
            }

            foreach (int size in Size)
            {
                // Every size must be at least 1, because grid ranges run from 0 to size - 1.
                if (size <= 0)
                {
                    throw new InvalidOperationException("Size cannot be less than zero.");
                }
            }

            switch (BitsPerSample)
            {
                case 1 or 2 or 4 or 8:
                case 12 or 16:
                case 24 or 32:
                    break;
                default:
                    throw new InvalidOperationException("Invalid value for BitsPerSample.");
            }

            // Order reads as 1 when missing, so only an explicitly stored other value fails here.
            if (Order != 1 && Order != 3)
            {
                throw new InvalidOperationException("Invalid value for Order.");
            }

            // When present, Encode needs one pair per input and Decode one pair per output, and
            // each pair must have First no greater than Last.
            if (Encode != null)
            {
                if (Encode.Count != domainCount)
                {
                    throw new InvalidOperationException(Messages.InvalidEncodeCount(domainCount, Encode.Count));
                }

                foreach (var encode in Encode)
                {
                    if (encode.First > encode.Last)
                    {
                        throw new InvalidOperationException("Invalid value for Encode.");
                    }
                }
            }

            if (Decode != null)
            {
                if (Decode.Count != rangeCount)
                {
                    throw new InvalidOperationException(Messages.InvalidDecodeCount(rangeCount, Decode.Count));
                }

                foreach (var decode in Decode)
                {
                    if (decode.First > decode.Last)
                    {
                        throw new InvalidOperationException("Invalid value for Decode.");
                    }
                }
            }
        }

        private protected override Action<double[], double[]> CompileCore()
        {
            // Verify runs first so the evaluator constructors can index Size, Encode and Decode
            // without further checks.
            Verify();

            // Order picks linear or cubic. One, two and three inputs get unrolled evaluators, and
            // any other count, including zero, uses the recursive one. The returned delegate is
            // Calculate on a single instance built from the current entries and samples.
            return Order switch
            {
                1 => (Size.Count switch
                {
                    1 => new CompiledLinear(this).Calculate,
                    2 => new CompiledBiLinear(this).Calculate,
                    3 => new CompiledTriLinear(this).Calculate,
                    _ => new CompiledMultiLinear(this).Calculate
                }),

                3 => (Size.Count switch
                {
                    1 => new CompiledCubic(this).Calculate,
                    2 => new CompiledBiCubic(this).Calculate,
                    3 => new CompiledTriCubic(this).Calculate,
                    _ => new CompiledMultiCubic(this).Calculate
                }),

                _ => throw new InvalidOperationException("Invalid value for Order.")
            };
        }

        /// <summary>
        /// Decides which grid points a linear step along one dimension needs; the neighbour starts
        /// at startIndex + Offset. Only the lower point is used when the distance is 0, the
        /// neighbour starts at or past the end of samples, or the encode range is a single point.
        /// Only the upper point is used when the distance is 1. Returns the start from which the
        /// first value is read.
        /// </summary>
        [MethodImpl(AggressiveInlining)]
        private static int GetValueIndexAndCheckConditions(uint[] samples, in LinearDimension dim, int startIndex, out bool first, out bool second)
        {
            int index = startIndex + dim.Offset;

            first = dim.Distance == 0d || index >= samples.Length || dim.Encode.YMin == dim.Encode.YMax;
            second = dim.Distance == 1d;

            return first ? startIndex : index;
        }

        [MethodImpl(AggressiveInlining)]
        private static double LinearInterpolateValue(double distance, double f0, double f1)
        {
            // Example: distance 0.25 between 10 and 30 gives 15.
            return (1.0 - distance) * f0 + distance * f1;
        }

        /// <summary>
        /// Reads the chosen point and returns it when one point is enough; otherwise blends it with
        /// the lower point. Example: samples [10, 30] with one channel, Offset 1, start 0 and
        /// distance 0.25 give 15.
        /// </summary>
        private static double LinearInterpolate(uint[] samples, in LinearDimension dim1, int startIndex, int outputIndex)
        {
            int index = GetValueIndexAndCheckConditions(samples, dim1, startIndex, out bool first, out bool second);

            uint f1 = samples[outputIndex + index];

            if (first || second)
            {
                return f1;
            }

            uint f0 = samples[outputIndex + startIndex];

            return LinearInterpolateValue(dim1.Distance, f0, f1);
        }

        /// <summary>
        /// Steps along dim2 by running LinearInterpolate on one or two lines of dim1, chosen by the
        /// same rules.
        /// </summary>
        private static double BiLinearInterpolate(uint[] samples, in LinearDimension dim1, in LinearDimension dim2, int startIndex, int outputIndex)
        {
            int index = GetValueIndexAndCheckConditions(samples, dim2, startIndex, out bool first, out bool second);

            double f1 = LinearInterpolate(samples, dim1, index, outputIndex);

            if (first || second)
            {
                return f1;
            }

            double f0 = LinearInterpolate(samples, dim1, startIndex, outputIndex);

            return LinearInterpolateValue(dim2.Distance, f0, f1);
        }

        /// <summary>
        /// The same pattern one level up, built from one or two BiLinear results along dim3, so at
        /// most eight samples are read.
        /// </summary>
        private static double TriLinearInterpolate(uint[] samples, in LinearDimension dim1, in LinearDimension dim2, in LinearDimension dim3, int startIndex, int outputIndex)
        {
            int index = GetValueIndexAndCheckConditions(samples, dim3, startIndex, out bool first, out bool second);

            double r1 = BiLinearInterpolate(samples, dim1, dim2, index, outputIndex);

            if (first || second)
            {
                return r1;
            }

            double r0 = BiLinearInterpolate(samples, dim1, dim2, startIndex, outputIndex);

            return LinearInterpolateValue(dim3.Distance, r0, r1);
        }

        /// <summary>
        /// Catmull-Rom cubic in nested form: distance 0 gives f1 and distance 1 gives f2, while f0
        /// and f3 shape the slopes.
        /// </summary>
        [MethodImpl(AggressiveInlining)]
        private static double CubicInterpolateValue(double distance, double f0, double f1, double f2, double f3)
        {
            return f1 + 0.5 * distance * (f2 - f0 + distance * (2 * f0 - 5 * f1 + 4 * f2 - f3 + distance * (3 * (f1 - f2) + f3 - f0)));
        }

        /// <summary>
        /// Cubic step along one dimension for one channel. A one-point encode range returns the
        /// sample at the start, and a span of one falls back to linear. Otherwise the points before
        /// and after the cell are read when Index shows they exist, and are extrapolated as 2 * f1
        /// - f2 and 2 * f2 - f1 when they do not.
        /// </summary>
        private static double CubicInterpolate(uint[] samples, in CubicDimension dim1, int startIndex, int outputIndex)
        {
            double f1 = samples[startIndex + outputIndex];

            if (dim1.Encode.YMin == dim1.Encode.YMax)
            {
                return f1;
            }

            int index = startIndex + dim1.Offset;

            double f2 = samples[index + outputIndex];

            if (dim1.Encode.YMax - dim1.Encode.YMin == 1)
            {
                return LinearInterpolateValue(dim1.Distance, f1, f2);
            }

            // Example: with Index equal to YMin, f1 = 10 and f2 = 30, f0 becomes -10.
            double f0 = dim1.Index > dim1.Encode.YMin
                ? samples[startIndex - dim1.Offset + outputIndex]
                : 2 * f1 - f2;

            double f3 = dim1.Index < dim1.Encode.YMax - 1
                ? samples[index + dim1.Offset + outputIndex]
                : 2 * f2 - f1;

            return CubicInterpolateValue(dim1.Distance, f0, f1, f2, f3);
        }

        /// <summary>
        /// The same cubic step along dim2, where each of the up to four points is itself a cubic
        /// along dim1, started at the matching row.
        /// </summary>
        private static double BiCubicInterpolate(uint[] samples, in CubicDimension dim1, in CubicDimension dim2, int startIndex, int outputIndex)
        {
            double f1 = CubicInterpolate(samples, dim1, startIndex, outputIndex);

            if (dim2.Encode.YMin == dim2.Encode.YMax)
            {
                return f1;
            }

            int index = startIndex + dim2.Offset;

            double f2 = CubicInterpolate(samples, dim1, index, outputIndex);

            if (dim2.Encode.YMax - dim2.Encode.YMin == 1)
            {
                return LinearInterpolateValue(dim2.Distance, f1, f2);
            }

            double f0 = dim2.Index > dim2.Encode.YMin
                ? CubicInterpolate(samples, dim1, startIndex - dim2.Offset, outputIndex)
                : 2 * f1 - f2;

            double f3 = dim2.Index < dim2.Encode.YMax - 1
                ? CubicInterpolate(samples, dim1, index + dim2.Offset, outputIndex)
                : 2 * f2 - f1;

            return CubicInterpolateValue(dim2.Distance, f0, f1, f2, f3);
        }

        /// <summary>
        /// Third level of the same nesting, so up to 64 samples are read per channel.
        /// </summary>
        private static double TriCubicInterpolate(uint[] samples, in CubicDimension dim1, in CubicDimension dim2, in CubicDimension dim3, int startIndex, int outputIndex)
        {
            double r1 = BiCubicInterpolate(samples, dim1, dim2, startIndex, outputIndex);

            if (dim3.Encode.YMin == dim3.Encode.YMax)
            {
                return r1;
            }

            int index = startIndex + dim3.Offset;

            double r2 = BiCubicInterpolate(samples, dim1, dim2, index, outputIndex);

            if (dim3.Encode.YMax - dim3.Encode.YMin == 1)
            {
                return LinearInterpolateValue(dim3.Distance, r1, r2);
            }

            double r0 = dim3.Index > dim3.Encode.YMin
                ? BiCubicInterpolate(samples, dim1, dim2, startIndex - dim3.Offset, outputIndex)
                : 2 * r1 - r2;

            double r3 = dim3.Index < dim3.Encode.YMax - 1
                ? BiCubicInterpolate(samples, dim1, dim2, index + dim3.Offset, outputIndex)
                : 2 * r2 - r1;

            return CubicInterpolateValue(dim3.Distance, r0, r1, r2, r3);
        }

        /// <summary>
        /// Lower grid point for an encoded position. Values arrive already clamped to be
        /// non-negative, so the cast acts as a floor, and the result is capped at YMax - 1 but
        /// never below 0. At the upper edge the last cell is therefore used with distance 1.
        /// Example: YMax 4 and value 4 give 3; YMax 0 gives 0.
        /// </summary>
        private static int Floor(double value, PdfNumberInterpolation encode)
        {
            return (int)Math.Min(Math.Max(0, encode.YMax - 1), value);
        }
    }
}
