/*
 * Lazily holds the content of one cell and makes sure it is at least the requested kind.
 * GetOrCreateData is the single path for this. When asked, it creates missing content styled with
 * the cell's default style. It upgrades existing content from blank to light to rich by copying it
 * into a new object and clearing the old one. Write always creates content. ReadAs with create
 * false hands the converter null when the cell has no content yet.
 */
using System;
using GemBox.Spreadsheet;

internal sealed class CellValueAccessor : LazyHolder<ExcelCell, CellContent>
{
	public CellValueAccessor(ExcelCell cell) : base(cell)
	{
	}

	public TValue ReadAs<TValue>(Converter<CellContent, TValue> converter, CellDataFactory kind, bool create)
	{
		ArgumentGuard.ThrowIfNull(converter, StringTable.GetLabel(-535511974));
		return converter(GetOrCreateData(kind, create));
	}

	public void Write(Action<CellContent> action, CellDataFactory kind)
	{
		ArgumentGuard.ThrowIfNull(action, StringTable.GetLabel(-535511991));
		action(GetOrCreateData(kind, true));
	}

	public CellContent GetOrCreateData(CellDataFactory kind, bool create)
	{
		CellContent data = GetValue();
		if (create && data == null)
		{
			switch (kind)
			{
				case CellDataFactory.BlankCellData:
					data = new BlankCellContent();
					break;
				case CellDataFactory.LightCellData:
					data = new WorksheetCellValue();
					break;
				case CellDataFactory.RichCellData:
					data = new RichCellContent();
					break;
			}

			data.SetStyle(GetOwner().Parent.Parent.Styles.GetResolver().Resolve(GetOwner().GetDefaultStyleKey()));
			SetValue(data);
		}

		// Upgrades only go upward: blank becomes light or rich, and light becomes rich. Rich
		// content, or a request for a lower kind, leaves the data as it is.
		if (data != null)
		{
			CellContent upgraded = null;
			switch (data.GetKind())
			{
				case CellDataFactory.BlankCellData:
					switch (kind)
					{
						case CellDataFactory.LightCellData:
							upgraded = new WorksheetCellValue();
							break;
						case CellDataFactory.RichCellData:
							upgraded = new RichCellContent();
							break;
					}
					break;
				case CellDataFactory.LightCellData:
					if (kind == CellDataFactory.RichCellData)
						upgraded = new RichCellContent();
					break;
			}

			if (upgraded != null)
			{
				data.CopyTo(upgraded, GetOwner().Parent);
				data.Clear(GetOwner().Parent, ClearOptions.All);
				data = upgraded;
				SetValue(data);
			}
		}

		return data;
	}

	protected override CellContent CreateDefaultData()
	{
		return GetOrCreateData(CellDataFactory.BlankCellData, true);
	}
}
