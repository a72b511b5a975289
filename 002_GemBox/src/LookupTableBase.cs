/// <summary>
/// Base for compositors that wrap an IBlockRenderer. It forwards row count, column count and cell
/// lookup to that renderer and leaves Compose and ComposeReverse to subclasses. It also exposes one
/// static table of two rows of four resource strings.
/// </summary>
internal abstract class LookupTableBase : SourceWrapper, IImageCompositor, IFontTable, IGlyphMap2
{
	/// <summary>
	/// Same object that was passed to the base constructor; the forwarding members all go through
	/// this field.
	/// </summary>
	protected internal IBlockRenderer inner;

	private static readonly string[][] lookupTable = new string[][]
	{
		new string[] { ResourceStrings.ResolveString(1898373830), ResourceStrings.ResolveString(1898394442), ResourceStrings.ResolveString(1898356052), ResourceStrings.ResolveString(1898396541) },
		new string[] { ResourceStrings.ResolveString(1898373836), ResourceStrings.ResolveString(1898394442), ResourceStrings.ResolveString(1898356168), ResourceStrings.ResolveString(1898396541) }
	};

	public LookupTableBase(IBlockRenderer dataSource) : base(dataSource)
	{
		inner = dataSource;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual int Rows()
	{
		return inner.Rows();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual int Columns()
	{
		return inner.Columns();
	}

	/// <summary>
	/// Returns the single static array, not a copy, so a caller's changes are seen by every user.
	/// </summary>
	public static string[][] GetLookupTable()
	{
		return lookupTable;
	}

	public abstract PixelFormat4 Compose(int x, int y, int level, QuadTreeNode node, PixelFormat4 format);

	public abstract PixelFormat4 ComposeReverse(int x, int y, int level, QuadTreeNode node, PixelFormat4 format);

	public override QuadTreeNode GetCell(int row, int column)
	{
		return inner.GetCell(row, column);
	}
}
