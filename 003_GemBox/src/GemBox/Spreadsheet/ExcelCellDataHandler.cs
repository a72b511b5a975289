/*
 * Provides one path for reading and writing a cell's data object. GetOrCreateData makes the data
 * on demand and stores the editor's format through the workbook's style cache. It upgrades blank
 * data to light or rich and light data to rich, never the other way. Get passes the result to a
 * selector, Set always creates the data before running an action, and GetOrDefaultCore requests
 * blank data with creation.
 */
using System;

namespace GemBox.Spreadsheet
{
	internal sealed class ExcelCellDataHandler : EditorDataHandler<ExcelCell, ExcelCellData>
	{
		public ExcelCellDataHandler(ExcelCell editor) : base(editor)
		{
		}
		
		public TValue Get<TValue>(Converter<ExcelCellData, TValue> selector, ExcelCellDataType cellType, bool create)
		{
			if (selector == null)
				throw new ArgumentNullException(nameof(selector));
			
			// With create false and no data yet, cellData is null and the selector receives null.
			var cellData = this.GetOrCreateData(cellType, create);
			return selector(cellData);
		}
		
		public void Set(Action<ExcelCellData> action, ExcelCellDataType cellType)
		{
			if (action == null)
				throw new ArgumentNullException(nameof(action));
			
			var cellData = this.GetOrCreateData(cellType, true);
			action(cellData);
		}
		
		public ExcelCellData GetOrCreateData(ExcelCellDataType cellType, bool create)
		{
			var data = this.Data;
			
			if (create && data == null)
			{
				// If new cell should be created, create it with cell format from editor.
				switch (cellType)
				{
					case ExcelCellDataType.BlankCellData:
						data = new ExcelBlankCellData();
						break;
					case ExcelCellDataType.LightCellData:
						data = new ExcelLightCellData();
						break;
					case ExcelCellDataType.RichCellData:
						data = new ExcelRichCellData();
						break;
				}
				
				data.CellFormat = this.Editor.Parent.Parent.Styles.Cache.Cache(this.Editor.CellFormat);
				this.Data = data;
			}
			
			if (data != null)
			{
				// If existing cell data is of different type than the desired one, convert it.
				ExcelCellData newData = null;
				// Only upward conversions happen: light data asked for as rich becomes new rich
				// data, while blank asked for on light data returns the light data unchanged.
				switch (data.CellType)
				{
					case ExcelCellDataType.BlankCellData:
						switch (cellType)
						{
							case ExcelCellDataType.LightCellData:
								newData = new ExcelLightCellData();
								break;
							case ExcelCellDataType.RichCellData:
								newData = new ExcelRichCellData();
								break;
						}
						break;
					case ExcelCellDataType.LightCellData:
						if (cellType == ExcelCellDataType.RichCellData)
							newData = new ExcelRichCellData();
						break;
				}
				
				if (newData != null)
				{
					// Contents move into the new object before the old one is cleared, then Data
					// points at the replacement.
					data.CopyToType(newData, this.Editor.Parent);
					data.Clear(this.Editor.Parent, ClearOptions.All);
					data = newData;
					this.Data = data;
				}
			}
			
			return data;
		}
		
		protected override ExcelCellData GetOrDefaultCore()
		{
			return this.GetOrCreateData(ExcelCellDataType.BlankCellData, true);
		}
	}
}
