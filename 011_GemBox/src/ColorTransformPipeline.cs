/*
 * Wraps an inner geometry processor and works channel by channel. It pulls each channel's samples,
 * rescales each sample by a bit shift and an offset, and clamps it to the channel maximum. The
 * channel arrays then pass through a tone lookup built from a gray or RGB profile. Only one- or
 * three-channel setups get a profile; the constructor reads it and sets Codec and Header, and
 * Transform then overwrites the node with the looked-up output of the requested channel.
 * Processing and PDF errors are logged and, depending on an options setting, either rethrown
 * wrapped or turned into a null result.
 */
using System;
using System.Text;

internal sealed class ColorTransformPipeline : ColorTransformBase
{
    /// <summary>
    /// Cached once by the static constructor for use in ToString.
    /// </summary>
    protected internal static readonly string NewLine;

    internal ResourceBase Header;
    internal ByteReader Codec;
    /// <summary>
    /// One output grid and one matrix per channel, filled by the lookup table and handed to the
    /// node at the end of Transform.
    /// </summary>
    private IntPixelGrid[] intOutputs;
    private FloatMatrix[] floatOutputs;
    /// <summary>
    /// Holds a ToneLookupTable for one channel or a MultiToneLookupTable otherwise; Transform casts
    /// it back using the same ChannelCount test.
    /// </summary>
    private object lookupTable;

    private ResourceBase profile;

    protected internal ColorTransformPipeline(IGeometryProcessor inner, ProfileSource source) : base(inner, source)
    {
        // Outputs are allocated first, and LoadProfile must run before the lookup table is built,
        // because the table is created from the profile it returns.
        InitializeOutputs();
        this.profile = LoadProfile(source);
        if (ChannelCount == 1)
            lookupTable = new ToneLookupTable(this.profile, MaxValues[0], Offsets[0]);
        else
            lookupTable = new MultiToneLookupTable(this.profile, MaxValues, Offsets);
    }

    static ColorTransformPipeline()
    {
        NewLine = Environment.NewLine;
    }

    public static IGeometryProcessor Create(IGeometryProcessor inner, ProfileSource source)
    {
        return new ColorTransformPipeline(inner, source);
    }

    private void InitializeOutputs()
    {
        intOutputs = new IntPixelGrid[ChannelCount];
        floatOutputs = new FloatMatrix[ChannelCount];
        for (int i = 0; i < ChannelCount; i++)
        {
            intOutputs[i] = new IntPixelGrid();
            floatOutputs[i] = new FloatMatrix();
        }
    }

    /// <summary>
    /// Chooses the reader by ChannelCount and, as a side effect, sets Codec and Header. The
    /// header's channel count must be 0 for one channel and 1 for three, otherwise
    /// ArgumentException is thrown; any other ChannelCount also throws.
    /// </summary>
    private ResourceBase LoadProfile(ProfileSource source)
    {
        switch (ChannelCount)
        {
            case 1:
                this.Codec = GrayProfileReader.Read(source);
                this.Header = this.Codec.GetHeader();
                if (Header.GetChannelCount() != 0)
                    throw new ArgumentException(StringTable.Get(-1060764288));

                break;
            case 3:
                this.Codec = RgbProfileReader.Read(source);
                this.Header = this.Codec.GetHeader();
                if (Header.GetChannelCount() != 1)
                    throw new ArgumentException(StringTable.Get(-1060764288));

                break;
            default:
                throw new ArgumentException(StringTable.Get(-1060764162) + ChannelCount + StringTable.Get(-1060764197));
        }

        return Header;
    }

    public override ContentNode Transform(ContentNode node, int index)
    {
        int channel, sourceIndex, targetIndex;
        try
        {
            int intValue;
            float floatValue;

            // Unsupported channel counts are logged at level 2, and the node is handed to the
            // inner processor without this stage's rescaling or lookup.
            if (ChannelCount != 1 && ChannelCount != 3)
            {
                string str = StringTable.Get(-1060764380) + ChannelCount +
                        StringTable.Get(-1060761726);
                DiagnosticLog.GetDefault().Write(2, str);
                return Inner.ConcatTransform(node, index);
            }

            int dataType = node.GetDataType();
            int sourceEnd = -1;
            for (channel = 0; channel < ChannelCount; channel++)
            {
                // The inner processor's mapped index serves as the right-shift amount for this
                // channel's samples.
                int shift = Inner.MapIndex(channel);
                int offset = Offsets[channel];
                int maxValue = MaxValues[channel];
                targetIndex = -1;
                sourceIndex = -1;
                switch (dataType)
                {
                    // Integer path: checks that the target, output and source grids fit the node,
                    // then refreshes the source through the inner processor before reading its
                    // pixels.
                    case 3:
                        ColorTransformBase.CheckCompatible(IntTargets[channel], node);
                        ColorTransformBase.CheckCompatible(intOutputs[channel], node);
                        ColorTransformBase.CheckCompatible(IntSources[channel], node);
                        ColorTransformBase.CheckLayout(node);
                        IntTargetData[channel] = (int[])IntTargets[channel].GetData();
                        IntSources[channel] = (IntPixelGrid)Inner.ApplyTransform(IntSources[channel], channel);
                        IntSourceData[channel] = IntSources[channel].GetPixels();
                        // Each row starts at Offset + row * Stride on both sides and copies Width
                        // samples, so any padding between rows is skipped.
                        for (int row = 0; row < node.RowCount; row++)
                        {
                            int sourceStart = IntSources[channel].Offset
                                    + row * IntSources[channel].Stride;
                            sourceEnd = sourceStart + IntSources[channel].Width;
                            int targetStart = node.Offset
                                    + row * node.Stride;
                            targetIndex = targetStart;
                            sourceIndex = sourceStart;
                            while (sourceIndex < sourceEnd)
                            {
                                // Example: sample 1000, shift 2, offset -10 and maximum 255 give
                                // 250 - 10 = 240, which is kept; a result of -5 becomes 0 and 300
                                // becomes 255.
                                intValue = (IntSourceData[channel][sourceIndex] >> shift) + offset;
                                IntTargetData[channel][targetIndex] = intValue < 0 ? 0 :
                                        (intValue > maxValue ? maxValue : intValue);
                                sourceIndex++;
                                targetIndex++;
                            }
                        }

                        break;
                    case 4:
                        ColorTransformBase.CheckCompatible(FloatTargets[channel], node);
                        ColorTransformBase.CheckCompatible(floatOutputs[channel], node);
                        ColorTransformBase.CheckCompatible(FloatSources[channel], node);
                        ColorTransformBase.CheckLayout(node);
                        FloatTargetData[channel] = (float[])FloatTargets[channel].GetValues();
                        FloatSources[channel] = (FloatMatrix)Inner.ApplyTransform(FloatSources[channel], channel);
                        FloatSourceData[channel] = FloatSources[channel].GetSamples();
                        for (int row = 0; row < node.RowCount; row++)
                        {
                            int sourceStart = FloatSources[channel].Offset
                                    + row * FloatSources[channel].Stride;
                            sourceEnd = sourceStart + FloatSources[channel].Width;
                            int targetStart = node.Offset
                                    + row * node.Stride;
                            targetIndex = targetStart;
                            sourceIndex = sourceStart;
                            while (sourceIndex < sourceEnd)
                            {
                                // The float path mirrors the integer one but divides by 2^shift
                                // instead of shifting, so fractions survive: 1001 / 4 - 10 =
                                // 240.25.
                                floatValue = FloatSourceData[channel][sourceIndex] / (1 << shift)
                                        + offset;
                                FloatTargetData[channel][targetIndex] = floatValue < 0 ? 0
                                        : (floatValue > maxValue ? maxValue
                                                : floatValue);
                                sourceIndex++;
                                targetIndex++;
                            }
                        }

                        break;
                    default:
                        throw new ArgumentException(
                                StringTable.Get(-1060764395));
                }
            }

            // With one channel only the requested index is converted. With several, all channel
            // arrays are passed to the table together, and only output [index] is placed in the
            // node.
            switch (dataType)
            {
                case 3:
                    if (ChannelCount == 1)
                        ((ToneLookupTable)lookupTable).Convert(IntTargets[index], intOutputs[index]);
                    else
                        ((MultiToneLookupTable)lookupTable).Convert(IntTargets, intOutputs);
                    // The node takes the source's attributes and the packed output data, so Offset
                    // is reset to 0 and Stride to Width below to match.
                    node.Attributes = IntSources[index].Attributes;
                    node.SetData(intOutputs[index].GetData());
                    break;
                case 4:
                    if (ChannelCount == 1)
                        ((ToneLookupTable)lookupTable).Convert(FloatTargets[index], floatOutputs[index]);
                    else
                        ((MultiToneLookupTable)lookupTable).Convert(FloatTargets, floatOutputs);
                    node.Attributes = FloatSources[index].Attributes;
                    node.SetData(floatOutputs[index].GetValues());
                    break;
                default:
                    throw new ArgumentException(
                            StringTable.Get(-1060765492));
            }
            node.Offset = 0;
            node.Stride = node.Width;
        }
        catch (ProcessingException e)
        {
            // Logged at level 3. If the named option equals the given string the error is rethrown
            // wrapped; otherwise a second message is logged and null is returned in place of the
            // node.
            DiagnosticLog.GetDefault().Write(3, StringTable.Get(-1060764303) + e.Message);
            if (
                    Options.GetSetting(
                            StringTable.Get(-1060764334))
                            .Equals(StringTable.Get(-1060763994)))
                ByteConverter.ThrowWrapped(e);
            else
                DiagnosticLog.GetDefault().Write(3, StringTable.Get(-1060763969));
            return null;
        }
        catch (PdfException e)
        {
            // Handled the same way as ProcessingException above.
            DiagnosticLog.GetDefault().Write(3, StringTable.Get(-1060764014) + e.Message);
            if (
                    Options.GetSetting(
                            StringTable.Get(-1060764334))
                            .Equals(StringTable.Get(-1060763994)))
                ByteConverter.ThrowWrapped(e);
            else
                DiagnosticLog.GetDefault().Write(3, StringTable.Get(-1060763969));
            return null;
        }
        return node;
    }

    /// <summary>
    /// Apply is a plain alias for Transform.
    /// </summary>
    public override ContentNode Apply(ContentNode node, int index)
        => Transform(node, index);

    public override string ToString()
    {
        // Output is a fixed prefix, then the indented Codec and lookup-table text, each on its own
        // line when present, closed with ']'.
        StringBuilder stringBuilder = new StringBuilder(StringTable.Get(-1060763953));
        StringBuilder stringBuilder2 = new StringBuilder();
        if (this.Codec != null)
            stringBuilder2.Append(NewLine).Append(ProfileSource.Indent(StringTable.Get(-1060752627), this.Codec.ToString()));

        if (this.lookupTable != null)
            stringBuilder2.Append(NewLine).Append(ProfileSource.Indent(StringTable.Get(-1060752627), this.lookupTable.ToString()));

        stringBuilder.Append(ProfileSource.Indent(StringTable.Get(-1060752627), stringBuilder2));

        return stringBuilder.Append(']').ToString();
    }
}
