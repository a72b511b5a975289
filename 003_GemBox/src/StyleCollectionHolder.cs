/*
 * Gives StyleAccessor a cell style collection, taken from the workbook's Styles or newly created
 * when the workbook is null. An empty collection gets conp() called before it is kept. The holder
 * is its own format store: it keeps an optional override, falls back to _styles.conl() while the
 * override is null, and reports whether no override is set.
 */
using GemBox.Spreadsheet;

internal sealed class StyleCollectionHolder : StyleAccessor, IFilterState<StyleOverrides>
{

	// Private fields

	private readonly CellStyleCollection _styles;
	private StyleOverrides _override;


	// Constructors

	public StyleCollectionHolder(ExcelFile ef) : this(ef != null ? ef.Styles : new CellStyleCollection()) { }


	private StyleCollectionHolder(CellStyleCollection styleCollection)
	{
		if (styleCollection.Count == 0)
			styleCollection.conp();

		_styles = styleCollection;
	}


	// Protected methods

	protected override CellStyleCollection GetCellStyles() =>
		_styles;


	protected override IFilterState<StyleOverrides> GetFormatStore() =>
		this;


	StyleOverrides IFilterState<StyleOverrides>.__nb034b3aeb6ad952235f173a9()
	{
		return _override ?? _styles.conl();
	}
	void IFilterState<StyleOverrides>.__n74204b2ba335ea6565f5a5e4(StyleOverrides value)
	{
		_override = value;
	}
	bool IFilterState<StyleOverrides>.__n13021c60187db4b4f2dae3d9()
	{
		return _override == null;
	}
}
