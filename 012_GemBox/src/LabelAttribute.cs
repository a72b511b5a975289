/*
 * A field attribute that stores one label string given at construction and returns it through
 * GetLabel.
 */
using System;

[System.AttributeUsage(System.AttributeTargets.Field)]
internal sealed class LabelAttribute : System.Attribute
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly string label;

	public LabelAttribute(string label)
	{
		this.label = label;
	}

	public string GetLabel()
	{
		return label;
	}
}
