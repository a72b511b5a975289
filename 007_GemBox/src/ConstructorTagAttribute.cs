/*
 * Marker attribute for constructors only; it carries no data and is excluded from coverage.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
[AttributeUsage(AttributeTargets.Constructor)]
internal sealed class ConstructorTagAttribute : Attribute
{
	public ConstructorTagAttribute()
	{
	}
}
