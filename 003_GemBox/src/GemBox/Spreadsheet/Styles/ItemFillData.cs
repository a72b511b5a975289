/*
 * Abstract base for cell fill variants; each reports its kind through FillType.
 */
namespace GemBox.Spreadsheet.Styles;

internal abstract class ItemFillData : FormatData<ItemFillData>
{
	public abstract ItemFillType FillType { get; }
}
