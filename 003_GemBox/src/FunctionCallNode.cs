/*
 * A transform pattern that remaps channel indices before delegating. Each forward or backward
 * transform and each count query maps the caller's index through ChannelMap.MapChannel and
 * forwards the result to the matching PatternOperations method. Any extra value argument is passed
 * on unchanged. Create wraps the constructor, so callers receive the instance typed as IBitSet.
 * ToString reports ChannelCount and, for each channel, its index next to the channel it maps to.
 */
using System.Text;

internal sealed class FunctionCallNode : BaseTransformPattern
{
    protected internal FunctionCallNode(IBitSet bits, Jp2Header header) : base(bits, header)
    {
    }

    public static IBitSet Create(IBitSet bits, Jp2Header header)
    {
        return new FunctionCallNode(bits, header);
    }

    public override LayoutResult TransformForward(LayoutResult result, int index)
    {
        return PatternOperations.TransformForward(result, ChannelMap.MapChannel(index));
    }

    public override LayoutResult TransformBackward(LayoutResult result, int index)
    {
        return PatternOperations.TransformBackward(result, ChannelMap.MapChannel(index));
    }

    public override int GetCountBase(int index)
    {
        return PatternOperations.GetCountBase(ChannelMap.MapChannel(index));
    }

    public override int GetCountLimit(int index)
    {
        return PatternOperations.GetCountLimit(ChannelMap.MapChannel(index));
    }

    public override int GetCountScale(int index)
    {
        return PatternOperations.GetCountScale(ChannelMap.MapChannel(index));
    }

    public override int GetCountStep(int index)
    {
        return PatternOperations.GetCountStep(ChannelMap.MapChannel(index));
    }

    public override int GetCountAt(int index)
    {
        return PatternOperations.GetCountAt(ChannelMap.MapChannel(index));
    }

    public override int GetCountFrom(int index)
    {
        return PatternOperations.GetCountFrom(ChannelMap.MapChannel(index));
    }

    public override int GetCountIndex(int index)
    {
        return PatternOperations.GetCountIndex(ChannelMap.MapChannel(index));
    }

    public override int GetCountEnd(int index)
    {
        return PatternOperations.GetCountEnd(ChannelMap.MapChannel(index));
    }

    public override int GetCountSpan(int value, int index)
    {
        return PatternOperations.GetCountSpan(value, ChannelMap.MapChannel(index));
    }

    public override int GetCountRange(int value, int index)
    {
        return PatternOperations.GetCountRange(value, ChannelMap.MapChannel(index));
    }

    public override string ToString()
    {
        // Builds the text in one StringBuilder: a leading label, then ChannelCount. For each i
        // from 0 to ChannelCount - 1 it adds the separator, a label, i, a second label, the mapped
        // channel and ']', and a final ']' ends the text. With zero channels only the label, the
        // count and the closing ']' remain.
        var builder = new StringBuilder(StringTable.GetLabel(-535567079)).Append(ChannelCount);

        for (int i = 0; i < ChannelCount; i++)
        {
            builder.Append(BaseTransformPattern.Separator)
                .Append(StringTable.GetLabel(-535567052))
                .Append(i)
                .Append(StringTable.GetLabel(-535567065))
                .Append(ChannelMap.MapChannel(i))
                .Append(']');
        }

        return builder.Append(']').ToString();
    }
}
