/*
 * Attribute carrying a name, kept by its base class, and an optional string value, and can be
 * applied several times to one target.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
[AttributeUsage(AttributeTargets.Module | AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Interface | AttributeTargets.Assembly, AllowMultiple = true, Inherited = false)]
internal sealed class TagAttribute : TagAttributeBase
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly string value;

	/// <summary>
	/// The value stays null with this constructor, so GetValue returns null.
	/// </summary>
	public TagAttribute(string name)
		: base(name)
	{
	}

	public TagAttribute(string name, string value)
		: base(name)
	{
		this.value = value;
	}

	public string GetValue()
	{
		return value;
	}
}
