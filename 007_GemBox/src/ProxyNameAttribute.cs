/*
 * Attribute for classes, constructors or methods, not inherited, that carries a required name
 * passed to the constructor and an optional Description settable as a named argument;
 * GetAttributeName returns the name.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

[DebuggerNonUserCode]
[ExcludeFromCodeCoverage]
[AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Class | AttributeTargets.Method, Inherited = false)]
internal sealed class ProxyNameAttribute : Attribute
{
	public ProxyNameAttribute(string name)
	{
		this.name = name;
	}

	public string GetAttributeName()
	{
		return this.name;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public string Description
	{
		get
		{
			return this.description;
		}
		set
		{
			this.description = value;
		}
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly string name;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string description;
}
