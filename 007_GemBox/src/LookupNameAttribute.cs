/*
 * An attribute for classes, constructors and methods that carries a name fixed in the constructor
 * and read with GetName, plus an optional settable Hint. Derived members do not inherit it.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Constructor | AttributeTargets.Method, Inherited = false)]
sealed class LookupNameAttribute : Attribute
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly string name;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string hint;

	public LookupNameAttribute(string name)
	{
		this.name = name;
	}

	public string GetName() => name;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public string Hint
	{
		get => hint;
		set => hint = value;
	}
}
