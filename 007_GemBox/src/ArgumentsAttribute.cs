/*
 * Attribute for properties, fields and parameters that carries a description string, returned by
 * GetName, and an argument array, returned by Arguments. It is hidden from the debugger and
 * excluded from code coverage.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter)]
internal sealed class ArgumentsAttribute : Attribute
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly string description;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly object[] args;

	public ArgumentsAttribute(string description)
	{
		this.description = description;
		// The description-only constructor stores an empty array, so Arguments does not return
		// null for attributes built this way.
		this.args = Array.Empty<object>();
	}

	public ArgumentsAttribute(string description, params object[] args)
	{
		this.description = description;
		this.args = args;
	}

	public string GetName() => description;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public object[] Arguments { get { return args; } }
}
