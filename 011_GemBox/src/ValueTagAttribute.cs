using System;
using System.Buffers.Binary;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using GemBox.Presentation;

[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
[AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Field)]
internal sealed class ValueTagAttribute : Attribute
{
	public ValueTagAttribute(string name)
	{
		this.tag = name;
		this.arguments = Array.Empty<object>();
	}

	public ValueTagAttribute(string name, params object[] arguments)
	{
		this.tag = name;
		this.arguments = arguments;
	}

	public string GetTag()
	{
		return this.tag;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public object[] Arguments
	{
		get
		{
			return this.arguments;
		}
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly string tag;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly object[] arguments;
}
