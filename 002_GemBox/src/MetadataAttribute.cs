/*
 * Attribute carrying one string fixed at construction and returned by GetPayload, plus an optional
 * settable Description. It can be placed on nearly any target, is not inherited, and is excluded
 * from coverage and debugger stepping.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;

[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
[AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Event | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Module | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Interface | AttributeTargets.Delegate | AttributeTargets.Class | AttributeTargets.Assembly, Inherited = false)]
internal sealed class MetadataAttribute : Attribute
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly string payload;

	/// <summary>
	/// Stays null until Description is assigned.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string description;

	public MetadataAttribute(string text)
	{
		payload = text;
	}

	public string GetPayload()
	{
		return payload;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public string Description
	{
		get
		{
			return description;
		}
		set
		{
			description = value;
		}
	}
}
