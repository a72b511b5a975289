/*
 * Attaches a name string to a property, readable through GetLookupName. It applies only to
 * properties and is not inherited by overriding members.
 */
#nullable disable

using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
[AttributeUsage(AttributeTargets.Property, Inherited = false)]
internal sealed class LookupNameAttribute : Attribute
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly string m_name;

	public LookupNameAttribute(string name)
	{
		m_name = name;
	}

	public string GetLookupName()
	{
		return m_name;
	}
}
