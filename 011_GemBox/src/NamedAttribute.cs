using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Runtime.CompilerServices;
using GemBox.Presentation;

[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
internal abstract class NamedAttribute : Attribute
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly string name;

	protected NamedAttribute(string name)
	{
		this.name = name;
	}

	public string GetName()
	{
		return name;
	}
}
