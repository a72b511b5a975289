using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;

internal sealed class BoolValue
{
	private readonly bool value;

	private BoolValue(bool value)
	{
		this.value = value;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly BoolValue False = new BoolValue(false);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly BoolValue True = new BoolValue(true);

	public bool GetValue()
	{
		return value;
	}

	public override string ToString()
	{
		return string.Format(null, ResourceStrings.GetString(-1864716599), GetValue());
	}
}
