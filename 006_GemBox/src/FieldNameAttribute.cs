/*
 * Marks a field with a name and an optional flag that defaults to false. A null name makes
 * IsUnnamed return true.
 */
using System;
using System.Diagnostics;

[AttributeUsage(AttributeTargets.Field)]
internal sealed class FieldNameAttribute : Attribute
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly string name;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly bool optional;
	#region Constructors

	public FieldNameAttribute(string name, bool optional = false)
	{
		this.name = name;
		this.optional = optional;
	}
	#endregion

	#region Methods

	public string GetName() =>
		this.name;

	public bool IsUnnamed() =>
		this.GetName() is null;

	public bool IsOptional() =>
		this.optional;
	#endregion
}
