/*
 * Evaluates formulas in an NPOI workbook. Create accepts only an HSSFWorkbook, wraps its
 * evaluation workbook in a WorkbookAdapter and builds a ContentFactory2 over that adapter. SetCell
 * loads an expression into a cached cell and reports the change to the helper. GetCellValue turns
 * the cell's stored type into an expression, evaluating formula cells through the helper.
 * EvaluateAll collects the helpers of several accessors for FunctionRegistry.Register.
 */
using External.NPOI.HSSF.UserModel;
using External.NPOI.SS.UserModel;
using System;

internal sealed class WorkbookCellAccessor
{
    private readonly ContentFactory2 helper;
    private readonly WorkbookAdapter workbook;

    private WorkbookCellAccessor(IWorkbookReferences evaluator, EvaluationContext2 context, SourceProvider sourceProvider)
    {
        // The adapter must exist first, because the helper is given the adapter rather than the
        // raw evaluator.
        this.workbook = new WorkbookAdapter(evaluator);

        this.helper = new ContentFactory2((IWorkbookReferences)this.workbook, context, sourceProvider);
    }

    private static IWorkbookReferences ToEvaluationWorkbook(IWorkbook tempWorkbook)
    {
        // Any other IWorkbook implementation is rejected with an ArgumentException that names its
        // type.
        if ((object)tempWorkbook is HSSFWorkbook)
        {
            return HSSFEvaluationWorkbook.Create((HSSFWorkbook)(object)tempWorkbook);
        }
        else
        {
            throw new ArgumentException(@"Unsupported Npoi.Core workbook implementation: " + tempWorkbook.GetType().Name + ".");
        }
    }

    public static WorkbookCellAccessor Create(IWorkbook tempWorkbook, EvaluationContext2 context)
    {
        return Create(tempWorkbook, context, (SourceProvider)null);
    }

    public static WorkbookCellAccessor Create(IWorkbook tempWorkbook, EvaluationContext2 context, SourceProvider sourceProvider)
    {
        return new WorkbookCellAccessor(
            ToEvaluationWorkbook(tempWorkbook), context, sourceProvider);
    }

    public void SetCell(string sheetName, int rowIndex, int columnIndex, Expression formula)
    {
        CachedCellValue cellValue = this.workbook.cdiq(sheetName, rowIndex, columnIndex);

        cellValue.LoadValue(formula);
        // The change is reported to the helper only after the value is loaded into the cached
        // cell.
        this.helper.NotifyCellChanged(cellValue);
    }
    public void RefreshWorkbook(IWorkbook packageWorkbook)
    {
        this.workbook.cdit(packageWorkbook);
    }

    public Expression GetCellValue(string sheetName, int rowIndex, int columnIndex)
    {
        CellReference cell = this.workbook.cdir(sheetName, rowIndex, columnIndex);

        // Plain types map straight to operands and only formulas are evaluated. Blank cells yield
        // null, and any other type throws InvalidOperationException.
        switch (cell.CellType)
        {
            case CellType.Boolean:
                return BooleanOperand.FromBool(cell.BooleanCellValue);
            case CellType.Error:
                return ErrorValue.und(cell.ErrorCellValue);
            case CellType.Formula:
                return this.helper.EvaluateCell(cell);
            case CellType.Numeric:
                return new NumberValue(cell.NumericCellValue);
            case CellType.String:
                return new StringPtg(cell.StringCellValue);
            case CellType.Blank:
                return null;
            default:
                throw new InvalidOperationException("Cell of type " + cell.CellType.ToString() + " has invalid formula.");
        }
    }

    public static void EvaluateAll(string[] includedSheetNames, WorkbookCellAccessor[] evaluations)
    {
        // The helpers array keeps the order of evaluations, index by index.
        ContentFactory2[] evaluationHelpers = new ContentFactory2[evaluations.Length];
        for (int i = 0; i < evaluationHelpers.Length; i++)
        {
            evaluationHelpers[i] = evaluations[i].helper;
        }

        FunctionRegistry.Register(includedSheetNames, evaluationHelpers);
    }
}
