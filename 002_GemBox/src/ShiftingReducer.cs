/*
 * Passes decimation requests to another ArrayStorage and converts between integer and float sample
 * buffers when that source returns a format other than the caller's block. The buffer field holds
 * the source's last output and also carries the caller's geometry into the source when formats
 * differ. The shift field scales by powers of two: float to int multiplies by 2^shift and rounds
 * half away from zero, int to float divides by 2^shift after reading shift from the source.
 */
using System;

internal sealed class ShiftingReducer : ForwardingFilter, ArrayStorage, IDrawingMetrics
{
    private ArrayStorage source;
    private int shift;

    /// <summary>
    /// Starts as an IntArray; after each call it holds whatever the source returned, and its format
    /// code decides on the next call whether the caller's block goes straight to the source.
    /// </summary>
    private PixelFormat4 buffer = new IntArray();

    public ShiftingReducer(ArrayStorage source, int shift)
        : base(source)
    {
        this.source = source;
        this.shift = shift;
    }

    public ShiftingReducer(ArrayStorage source)
        : base(source)
    {
        this.source = source;
        shift = 0;
    }

    public int GetShift(int level) => shift;

    public PixelFormat4 Decimate(PixelFormat4 block, int level) => ConvertBlock(block, level, false);

    public void Reset()
    {
    }

    public bool CanHandle(int level) => false;

    public PixelFormat4 DecimateRounded(PixelFormat4 block, int level) => ConvertBlock(block, level, true);

    private PixelFormat4 ConvertBlock(PixelFormat4 block, int level, bool rounded)
    {
        int formatCode = block.GetFormatCode();

        PixelFormat4 input;
        // On a format mismatch only width, height, pitch and channels are copied into buffer; its
        // existing storage is reused, so the source sees the caller's dimensions on the previous
        // output's array.
        if (formatCode == buffer.GetFormatCode())
        {
            input = block;
        }
        else
        {
            input = buffer;
            input.width = block.width;
            input.height = block.height;
            input.pitch = block.pitch;
            input.channels = block.channels;
        }

        buffer = rounded ? source.DecimateRounded(input, level) : source.Decimate(input, level);
        // When the source already returned the caller's format, its output is returned directly
        // and the caller's block is not touched.
        if (buffer.GetFormatCode() == formatCode)
        {
            return buffer;
        }

        // Here channels counts lines of pitch samples each, so a packed target needs pitch *
        // channels elements.
        int pitch = buffer.pitch;
        int channels = buffer.channels;

        float scale;

        // Code 3 fills an int[] from the source's float[]; code 4 fills a float[] from the
        // source's int[]; any other code throws ArgumentException.
        switch (formatCode)
        {
            case 3:
            {
                int[] target = (int[])block.GetValue();
                // The array is replaced only when missing or too short; a longer existing array is
                // kept and only its first pitch * channels slots are written.
                if (target == null || target.Length < pitch * channels)
                {
                    int[] created;
                    created = new int[pitch * channels];
                    block.SetValue(created);
                    target = created;
                }

                // The block is marked as packed: offset becomes the line stride, equal to pitch,
                // and precision, used as the start index, becomes 0.
                block.offset = buffer.pitch;
                block.precision = 0;
                block.isPlanar = buffer.isPlanar;
                float[] values = (float[])buffer.GetValue();
                if (shift != 0)
                {
                    // With shift 3 the scale is 8, so 1.3 becomes (int)(10.4 + 0.5) = 10 and -1.3
                    // becomes (int)(-10.4 - 0.5) = -10.
                    scale = 1 << shift;
                    int row = channels - 1;
                    int targetIndex = pitch * channels - 1;
                    // Copying runs backward from the last sample of the last line; with precision
                    // 0, offset 10, pitch 8 and channels 2, sourceIndex starts at 17 and
                    // targetIndex at 15.
                    int sourceIndex = buffer.precision + (channels - 1) * buffer.offset + pitch - 1;
                    while (row >= 0)
                    {
                        int rowStart = targetIndex - pitch;
                        while (targetIndex > rowStart)
                        {
                            if (values[sourceIndex] > 0f)
                            {
                                target[targetIndex] = (int)(values[sourceIndex] * scale + 0.5f);
                            }
                            else
                            {
                                target[targetIndex] = (int)(values[sourceIndex] * scale - 0.5f);
                            }

                            targetIndex--;
                            sourceIndex--;
                        }

                        // After a line sourceIndex has moved back pitch slots; subtracting offset
                        // - pitch more lands on the end of the previous line, so 17 goes to 9 and
                        // then to 7.
                        sourceIndex -= buffer.offset - pitch;
                        row--;
                    }

                    break;
                }

                // Without a shift values are only rounded half away from zero: 2.5 becomes 3 and
                // -2.5 becomes -3.
                int line = channels - 1;
                int outputIndex = pitch * channels - 1;
                int inputIndex = buffer.precision + (channels - 1) * buffer.offset + pitch - 1;
                while (line >= 0)
                {
                    int lineStart = outputIndex - pitch;
                    while (outputIndex > lineStart)
                    {
                        if (values[inputIndex] > 0f)
                        {
                            target[outputIndex] = (int)(values[inputIndex] + 0.5f);
                        }
                        else
                        {
                            target[outputIndex] = (int)(values[inputIndex] - 0.5f);
                        }

                        outputIndex--;
                        inputIndex--;
                    }

                    inputIndex -= buffer.offset - pitch;
                    line--;
                }

                break;
            }
            case 4:
            {
                float[] target = (float[])block.GetValue();
                if (target == null || target.Length < pitch * channels)
                {
                    float[] created;
                    created = new float[pitch * channels];
                    block.SetValue(created);
                    target = created;
                }

                block.offset = buffer.pitch;
                block.precision = 0;
                block.isPlanar = buffer.isPlanar;
                int[] values = (int[])buffer.GetValue();
                // The source's shift for this level overwrites the field and stays there for later
                // calls, including later float-to-int conversions.
                shift = source.GetShift(level);
                if (shift != 0)
                {
                    // With shift 3 each integer is divided by 8, so 20 becomes 2.5.
                    scale = 1f / (1 << shift);
                    int row = channels - 1;
                    int targetIndex = pitch * channels - 1;
                    int sourceIndex = buffer.precision + (channels - 1) * buffer.offset + pitch - 1;
                    while (row >= 0)
                    {
                        int rowStart = targetIndex - pitch;
                        while (targetIndex > rowStart)
                        {
                            target[targetIndex] = values[sourceIndex] * scale;
                            targetIndex--;
                            sourceIndex--;
                        }

                        sourceIndex -= buffer.offset - pitch;
                        row--;
                    }

                    break;
                }

                int line = channels - 1;
                int outputIndex = pitch * channels - 1;
                int inputIndex = buffer.precision + (channels - 1) * buffer.offset + pitch - 1;
                while (line >= 0)
                {
                    int lineStart = outputIndex - pitch;
                    while (outputIndex > lineStart)
                    {
                        // Without a shift the integers are stored unchanged as floats.
                        target[outputIndex] = values[inputIndex];
                        outputIndex--;
                        inputIndex--;
                    }

                    inputIndex -= buffer.offset - pitch;
                    line--;
                }

                break;
            }
            default:
                throw new ArgumentException(ResourceStrings.ResolveString(1898364337));
        }

        // The caller's block now holds the converted data, while buffer keeps the source's output
        // for the next call.
        return block;
    }
}
