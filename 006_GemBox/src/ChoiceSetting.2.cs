/*
 * Keeps a setting whose value must be one of a fixed list of strings, the empty string included,
 * and rejects anything else with an ArgumentException. A separate raw string is stored without any
 * check. Four Accept overloads pass the setting to the matching choice method of a node or filter
 * visitor.
 */
using System;

internal abstract class ChoiceSetting : SettingBase
{
	internal static readonly string[] AllowedValues;

	static ChoiceSetting()
	{
		AllowedValues = new string[]
		{
			string.Empty,
			StringTable.GetString(-1086615123),
			StringTable.GetString(-1086615143),
			StringTable.GetString(-1086615147),
			StringTable.GetString(-1086615162)
		};
	}

	private static bool IsAllowed(string value)
	{
		// Matching uses ordinal string equality, so a value that differs only in case is rejected.
		return Array.IndexOf<string>(AllowedValues, value) >= 0;
	}

	public string GetValue()
	{
		return this.value;
	}

	public void SetValue(string value)
	{
		if (IsAllowed(value))
		{
			this.value = value;
			return;
		}
		// The rejected value is put into the message, and the stored value is left unchanged.
		throw new ArgumentException(string.Format(StringTable.GetString(-1086615433), value));
	}

	public string GetRawValue()
	{
		return this.rawValue;
	}

	public void SetRawValue(string value)
	{
		this.rawValue = value;
	}

	public sealed override NodeVisitor.VisitResult Accept2(NodeVisitor visitor)
	{
		return visitor.VisitChoice(this);
	}

	public sealed override void Accept(NodeVisitor visitor, VisitContext context)
	{
		visitor.VisitChoice(context, this);
	}

	public sealed override double Accept(NodeVisitor visitor)
	{
		return visitor.MeasureChoice(this);
	}

	public sealed override bool Accept(IFilterVisitor visitor)
	{
		return visitor.FilterChoice(this);
	}

	protected ChoiceSetting()
	{
	}

	private string value;

	private string rawValue;
}
