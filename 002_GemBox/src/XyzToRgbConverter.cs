/*
 * Converts three-component XYZ image data into RGB samples. The constructor accepts only an XYZ
 * color space and builds three per-component input lookups, a 3x3 matrix whose rows are scaled by
 * the per-component bit values, and one output lookup table. Each ConvertPixels overload does the
 * same two steps. First, FillBuffer clamps every source sample and maps it through that
 * component's input lookup into the float buffers. Second, each pixel is multiplied by the matrix,
 * rounded, clamped, and mapped through the output table into the destination arrays. Both
 * overloads share the buffers field and reuse it across calls, so one instance holds scratch state
 * between conversions.
 */
using System;
using System.Text;

/// <summary>
/// JPEG 2000 XYZ to RGB color transformation helper.
/// </summary>
internal sealed class XyzToRgbConverter
{
    /// <summary>
    /// .NET string containing line feed character.
    /// For string output.
    /// </summary>
    private static readonly string LineSeparator;

    /// <summary>
    /// XYZ to RGB conversion matrix component index for X component.
    /// </summary>
    private static readonly int XIndex;

    /// <summary>
    /// XYZ to RGB conversion matrix component index for Y component.
    /// </summary>
    private static readonly int YIndex;

    /// <summary>
    /// XYZ to RGB conversion matrix component index for Z component.
    /// </summary>
    private static readonly int ZIndex;

    /// <summary>
    /// XYZ to RGB 3x3 conversion matrix scaled by the component bits.
    /// </summary>
    private readonly double[] conversionMatrix;

    /// <summary>
    /// Output transfer function lookup.
    /// </summary>
    private cdx outputTransfer;

    /// <summary>
    /// Number of bits for three components before color conversion.
    /// </summary>
    private int[] bitsBefore;

    /// <summary>
    /// Number of bits for three components after color conversion.
    /// </summary>
    private int[] bitsAfter;

    /// <summary>
    /// Component buffers used by the <see cref="ConvertPixels(IntArray[], IntArray[])"/> methods.
    /// </summary>
    private float[][] buffers;

    /// <summary>
    /// Transfer functions of the three input components.
    /// </summary>
    private SampleBuffer[] transferFunctions = new SampleBuffer[3];

    /// <summary>
    /// Index 0, 1 and 2 select both the matrix columns and the source and destination component
    /// arrays, so X pairs with R, Y with G, and Z with B throughout ConvertPixels.
    /// </summary>
    static XyzToRgbConverter()
    {
        LineSeparator = Environment.NewLine;
        XIndex = 0;
        YIndex = 1;
        ZIndex = 2;
    }

    /// <summary>
    /// Creates a new instance.
    /// </summary>
    /// <param name="colorSpace">One of known JPEG2000 color spaces.</param>
    /// <param name="bitsPerComponentBefore">Number of component bits before transformation.</param>
    /// <param name="bitsPerComponentAfter">Number of component bits after transformation.</param>
    public XyzToRgbConverter(SignerSetBase colorSpace, int[] bitsPerComponentBefore, int[] bitsPerComponentAfter)
    {
        // Any color space whose kind is not XYZ is rejected before any field is assigned, so no
        // partly built converter escapes.
        if (colorSpace.GetKind() != avi.XYZ)
        {
            throw new ArgumentException(ResourceStrings.ResolveString(1898395916));
        }

        // Both arrays are stored by reference and read later by FillBuffer, ComputeMatrix and
        // ToString. The code only ever reads indices 0 to 2, so each array needs at least three
        // entries.
        this.bitsBefore = bitsPerComponentBefore;
        this.bitsAfter = bitsPerComponentAfter;

        for (int i = 0; i < 3; i++)
        {
            // FillBuffer indexes this lookup with samples clamped to the range 0 to bitsBefore[i].
            // The length bitsBefore[i] + 1 passed here covers exactly that range, for example 256
            // entries when the value is 255.
            this.transferFunctions[i] = SampleBuffer.Create(colorSpace.Certificates[i], bitsPerComponentBefore[i] + 1);
        }

        // The matrix is computed once here and then read for every pixel of every ConvertPixels
        // call.
        this.conversionMatrix = ComputeMatrix(colorSpace, bitsPerComponentBefore);

        // The uhv array of this object is the output table that ConvertPixels indexes with rounded
        // matrix results. Its constants are the same ones ToString prints.
        this.outputTransfer = cdx.acwk(bitsPerComponentBefore[0], bitsPerComponentBefore[0], 0.0031308, 12.92, 1.055, 0.4166666666666667, 0.055);
    }

    /// <inheritdoc/>
    public override string ToString()
    {
        int i;
        int j;

        // ToString builds the inner text first and indents it as one block inside the summary, so
        // nested lines gain one indent level.
        var summary = new StringBuilder(ResourceStrings.ResolveString(1898395981));
        var nested = new StringBuilder(ResourceStrings.ResolveString(1898386660));

        nested.Append(LineSeparator).Append(ResourceStrings.ResolveString(1898396009) + Convert.ToString(0.4166666666666667));
        nested.Append(LineSeparator).Append(ResourceStrings.ResolveString(1898396055) + Convert.ToString(1.055));
        nested.Append(LineSeparator).Append(ResourceStrings.ResolveString(1898396090) + Convert.ToString(0.055));
        nested.Append(LineSeparator).Append(ResourceStrings.ResolveString(1898396126) + Convert.ToString(this.bitsBefore[0]) + ResourceStrings.ResolveString(1898437567) + Convert.ToString(this.bitsBefore[1]) + ResourceStrings.ResolveString(1898437567) + Convert.ToString(this.bitsBefore[2]));
        nested.Append(LineSeparator).Append(ResourceStrings.ResolveString(1898396106) + Convert.ToString(this.bitsAfter[0]) + ResourceStrings.ResolveString(1898437567) + Convert.ToString(this.bitsAfter[1]) + ResourceStrings.ResolveString(1898437567) + Convert.ToString(this.bitsAfter[2]));
        nested.Append(LineSeparator).Append(LineSeparator).Append(ResourceStrings.ResolveString(1898396144)).Append(LineSeparator).Append(PngReaderJp2.IndentLines(ResourceStrings.ResolveString(1898386660), ResourceStrings.ResolveString(1898396133) + this.transferFunctions[0])).Append(LineSeparator).Append(PngReaderJp2.IndentLines(ResourceStrings.ResolveString(1898386660), ResourceStrings.ResolveString(1898397200) + this.transferFunctions[1])).Append(LineSeparator).Append(PngReaderJp2.IndentLines(ResourceStrings.ResolveString(1898386660), ResourceStrings.ResolveString(1898397187) + this.transferFunctions[2]));
        nested.Append(LineSeparator).Append(LineSeparator).Append(ResourceStrings.ResolveString(1898397230));

        // Prints the matrix in row-major order, one row per line, with three entries per row taken
        // from index 3 * i + j.
        for (i = 0; i < 3; i++)
        {
            nested.Append(LineSeparator).Append(ResourceStrings.ResolveString(1898386660));

            for (j = 0; j < 3; j++)
            {
                nested.Append(this.conversionMatrix[3 * i + j] + ResourceStrings.ResolveString(1898397277));
            }
        }

        nested.Append(']');

        nested.Append(LineSeparator).Append(LineSeparator).Append(this.outputTransfer);

        summary.Append(PngReaderJp2.IndentLines(ResourceStrings.ResolveString(1898386660), nested)).Append(']');

        return summary.Append(']').ToString();
    }

    /// <summary>
    /// Computes CIE XYZ conversion matrix.
    /// </summary>
    /// <param name="colorSpace">One of known JPEG2000 color spaces.</param>
    /// <param name="bits">Number of component bits used to scale the matrix rows.</param>
    /// <returns>XYZ to RGB 3x3 conversion matrix.</returns>
    private double[] ComputeMatrix(SignerSetBase colorSpace, int[] bits)
    {
        // Each Hashes entry supplies one matrix column. Hashes[c].Value1, Value2 and Value3 are
        // read as the column's three inputs after conversion from fixed point by FromFixed.
        double xr = FixedPointRecord.FromFixed(colorSpace.Hashes[XIndex].Value1);
        double xg = FixedPointRecord.FromFixed(colorSpace.Hashes[YIndex].Value1);
        double xb = FixedPointRecord.FromFixed(colorSpace.Hashes[ZIndex].Value1);

        double yr = FixedPointRecord.FromFixed(colorSpace.Hashes[XIndex].Value2);
        double yg = FixedPointRecord.FromFixed(colorSpace.Hashes[YIndex].Value2);
        double yb = FixedPointRecord.FromFixed(colorSpace.Hashes[ZIndex].Value2);

        double zr = FixedPointRecord.FromFixed(colorSpace.Hashes[XIndex].Value3);
        double zg = FixedPointRecord.FromFixed(colorSpace.Hashes[YIndex].Value3);
        double zb = FixedPointRecord.FromFixed(colorSpace.Hashes[ZIndex].Value3);

        // The result is row-major, with rows R, G and B. Element [row, col] equals bits[row]
        // multiplied by the fixed coefficient row for that output, dotted with column col's three
        // inputs. ConvertPixels therefore reads entries 0 to 2 for R, 3 to 5 for G, and 6 to 8 for
        // B.
        return new[]
        {
            /* R */ bits[0] * (3.1337 * xr + (-1.6173) * yr + (-0.4907) * zr), bits[0] * (3.1337 * xg + (-1.6173) * yg + (-0.4907) * zg), bits[0] * (3.1337 * xb + (-1.6173) * yb + (-0.4907) * zb),
            /* G */ bits[1] * ((-0.9785) * xr + 1.9162 * yr + 0.0334 * zr), bits[1] * ((-0.9785) * xg + 1.9162 * yg + 0.0334 * zg), bits[1] * ((-0.9785) * xb + 1.9162 * yb + 0.0334 * zb),
            /* B */ bits[2] * (0.072 * xr + (-0.229) * yr + 1.4056 * zr), bits[2] * (0.072 * xg + (-0.229) * yg + 1.4056 * zg), bits[2] * (0.072 * xb + (-0.229) * yb + 1.4056 * zb),
        };
    }

    /// <summary>
    /// Converts XYZ integer components to RGB components.
    /// </summary>
    /// <param name="source">The source components.</param>
    /// <param name="destination">The destination components.</param>
    public void ConvertPixels(IntArray[] source, IntArray[] destination)
    {
        int i;
        int index;

        var sourceComponents = new int[3][];
        var destComponents = new int[3][];

        int[] destR;
        int[] destG;
        int[] destB;

        double tempR, tempG, tempB;

        // Width and height come only from the first source component, so the other components are
        // assumed to cover the same region.
        int width = source[0].auui;
        int height = source[0].auuj;

        // All three buffers are always allocated together at the same length, so checking
        // buffers[0] is enough. They grow only when a larger image arrives, and a smaller image
        // reuses the existing larger buffers.
        if (this.buffers is null || this.buffers[0].Length < (width * height))
        {
            var temp = new float[3][];

            for (int j = 0; j < 3; j++)
            {
                temp[j] = new float[width * height];
            }

            this.buffers = temp;
        }

        for (i = 0; i < 3; i++)
        {
            sourceComponents[i] = (int[])source[i].GetValue();
            destComponents[i] = (int[])destination[i].GetValue();

            // A missing or too-short destination array is replaced and handed back through
            // SetValue. The caller's component then holds the new array, and its old contents are
            // not copied.
            if (destComponents[i] == null || destComponents[i].Length < sourceComponents[i].Length)
            {
                destComponents[i] = new int[sourceComponents[i].Length];
                destination[i].SetValue(destComponents[i]);
            }

            // After this loop, each buffers[i] holds width times height transfer-mapped values,
            // packed row by row starting at index 0.
            FillBuffer(source[i], this.buffers[i], this.bitsBefore[i], this.transferFunctions[i]);
        }

        float[] sourceXs = this.buffers[XIndex];
        float[] sourceYs = this.buffers[YIndex];
        float[] sourceZs = this.buffers[ZIndex];
        destR = destComponents[XIndex];
        destG = destComponents[YIndex];
        destB = destComponents[ZIndex];
        // The same output table serves all three channels.
        int[] outputTable = this.outputTransfer.uhv;

        // The index runs continuously across rows because FillBuffer packs the buffers with no
        // stride gaps. Each inner loop advances it by one row width.
        for (index = i = 0; i < source[0].auuj; i++)
        {
            for (int end = index + source[0].auui; index < end; index++)
            {
                double Xs = sourceXs[index];
                double Ys = sourceYs[index];
                double Zs = sourceZs[index];

                // Adding 0.5 and then truncating with the int cast rounds non-negative results to
                // the nearest integer. For example, 37.4 becomes 37 and 37.6 becomes 38.1, which
                // truncates to 38. Results between -1.5 and -0.5 truncate to 0, and anything lower
                // turns negative.
                tempR = conversionMatrix[0] * Xs + conversionMatrix[1] * Ys + conversionMatrix[2] * Zs + 0.5;
                tempG = conversionMatrix[3] * Xs + conversionMatrix[4] * Ys + conversionMatrix[5] * Zs + 0.5;
                tempB = conversionMatrix[6] * Xs + conversionMatrix[7] * Ys + conversionMatrix[8] * Zs + 0.5;

                var tempRInt = (int)tempR;

                // Negative indices clamp to the first table entry, and indices at or beyond the
                // table length clamp to the last entry. Every matrix result therefore yields some
                // table value rather than an out-of-range access.
                if (tempRInt < 0)
                {
                    destR[index] = outputTable[0];
                }
                else if (tempRInt >= outputTable.Length)
                {
                    destR[index] = outputTable[outputTable.Length - 1];
                }
                else
                {
                    destR[index] = outputTable[tempRInt];
                }

                // G and B are clamped exactly as R is, against the same table bounds.
                var tempGInt = (int)tempG;

                if (tempGInt < 0)
                {
                    destG[index] = outputTable[0];
                }
                else if (tempGInt >= outputTable.Length)
                {
                    destG[index] = outputTable[outputTable.Length - 1];
                }
                else
                {
                    destG[index] = outputTable[tempGInt];
                }

                var tempBInt = (int)tempB;

                if (tempBInt < 0)
                {
                    destB[index] = outputTable[0];
                }
                else if (tempBInt >= outputTable.Length)
                {
                    destB[index] = outputTable[outputTable.Length - 1];
                }
                else
                {
                    destB[index] = outputTable[tempBInt];
                }
            }
        }
    }

    /// <summary>
    /// Converts XYZ floating point components to RGB components.
    /// </summary>
    /// <param name="source">The source components.</param>
    /// <param name="destination">The destination components.</param>
    public void ConvertPixels(FloatMatrix[] source, FloatMatrix[] destination)
    {
        int i;
        int index;

        float[][] sourceComponents = new float[3][];
        float[][] destComponents = new float[3][];

        int width = source[0].auui;
        int height = source[0].auuj;

        // The buffer handling matches the integer overload, so buffers filled by one overload are
        // reused by the other.
        if (this.buffers is null || this.buffers[0].Length < (width * height))
        {
            var temp = new float[3][];

            for (int j = 0; j < 3; j++)
            {
                temp[j] = new float[width * height];
            }

            this.buffers = temp;
        }

        for (i = 0; i < 3; i++)
        {
            sourceComponents[i] = (float[])source[i].GetValue();
            destComponents[i] = (float[])destination[i].GetValue();

            // As in the integer overload, a missing or too-short destination array is replaced
            // without copying its old contents.
            if (destComponents[i] == null || destComponents[i].Length < sourceComponents[i].Length)
            {
                destComponents[i] = new float[sourceComponents[i].Length];
                destination[i].SetValue(destComponents[i]);
            }

            // The integer bitsBefore value is widened to float here, so the float overload of
            // FillBuffer clamps against the same bound.
            FillBuffer(source[i], this.buffers[i], this.bitsBefore[i], this.transferFunctions[i]);
        }

        float[] sourceXs = this.buffers[XIndex];
        float[] sourceYs = this.buffers[YIndex];
        float[] sourceZs = this.buffers[ZIndex];
        float[] destXs = destComponents[XIndex];
        float[] destYs = destComponents[YIndex];
        float[] destZs = destComponents[ZIndex];
        // The float overload uses the same integer output table, so every float destination
        // receives a whole-number value.
        int[] outputTable = this.outputTransfer.uhv;

        for (index = i = 0; i < source[0].auuj; i++)
        {
            for (int end = index + source[0].auui; index < end; index++)
            {
                double Xs = sourceXs[index];
                double Ys = sourceYs[index];
                double Zs = sourceZs[index];

                // Rounding and clamping follow the integer overload step for step. Only the
                // destination element type differs.
                double tempR = conversionMatrix[0] * Xs + conversionMatrix[1] * Ys + conversionMatrix[2] * Zs + 0.5;
                double tempG = conversionMatrix[3] * Xs + conversionMatrix[4] * Ys + conversionMatrix[5] * Zs + 0.5;
                double tempB = conversionMatrix[6] * Xs + conversionMatrix[7] * Ys + conversionMatrix[8] * Zs + 0.5;

                var tempRInt = (int)tempR;

                if (tempRInt < 0)
                {
                    destXs[index] = outputTable[0];
                }
                else if (tempRInt >= outputTable.Length)
                {
                    destXs[index] = outputTable[outputTable.Length - 1];
                }
                else
                {
                    destXs[index] = outputTable[tempRInt];
                }

                var tempGInt = (int)tempG;

                if (tempGInt < 0)
                {
                    destYs[index] = outputTable[0];
                }
                else if (tempGInt >= outputTable.Length)
                {
                    destYs[index] = outputTable[outputTable.Length - 1];
                }
                else
                {
                    destYs[index] = outputTable[tempGInt];
                }

                var tempBInt = (int)tempB;

                if (tempBInt < 0)
                {
                    destZs[index] = outputTable[0];
                }
                else if (tempBInt >= outputTable.Length)
                {
                    destZs[index] = outputTable[outputTable.Length - 1];
                }
                else
                {
                    destZs[index] = outputTable[tempBInt];
                }
            }
        }
    }

    /// <summary>
    /// Moves data to buffer transforming by transfer function extracted.
    /// </summary>
    /// <param name="raster">Source data.</param>
    /// <param name="buffer">Output.</param>
    /// <param name="bits">Data bits.</param>
    /// <param name="transferFunction">Transfer function corresponding to bits.</param>
    private static void FillBuffer(IntArray raster, float[] buffer, int bits, SampleBuffer transferFunction)
    {
        int i, j;
        int index;
        int temp = 0;

        int[] comp = (int[])raster.GetValue();
        float[] tf = transferFunction.Values;

        // In the index formula used here, auuh and auug are the starting row and column, auuj and
        // auui are the row and column counts, auuk is the base offset, and auul is the distance
        // between rows in comp.
        for (i = raster.auuh; i < raster.auuh + raster.auuj; i++)
        {
            for (j = raster.auug; j < raster.auug + raster.auui; j++)
            {
                // For example, with a base offset of 10, a row distance of 64, a start of (2, 3)
                // and the current position (4, 5), the index is 10 + 2 * 64 + 2 = 140.
                index = raster.auuk + (i - raster.auuh) * raster.auul + (j - raster.auug);

                int tempValue;

                // The sample is clamped to the range 0 to bits before the lookup, so tf never
                // receives an index outside 0 to bits. With bits of 255, a sample of 300 reads
                // tf[255] and a sample of -3 reads tf[0].
                if (comp[index] > bits)
                {
                    tempValue = bits;
                }
                else if (comp[index] < 0)
                {
                    tempValue = 0;
                }
                else
                {
                    tempValue = comp[index];
                }

                // The output is written densely from index 0, regardless of where the source
                // region sits inside comp.
                buffer[temp++] = tf[tempValue];
            }
        }
    }

    /// <summary>
    /// Moves data to buffer transforming by transfer function extracted.
    /// </summary>
    /// <param name="raster">Source data.</param>
    /// <param name="buffer">Output.</param>
    /// <param name="bits">Data bits.</param>
    /// <param name="transferFunction">Transfer function corresponding to bits.</param>
    private static void FillBuffer(FloatMatrix raster, float[] buffer, float bits, SampleBuffer transferFunction)
    {
        int i, j;
        int index;
        int temp = 0;

        float[] comp = (float[])raster.GetValue();
        float[] tf = transferFunction.Values;

        for (i = raster.auuh; i < raster.auuh + raster.auuj; i++)
        {
            for (j = raster.auug; j < raster.auug + raster.auui; j++)
            {
                index = raster.auuk + (i - raster.auuh) * raster.auul + (j - raster.auug);

                float tempValue;

                // The float sample is clamped to the range 0 to bits just like the integer path.
                // The (int) cast then truncates it, so 12.9 reads tf[12].
                if (comp[index] > bits)
                {
                    tempValue = bits;
                }
                else if (comp[index] < 0)
                {
                    tempValue = 0;
                }
                else
                {
                    tempValue = comp[index];
                }

                buffer[temp++] = tf[(int)tempValue];
            }
        }
    }
}
