/// <summary>
/// A base for loaders whose subclasses implement Process. The constructor pulls three tables from
/// the parser once, so they must be ready in the parser by then. ReadSignedByte sign-extends the
/// low 8 bits of a read short: 240 becomes -16. pendingState is a header slot that callers set and
/// read.
/// </summary>
internal abstract class GlyphLoaderBase
{
	public GlyphLoaderBase(RecordParser2 parser)
	{
		this.source = parser;
		this.primaryTable = this.source.GetDirectory();
		this.secondaryTable = this.source.GetCells();
		this.tertiaryTable = this.source.GetTables();
	}

	public abstract void Process();

	protected short ReadSignedByte()
	{
		short num = this.source.ReadShort();
		if ((num & 128) != 0)
		{
			num |= -256;
		}
		return num;
	}

	public RecordHeader GetState()
	{
		return this.pendingState;
	}

	public void SetState(RecordHeader value)
	{
		this.pendingState = value;
	}

	protected RecordHeader pendingState;

	protected ColumnTable primaryTable;

	protected CellTable secondaryTable;

	protected SecondaryTable tertiaryTable;

	protected RecordParser2 source;
}
