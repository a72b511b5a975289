/*
 * Loads one form control for a worksheet. Create builds a single-use builder and runs the base
 * class's adcp() step. It then returns whatever the formControl field holds afterward. During
 * loading, the base class uses the worksheet relations as its context and passes elements to
 * ApplyProperties, which forwards them to clny.
 */
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.Drawing;
using System.Runtime.CompilerServices;

internal sealed partial class FormControlBuilder : DocumentProcessor
{
	private readonly ExcelWorksheet worksheet;

	private readonly WorksheetRelations relations;

	private ExcelFormControl formControl;

	private FormControlBuilder(string name, PackageLoadContext idProperty, ExcelWorksheet worksheet) : base(name, idProperty)
	{
		this.worksheet = worksheet;
		// One relations object per builder, built from the same worksheet that the control belongs
		// to.
		this.relations = new WorksheetRelations(worksheet);
	}

	public static ExcelFormControl Create(string name, PackageLoadContext idProperty, ExcelWorksheet worksheet)
	{
		ExcelFormControl excelFormControl;
		FormControlBuilder builder = new FormControlBuilder(name, idProperty, worksheet);
		builder.adcp();
		excelFormControl = builder.formControl;
		return excelFormControl;
	}

	[SpecialName]
	protected override bool IsFormControl()
	{
		return true;
	}

	[SpecialName]
	protected override UniqueItemSet GetContext()
	{
		return this.relations;
	}

	/// <summary>
	/// No setup is done here.
	/// </summary>
	protected override void Initialize()
	{
	}

	protected override void ApplyProperties(XElementHandle valueType)
	{
		this.clny(valueType);
	}
}
