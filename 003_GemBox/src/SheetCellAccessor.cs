/*
 * Gives access to one sheet of a ContentFactory2 by index. The sheet name comes from factory.rqx,
 * and the ISheet is fetched through rra on first use and cached. CreateReader passes that sheet,
 * the index and the collector to rry, and HasSpecialFormula inspects a cell's formula tokens.
 */
using System;
using External.NPOI.SS.Formula.PTG;
using External.NPOI.SS.UserModel;

internal sealed class SheetCellAccessor
{
    private ContentFactory2 factory;
    private ShapeCollector collector;
    private ISheet sheet;
    private int sheetIndex;

    public SheetCellAccessor(ContentFactory2 book, ShapeCollector evaluationWorkbook, int sheetIndex)
    {
        // Negative indexes are rejected at once with ArgumentException.
        if (sheetIndex < 0)
        {
            throw new ArgumentException(StringTable.GetLabel(-535820433) + sheetIndex.ToString() + StringTable.GetLabel(-535607933));
        }

        factory = book;
        collector = evaluationWorkbook;
        this.sheetIndex = sheetIndex;
    }

    public string GetSheetName()
    {
        return factory.rqx(sheetIndex);
    }

    public Expression CreateReader(int rowIndex, int columnIndex)
    {
        return factory.rry(GetSheet(), sheetIndex, rowIndex, columnIndex, collector);
    }

    private ISheet GetSheet()
    {
        // The sheet is looked up once and reused by later calls.
        if (sheet == null)
        {
            sheet = factory.rra(sheetIndex);
        }

        return sheet;
    }

    public bool HasSpecialFormula(int rowIndex, int columnIndex)
    {
        var containsVolatile = false;
        CellReference cell = GetSheet().GetCell(rowIndex, columnIndex);
        // Returns false for a missing or non-formula cell. Otherwise it stops at the first
        // CustomFunctionPtg whose cney() equals the table label.
        if (cell != null && cell.CellType == CellType.Formula)
        {
            Ptg[] formulaTokens = factory.rqz().GetFormulaTokens(cell);
            foreach (var ptg in formulaTokens)
            {
                if ((object)ptg is CustomFunctionPtg)
                {
                    CustomFunctionPtg function = (CustomFunctionPtg)(object)ptg;
                    if (StringTable.GetLabel(-535820662).Equals(function.cney()))
                    {
                        containsVolatile = true;
                        break;
                    }
                }
            }
        }

        return containsVolatile;
    }
}
