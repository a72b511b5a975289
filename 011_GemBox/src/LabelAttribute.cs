/*
 * Attaches a name and an optional description to any code element. Because of
 * Conditional("DEBUG"), uses are kept only in builds that define DEBUG, and only one may be
 * applied per target.
 */
using System;
using System.Diagnostics;

[AttributeUsage(AttributeTargets.All, AllowMultiple=false, Inherited=false)]
[Conditional("DEBUG")]
internal sealed class LabelAttribute : Attribute
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly string name;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly string description;

	public LabelAttribute(string name, string description = null)
	{
		this.name = name;
		this.description = description;
	}

	public string GetName()
	{
		return name;
	}

	public string GetDescription()
	{
		return description;
	}
}
