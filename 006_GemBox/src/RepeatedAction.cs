/// <summary>
/// Calls InputReader.Advance as often as the reader's repeat count, which is re-read on every pass.
/// </summary>
internal sealed class RepeatedAction : BuilderBase
{
    public RepeatedAction(SegmentReader2 reader) : base(reader)
    {
    }

    public override void Execute()
    {
        for (var index = 0; index < this.GetReader().GetRepeatCount(); index++)
            InputReader.Advance();
    }
}
