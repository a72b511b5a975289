/*
 * A style handler whose cell format belongs to itself, not to a cell. Its styles come from the
 * workbook, or from a new collection when the workbook is null; an empty collection is initialised
 * first. Until a format is set, reads return the collection's EmptyFormat and IsInherited is true.
 */
namespace GemBox.Spreadsheet.Styles;

internal sealed class NewStyleHandler : AbstractStyleHandler, IFormatHolder<CellFormatData>
{
	private readonly CellStyleCollection styles;

	private CellFormatData? cellFormat;

	public NewStyleHandler(ExcelFile workbook)
		: this(workbook != null ? workbook.Styles : new CellStyleCollection())
	{
	}

	private NewStyleHandler(CellStyleCollection styles)
	{
		if (styles.Count == 0)
			styles.Initialize();
		this.styles = styles;
	}

	protected override CellStyleCollection Styles
		=> this.styles;

	protected override IFormatHolder<CellFormatData> CellFormatHolder
		=> this;

	CellFormatData IFormatHolder<CellFormatData>.Item
	{
		get => this.cellFormat ?? this.styles.EmptyFormat;
		set => this.cellFormat = value;
	}

	bool IFormatHolder<CellFormatData>.IsInherited
		=> this.cellFormat is null;
}
