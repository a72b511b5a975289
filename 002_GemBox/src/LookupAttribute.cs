using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Constructor | AttributeTargets.Method, Inherited = false)]
internal sealed class LookupAttribute : global::System.Attribute
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly global::System.String value;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private global::System.String description;
	public LookupAttribute(global::System.String value)
	{
		this.value = value;
	}
	public global::System.String GetValue()
	{
		return this.value;
	}
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public global::System.String Description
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
}
