/*
 * Field attribute that holds one label, passed in as functionListName and returned unchanged by
 * GetLabel.
 */
using System;
using System.Diagnostics;

[AttributeUsage(AttributeTargets.Field)]
internal sealed class FieldLabelAttribute : Attribute
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly string label;

	public FieldLabelAttribute(string functionListName)
	{
		label = functionListName;
	}

	public string GetLabel()
	{
		return label;
	}
}
