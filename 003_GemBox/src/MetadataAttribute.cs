/*
 * An attribute for classes, constructors and methods, not inherited by subclasses. It holds a text
 * fixed at construction, read back through GetTag, and a settable Description that starts out
 * null.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

[AttributeUsage(AttributeTargets.Class | AttributeTargets.Constructor | AttributeTargets.Method, Inherited = false)]
[DebuggerNonUserCode]
[ExcludeFromCodeCoverage]
internal sealed class MetadataAttribute : Attribute
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly string tag;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string description;

	public MetadataAttribute(string ruleText)
	{
		tag = ruleText;
	}

	public string GetTag()
	{
		return tag;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public string Description
	{
		get { return description; }
		set { description = value; }
	}
}
