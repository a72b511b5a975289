/// <summary>
/// Reads and discards one short from the source for each step of the state's count.
/// </summary>
internal sealed class RepeatedStep : GlyphLoaderBase
{
    public RepeatedStep(RecordParser2 parser)
        : base(parser)
    {
    }


    public override void Process()
    {
        for (int i = 0; i < this.GetState().GetCount(); i++)
        {
            this.source.ReadShort();
        }
    }
}
