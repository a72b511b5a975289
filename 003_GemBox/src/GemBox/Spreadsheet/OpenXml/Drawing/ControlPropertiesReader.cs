/*
 * Reads one form control's settings from the root element of a control properties part and returns
 * them as an ExcelFormControl. Read builds a reader for the given part path and worksheet, runs
 * ReadPart, and returns whatever formControl holds afterwards. ReadFormControlProperties first
 * picks the control type from objectType. When that type is not recognized, formControl stays null
 * and every other attribute is skipped. Otherwise each known attribute is parsed into one
 * FormControlProperties object, which is attached to the control only after all attributes are
 * read.
 */
using System;
using System.Collections.Generic;
using GemBox.OpenXml.Xml;
using GemBox.Spreadsheet.Drawing;
using GemBox.Spreadsheet.OpenXml.Preservation;

namespace GemBox.Spreadsheet.OpenXml.Drawing;

/// <summary>
/// Reads control properties XML part, e.g. /xl/ctrlProps/ctrlProps1.xml
/// </summary>
internal class ControlPropertiesReader : OpenXmlPartReader
{
	private readonly ExcelWorksheet worksheet;
	private readonly PreservedDrawingPart preservedPart;
	/// <summary>
	/// Holds the result for Read; it is null until the root element is processed and stays null for
	/// unrecognized control types.
	/// </summary>
	private ExcelFormControl? formControl;

	public static ExcelFormControl? Read(string drawingPartPath, ReadContext packageContext, ExcelWorksheet worksheet)
	{
		var reader = new ControlPropertiesReader(drawingPartPath, packageContext, worksheet);

		reader.ReadPart();

		return reader.formControl;
	}

	private ControlPropertiesReader(string partPath, ReadContext packageContext, ExcelWorksheet worksheet)
		: base(partPath, packageContext)
	{
		this.worksheet = worksheet;
		this.preservedPart = new(worksheet);
	}

	protected override bool IsSupported => true;

	protected override PreservedPartBase PreservedPartCore => this.preservedPart;

	/// <summary>
	/// Left empty, so this reader does not attach the preserved part created in the constructor to
	/// anything.
	/// </summary>
	protected override void AttachPreservedPart()
	{
	}

	protected override void ReadRootElement(XElement root)
	{
		this.ReadFormControlProperties(root);
	}

	private void ReadFormControlProperties(XElement formControlPr)
	{
		this.formControl = DrawingConvert.ToExcelFormControl(formControlPr["objectType"]);
		// Leave as null and ignore other attribs if control is not supported.
		if (this.formControl == null)
			return;

		var props = new FormControlProperties();

		// Unknown attributes fall through the switch. Integer attributes that fail to parse leave
		// their property at its default.
		foreach (var item in formControlPr.Attributes)
		{
			switch (item.Key)
			{
				case "fmlaRange":
					// When the value holds several references, only the first parsed one is kept.
					if(ExcelReferenceCollection.Parse(this.worksheet.Parent, item.Value, this.worksheet) is { Count: > 0 } fmlaRange)
					{
						var formulaReference = fmlaRange[0];
						props.FormulaReference = formulaReference;
					}
					break;

				case "fmlaLink":
					if(ExcelReferenceCollection.Parse(this.worksheet.Parent, item.Value, this.worksheet) is { Count: > 0 } fmlaLink)
					{
						var formulaLink = fmlaLink[0].ToCellRange();
						// The link is narrowed to the top-left cell of the referenced range. A
						// reference that yields no cell range gives null.
						props.FormulaLink = formulaLink?[0, 0];
					}
					break;

				case "dropLines":
					if (Int32.TryParse(item.Value, out int dropLines))
						props.DropLines = dropLines;
					break;

				case "sel":
					if (Int32.TryParse(item.Value, out int sel))
						props.Selected = sel;
					break;

				case "multiSel":
					var multiSel = new List<int>();
					// A value such as "1, 3,x" becomes [1, 3], because entries are trimmed and
					// non-integers are dropped.
					var strMultiSel = item.Value.Split(',');
					for (int i = 0; i < strMultiSel.Length; i++)
					{
						if(Int32.TryParse(strMultiSel[i].Trim(), out int value))
							multiSel.Add(value);
					}
					props.MultiSelected = multiSel;
					break;

				// LibreOffice and Excel
				case "noThreeD":
				case "noThreeD2":
					// Only a true value clears ThreeDShading; false leaves it at its default.
					if(ValueConvert.Parse<bool>(item.Value))
						props.ThreeDShading = false;
					break;

				case "checked":
					// Matching is case-insensitive. "Mixed" maps to null as the third state, and
					// anything else, including "Unchecked" or null, maps to false.
					switch (item.Value?.ToLower())
					{
						case "checked":
							props.Checked = true;
							break;

						case "mixed":
							props.Checked = null;
							break;

						default:
							props.Checked = false;
							break;
					}
					break;

				case "min":
					if (Int32.TryParse(item.Value, out int min))
						props.Min = min;
					break;

				case "max":
					if (Int32.TryParse(item.Value, out int max))
						props.Max = max;
					break;

				case "inc":
					if (Int32.TryParse(item.Value, out int inc))
						props.Increment = inc;
					break;

				case "val":
					if (Int32.TryParse(item.Value, out int val))
						props.Value = val;
					break;

				case "page":
					if (Int32.TryParse(item.Value, out int page))
						props.Page = page;
					break;

				case "seltype":
					props.SelectionType = DrawingConvert.ToSelectionType(item.Value);
					break;

				case "fmlaMacro":
					// For pictures and buttons, if this attribute is empty, then the application 
					// should check the cell anchored by the control for a macro
					props.MacroName = item.Value;
					break;

				case "textHAlign":
					props.HorizontalAlignment = DrawingConvert.ToHorizontalAlignment(item.Value);
					break;

				case "textVAlign":
					// ToVerticalAlignment throws NotSupportedException for unrecognized values,
					// and that exception propagates out of this method.
					props.VerticalAlignment = DrawingConvert.ToVerticalAlignment(item.Value);
					break;
			}
		}

		this.formControl.Properties = props;
	}
}
