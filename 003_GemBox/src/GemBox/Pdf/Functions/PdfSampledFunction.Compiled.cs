/*
 * Evaluates a sampled function by turning each input into a fractional position in a grid of
 * stored samples and interpolating the neighbouring samples, one output channel at a time. Four
 * abstract bases cover one, two, three or any number of inputs. Each base's constructor builds
 * per-dimension grid ranges, encode mappings and strides. Its CalculateInternal then clamps and
 * encodes the inputs, finds the cell start and fraction, and calls the abstract Interpolate for
 * every channel before applying decode and range. Sealed subclasses pick linear or cubic
 * interpolation through the static helpers of PdfSampledFunction, or recurse one dimension at a
 * time when there are more than three inputs.
 */
using GemBox.Pdf.Objects;
using System;

namespace GemBox.Pdf.Functions
{
    internal sealed partial class PdfSampledFunction
    {
        /// <summary>
        /// Per-dimension data for the linear helpers. It holds the encode mapping, whose YMin and
        /// YMax bound the step, and the stride in the flat sample array between neighbouring grid
        /// points on this dimension. It also holds the fraction, from 0 to 1, of the way from the
        /// lower grid point to the upper one.
        /// </summary>
        private readonly ref struct LinearDimension
        {
            public readonly PdfNumberInterpolation Encode;
            public readonly int Offset;
            public readonly double Distance;

            public LinearDimension(PdfNumberInterpolation encode, int offset, double distance)
            {
                Encode = encode;
                Offset = offset;
                Distance = distance;
            }
        }

        /// <summary>
        /// Same as LinearDimension plus Index, the grid position of the lower point on this
        /// dimension. The cubic helpers compare Index with the encode bounds to decide whether the
        /// points before and after the cell exist or must be extrapolated.
        /// </summary>
        private readonly ref struct CubicDimension
        {
            public readonly PdfNumberInterpolation Encode;
            public readonly int Offset;
            public readonly double Distance;
            public readonly int Index;

            public CubicDimension(PdfNumberInterpolation encode, int offset, double distance, int index)
            {
                Encode = encode;
                Offset = offset;
                Distance = distance;
                Index = index;
            }
        }

        /// <summary>
        /// One-input base; grid point i, channel k is read from samples[i * offset0 + k].
        /// </summary>
        private abstract class CompiledSampleSingle : CompiledSingle
        {
            protected readonly uint[] samples;
            protected readonly int offset0;
            /// <summary>
            /// Valid grid positions, 0 to Size[0] - 1; encoded inputs are clamped to this range.
            /// </summary>
            protected readonly PdfNumberRange size;
            protected readonly PdfNumberInterpolation[] decode;
            /// <summary>
            /// Maps the clamped domain onto the first Encode pair, or onto 0..Size[0] - 1 when
            /// Encode is absent.
            /// </summary>
            protected readonly PdfNumberInterpolation encode0;

            protected abstract double Interpolate(double distance, int startIndex, int outputIndex);

            protected CompiledSampleSingle(PdfSampledFunction function) : base(function)
            {
                var size = function.Size;

                var encode = function.Encode?[0];
                // With no Decode array, the output ranges themselves serve as the decode ranges.
                var decode = function.Decode?.ToArray() ?? range;

                this.decode = decode.ToInterpolation(function.BitsPerSample);
                this.samples = function.Samples;

                this.size = new(0, size[0] - 1);
                this.encode0 = new(domain, encode ?? this.size);

                // The stride equals the number of output channels, because the values of all
                // channels for one grid point are stored next to each other.
                offset0 = range.Length;
            }

            protected override void CalculateInternal(double[] input, double[] output)
            {
                // f0
                double f0 = size.Coerce(encode0.Interpolate(domain.Coerce(input[0])));
                // The input is clamped to the domain, mapped through encode and clamped to the
                // grid, and Floor then takes the lower grid point. Example: Size 5 with the
                // default encode 0..4 and f0 = 2.5 gives index 2 and distance 0.5; f0 = 4 gives
                // index 3 and distance 1.
                int index0 = Floor(f0, encode0);
                double distance0 = f0 - index0;
                // Flat start of the lower grid point's record; Interpolate adds the channel index
                // to it.
                int inset = index0 * offset0;

                // Output
                for (int i = 0; i < range.Length; i++)
                {
                    // Every channel is interpolated from the raw samples separately, in output
                    // order.
                    output[i] = Interpolate(distance0, inset, i);
                }

                // Decode mapping and range clamping come only after every channel holds its raw
                // interpolated value.
                range.Coerce(decode.Interpolate(output));
            }

            protected override void Verify(double[] input, double[] output)
            {
                // Only the output length is checked here, against the number of decode mappings.
                if (output.Length != decode.Length)
                {
                    throw new ArgumentException();
                }
            }
        }

        /// <summary>
        /// Two-input base; grid point (i, j), channel k sits at k + i * offset0 + j * offset1.
        /// </summary>
        private abstract class CompiledSampleDouble : CompiledDouble
        {
            protected readonly uint[] samples;
            protected readonly int offset0, offset1;
            protected readonly PdfNumberRange size0, size1;
            protected readonly PdfNumberInterpolation[] decode;
            protected readonly PdfNumberInterpolation encode0, encode1;

            protected abstract double Interpolate(double distance0, double distance1, int index0, int index1, int startIndex, int outputIndex);

            protected CompiledSampleDouble(PdfSampledFunction function) : base(function)
            {
                var size = function.Size;

                var encode = function.Encode;
                var decode = function.Decode?.ToArray() ?? range;

                this.decode = decode.ToInterpolation(function.BitsPerSample);
                this.samples = function.Samples;

                size0 = new(0, size[0] - 1);
                size1 = new(0, size[1] - 1);
                // Each dimension takes its own Encode pair, or falls back to its grid range when
                // the Encode array is absent.
                encode0 = new(domain0, encode?[0] ?? size0);
                encode1 = new(domain1, encode?[1] ?? size1);

                offset0 = range.Length;
                // Row stride, one record per grid point along dimension 0. Example: 3 outputs and
                // Size [4, 5] give offset0 = 3 and offset1 = 12, so point (2, 1) starts at 6 + 12
                // = 18.
                offset1 = offset0 * ((int)size0.Last + 1);
            }

            protected override void CalculateInternal(double[] input, double[] output)
            {
                // f0
                double f0 = size0.Coerce(encode0.Interpolate(domain0.Coerce(input[0])));
                int index0 = Floor(f0, encode0);
                double distance0 = f0 - index0;
                // Grid positions are passed on separately from the flat start so that the cubic
                // subclasses can run their edge checks; the linear subclasses do not use them.
                int inset0 = index0;

                // f1
                double f1 = size1.Coerce(encode1.Interpolate(domain1.Coerce(input[1])));
                int index1 = Floor(f1, encode1);
                double distance1 = f1 - index1;
                int inset1 = index1;
                // Flat start of the cell's lower corner.
                int inset = index0 * offset0 + index1 * offset1;

                // Output
                for (int i = 0; i < range.Length; i++)
                {
                    output[i] = Interpolate(distance0, distance1, inset0, inset1, inset, i);
                }

                range.Coerce(decode.Interpolate(output));
            }

            protected override void Verify(double[] input, double[] output)
            {
                if (output.Length != decode.Length)
                {
                    throw new ArgumentException();
                }
            }
        }

        /// <summary>
        /// Three-input base, with the same layout and offset2 as the plane stride.
        /// </summary>
        private abstract class CompiledSampleTriple : CompiledTriple
        {
            protected readonly uint[] samples;
            protected readonly int offset0, offset1, offset2;
            protected readonly PdfNumberRange size0, size1, size2;
            protected readonly PdfNumberInterpolation[] decode;
            protected readonly PdfNumberInterpolation encode0, encode1, encode2;

            protected abstract double Interpolate(double distance0, double distance1, double distance2, int index0, int index1, int index2, int startIndex, int outputIndex);

            protected CompiledSampleTriple(PdfSampledFunction function) : base(function)
            {
                var size = function.Size;

                var encode = function.Encode;
                var decode = function.Decode?.ToArray() ?? range;

                this.decode = decode.ToInterpolation(function.BitsPerSample);
                this.samples = function.Samples;

                size0 = new(0, size[0] - 1);
                size1 = new(0, size[1] - 1);
                size2 = new(0, size[2] - 1);
                encode0 = new(domain0, encode?[0] ?? size0);
                encode1 = new(domain1, encode?[1] ?? size1);
                encode2 = new(domain2, encode?[2] ?? size2);

                offset0 = range.Length;
                offset1 = offset0 * ((int)size0.Last + 1);
                // Example: 2 outputs and Size [3, 4, 5] give strides 2, 6 and 24.
                offset2 = offset1 * ((int)size1.Last + 1);
            }

            protected override void CalculateInternal(double[] input, double[] output)
            {
                // f0
                double f0 = size0.Coerce(encode0.Interpolate(domain0.Coerce(input[0])));
                int index0 = Floor(f0, encode0);
                double distance0 = f0 - index0;
                int inset0 = index0;

                // f1
                double f1 = size1.Coerce(encode1.Interpolate(domain1.Coerce(input[1])));
                int index1 = Floor(f1, encode1);
                double distance1 = f1 - index1;
                int inset1 = index1;

                // f2
                double f2 = size2.Coerce(encode2.Interpolate(domain2.Coerce(input[2])));
                int index2 = Floor(f2, encode2);
                double distance2 = f2 - index2;
                int inset2 = index2;
                // Lower corner of the 2x2x2 cell in the flat array.
                int inset = index0 * offset0 + index1 * offset1 + index2 * offset2;

                // Output
                for (int i = 0; i < range.Length; i++)
                {
                    output[i] = Interpolate(distance0, distance1, distance2, inset0, inset1, inset2, inset, i);
                }

                range.Coerce(decode.Interpolate(output));
            }

            protected override void Verify(double[] input, double[] output)
            {
                if (output.Length != decode.Length)
                {
                    throw new ArgumentException();
                }
            }
        }

        /// <summary>
        /// Base for any number of inputs; sizes and encodes are kept in arrays of length count, and
        /// the strides are rebuilt on every call.
        /// </summary>
        private abstract class CompiledSampleMulti : CompiledMulti
        {
            protected readonly uint[] samples;
            protected readonly PdfNumberRange[] size;
            protected readonly PdfNumberInterpolation[] decode;
            protected readonly PdfNumberInterpolation[] encode;

            protected abstract double Interpolate(double[] x, int[] indices, int[] offsets, int startIndex, int inputIndex, int outputIndex);

            protected CompiledSampleMulti(PdfSampledFunction function) : base(function)
            {
                var size = function.Size;

                var encode = function.Encode;
                var decode = function.Decode?.ToArray() ?? range;

                this.decode = decode.ToInterpolation(function.BitsPerSample);
                this.samples = function.Samples;

                this.size = new PdfNumberRange[count];
                this.encode = new PdfNumberInterpolation[count];

                for (int i = 0; i < count; i++)
                {
                    this.size[i] = new(0, size[i] - 1);
                    // Each dimension's encode falls back to that dimension's grid range.
                    this.encode[i] = new(domain[i], encode?[i] ?? this.size[i]);
                }
            }

            protected override void CalculateInternal(double[] input, double[] output)
            {
                // f
                int outputIndex = range.Length;
                // In this method outputIndex is the running stride: it starts at the channel count
                // and is multiplied by each dimension's size. startIndex collects index * stride
                // for each dimension.
                int startIndex = 0;

                // New arrays on every call hold each dimension's lower index, stride and fraction
                // for the recursive Interpolate.
                int[] indices = new int[count];
                int[] offsets = new int[count];
                double[] distances = new double[count];

                for (int i = 0; i < count; i++)
                {
                    double f = size[i].Coerce(encode[i].Interpolate(domain[i].Coerce(input[i])));
                    int index = Floor(f, encode[i]);
                    distances[i] = f - index;
                    indices[i] = index;
                    startIndex += index * outputIndex;
                    offsets[i] = outputIndex;

                    // Example: 2 outputs and Size [3, 4, 5, 2] give strides 2, 6, 24 and 120.
                    outputIndex *= (int)size[i].Last + 1;
                }

                // Output
                for (int i = 0; i < range.Length; i++)
                {
                    // Passing count as inputIndex starts the recursion at the last dimension; each
                    // level resolves one dimension, and inputIndex 0 reads a single sample.
                    output[i] = Interpolate(distances, indices, offsets, startIndex, count, i);
                }

                range.Coerce(decode.Interpolate(output));
            }

            protected override void Verify(double[] input, double[] output)
            {
                // The input length is checked here too, because the loop above reads input[i] for
                // each of the count dimensions.
                if (input.Length != encode.Length)
                {
                    throw new ArgumentException();
                }

                if (output.Length != decode.Length)
                {
                    throw new ArgumentException();
                }
            }
        }

        private sealed class CompiledLinear : CompiledSampleSingle
        {
            public CompiledLinear(PdfSampledFunction function) : base(function)
            {
            }

            protected override double Interpolate(double distance0, int startIndex, int outputIndex)
            {
                // Linear step along the single dimension, starting from the lower grid point's
                // record.
                return LinearInterpolate(samples, new(encode0, offset0, distance0), startIndex, outputIndex);
            }
        }

        private sealed class CompiledBiLinear : CompiledSampleDouble
        {
            public CompiledBiLinear(PdfSampledFunction function) : base(function)
            {
            }

            protected override double Interpolate(double distance0, double distance1, int index0, int index1, int startIndex, int outputIndex)
            {
                // Dimension 1 is the outer step and dimension 0 the inner one.
                return BiLinearInterpolate(samples, new(encode0, offset0, distance0), new(encode1, offset1, distance1), startIndex, outputIndex);
            }
        }

        private sealed class CompiledTriLinear : CompiledSampleTriple
        {
            public CompiledTriLinear(PdfSampledFunction function) : base(function)
            {
            }

            protected override double Interpolate(double distance0, double distance1, double distance2, int index0, int index1, int index2, int startIndex, int outputIndex)
            {
                return TriLinearInterpolate(samples, new(encode0, offset0, distance0), new(encode1, offset1, distance1), new(encode2, offset2, distance2), startIndex, outputIndex);
            }
        }

        private sealed class CompiledMultiLinear : CompiledSampleMulti
        {
            public CompiledMultiLinear(PdfSampledFunction function) : base(function)
            {
            }

            /// <summary>
            /// Recursive linear interpolation: level inputIndex handles dimension inputIndex - 1,
            /// so each channel reads at most 2^count samples.
            /// </summary>
            protected override double Interpolate(double[] distances, int[] indices, int[] offsets, int startIndex, int inputIndex, int outputIndex)
            {
                // Base case: all dimensions are resolved, so the sample for this channel is read
                // directly.
                if (inputIndex == 0)
                {
                    return samples[startIndex + outputIndex];
                }

                inputIndex--;

                // Start of the upper neighbour along this dimension.
                int offset = offsets[inputIndex] + startIndex;
                double distance = distances[inputIndex];
                var encodeI = encode[inputIndex];

                // Same rules as GetValueIndexAndCheckConditions. Only the lower point is used when
                // the distance is zero, the neighbour lies past the end of the sample array, or
                // the encode range is a single point; only the upper point is used when the
                // distance is 1.
                bool first = distance == 0 || offset >= samples.Length || encodeI.YMin == encodeI.YMax;
                bool second = distance == 1;

                int index = first ? startIndex : offset;
                // r1 comes from whichever point was chosen; the lower point r0 is only needed for
                // a real blend.
                double r1 = Interpolate(distances, indices, offsets, index, inputIndex, outputIndex);

                if (first || second)
                {
                    return r1;
                }

                double r0 = Interpolate(distances, indices, offsets, startIndex, inputIndex, outputIndex);

                return LinearInterpolateValue(distances[inputIndex], r0, r1);
            }
        }

        private sealed class CompiledCubic : CompiledSampleSingle
        {
            public CompiledCubic(PdfSampledFunction function) : base(function)
            {
            }

            protected override double Interpolate(double distance0, int startIndex, int outputIndex)
            {
                // The grid position is recovered from the flat start: startIndex = index0 *
                // offset0, so dividing by offset0 gives index0 back.
                return CubicInterpolate(samples, new(encode0, offset0, distance0, startIndex / offset0), startIndex, outputIndex);
            }
        }

        private sealed class CompiledBiCubic : CompiledSampleDouble
        {
            public CompiledBiCubic(PdfSampledFunction function) : base(function)
            {
            }

            protected override double Interpolate(double distance0, double distance1, int index0, int index1, int startIndex, int outputIndex)
            {
                // Grid positions go with each dimension so the cubic helpers can tell whether the
                // outer neighbours exist.
                return BiCubicInterpolate(samples,
                    new(encode0, offset0, distance0, index0),
                    new(encode1, offset1, distance1, index1),
                    startIndex, outputIndex);
            }
        }

        private sealed class CompiledTriCubic : CompiledSampleTriple
        {
            public CompiledTriCubic(PdfSampledFunction function) : base(function)
            {
            }

            protected override double Interpolate(double distance0, double distance1, double distance2, int index0, int index1, int index2, int startIndex, int outputIndex)
            {
                return TriCubicInterpolate(samples,
                    new(encode0, offset0, distance0, index0),
                    new(encode1, offset1, distance1, index1),
                    new(encode2, offset2, distance2, index2),
                    startIndex, outputIndex);
            }
        }

        private sealed class CompiledMultiCubic : CompiledSampleMulti
        {
            public CompiledMultiCubic(PdfSampledFunction function) : base(function)
            {
            }

            /// <summary>
            /// Recursive cubic interpolation: level inputIndex handles dimension inputIndex - 1 and
            /// combines up to four sub-results from the level below.
            /// </summary>
            protected override double Interpolate(double[] distances, int[] indices, int[] offsets, int startIndex, int inputIndex, int outputIndex)
            {
                if (inputIndex == 0)
                {
                    return samples[startIndex + outputIndex];
                }

                inputIndex--;

                int offset = offsets[inputIndex];
                var encodeI = encode[inputIndex];

                double InterpolateInternal(int index) => Interpolate(distances, indices, offsets, index, inputIndex, outputIndex);

                double r1 = InterpolateInternal(startIndex);

                // A one-point encode range has no neighbour, so the lower value is returned
                // unchanged.
                if (encodeI.YMin == encodeI.YMax)
                {
                    return r1;
                }

                int index = startIndex + offset;
                double r2 = InterpolateInternal(index);

                // An encode span of one leaves only two points, so a linear blend replaces the
                // cubic.
                if (encodeI.YMax - encodeI.YMin == 1)
                {
                    return LinearInterpolateValue(distances[inputIndex], r1, r2);
                }

                // indices hold the sample index in each dimension, so this bound check matches
                // CubicInterpolate.
                double r0 = indices[inputIndex] > encodeI.YMin
                    ? InterpolateInternal(startIndex - offset)
                    : 2 * r1 - r2;

                // Past the upper edge, the fourth point is extrapolated linearly as 2 * r2 - r1,
                // mirroring the lower edge.
                double r3 = indices[inputIndex] < encodeI.YMax - 1
                    ? InterpolateInternal(index + offset)
                    : 2 * r2 - r1;

                // The cubic passes through r1 at distance 0 and r2 at distance 1.
                return CubicInterpolateValue(distances[inputIndex], r0, r1, r2, r3);
            }
        }
    }
}
