/// <summary>
/// Carries the formatting state for one document: the current cell, row and table settings, and a
/// parent Frame that links back to this context. CreateDefault builds a context with default cell
/// and row settings and a fresh frame. Clone builds a new named container and copies each setting,
/// so the cell and row formats must be set before cloning.
/// </summary>
internal sealed class FormatContext
{
	private Frame parent;

	private readonly Container document;

	private CellSettings cellFormat;

	private RowSettings rowFormat;

	private EntryList tableFormat;

	public FormatContext(Container document)
	{
		this.document = document;
	}

	internal Container GetDocument()
	{
		return document;
	}

	public CellSettings GetCellFormat()
	{
		return cellFormat;
	}

	public void SetCellFormat(CellSettings format)
	{
		cellFormat = format;
	}

	public RowSettings GetRowFormat()
	{
		return rowFormat;
	}

	public void SetRowFormat(RowSettings format)
	{
		rowFormat = format;
	}

	public EntryList TableFormat
	{
		get
		{
			return tableFormat;
		}
		set
		{
			tableFormat = value;
		}
	}

	public Frame GetParent()
	{
		return parent;
	}

	/// <summary>
	/// Detaches the previous frame only if it still points back here, then links the new frame both
	/// ways. frame must not be null.
	/// </summary>
	public void SetParent(Frame frame)
	{
		if ((object)parent?.GetParent() == this)
		{
			parent.SetParent(null);
		}
		frame.SetParent(this);
		parent = frame;
	}

	public static FormatContext CreateDefault()
	{
		Container container = new Container();
		container.GetProperties().SetName(ResourceStrings.GetString(-1865403771));
		FormatContext context = new FormatContext(container);
		context.SetCellFormat(CellSettings.CreateDefault());
		context.SetRowFormat(RowSettings.CreateDefault());
		context.SetParent(new Frame(FrameFactory.Create()));
		return context;
	}

	public FormatContext Clone()
	{
		Container container = new Container();
		container.GetProperties().SetName(ResourceStrings.GetString(-1865403771));
		FormatContext context = new FormatContext(container);
		context.SetCellFormat(GetCellFormat().Clone());
		context.SetRowFormat(GetRowFormat().Clone());
		context.TableFormat = TableFormat?.Clone();
		// The cloned frame goes through SetParent, so its parent link is set to the new context.
		context.SetParent(GetParent().CloneWith(context));
		return context;
	}
}
