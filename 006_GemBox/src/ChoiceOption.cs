/*
 * Stores a label and a selected string that must be one of a fixed set of allowed values, and
 * passes itself to visitor and checker objects through sealed accept overrides.
 */
using System;
using System.Globalization;

internal abstract class ChoiceOption : erx
{
	private static readonly string[] AllowedValues;

	private string selectedValue;

	private string label;

	private static bool IsAllowed(string value)
	{
		// Null is rejected before the lookup; membership uses exact, case-sensitive equality
		// against the table.
		return value != null && Array.IndexOf<string>(ChoiceOption.AllowedValues, value) >= 0;
	}

	public string GetSelected()
	{
		return this.selectedValue;
	}

	public void SetSelected(string value)
	{
		if (!ChoiceOption.IsAllowed(value))
		{
			// Throws before assigning, so an invalid value leaves the previous selection in place.
			throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, blj.uej(2060744037), value));
		}
		this.selectedValue = value;
	}

	public string GetLabel()
	{
		return this.label;
	}

	public void SetLabel(string value)
	{
		// Unlike the selection, the label is not validated and may be null.
		this.label = value;
	}

	public sealed override ewf.ewh Accept(ewf visitor)
	{
		return visitor.amys(this);
	}

	public sealed override void AcceptWithArgument(ewf visitor, ug argument)
	{
		visitor.amyq(argument, this);
	}

	public sealed override double AcceptMeasure(ewf visitor)
	{
		return visitor.amyt(this);
	}

	public sealed override bool AcceptFlag(anu checker)
	{
		return checker.qcx(this);
	}

	static ChoiceOption()
	{
		// The static constructor fills the table before any validation can run.
		ChoiceOption.AllowedValues = new string[]
		{
			string.Empty,
			blj.uej(2060744111),
			blj.uej(2060744027),
			blj.uej(2060744007),
			blj.uej(2060744054)
		};
	}
}
