using System;
using System.Diagnostics;
using System.IO;


[AttributeUsage(AttributeTargets.Field)]
internal sealed class OptionalIntAttribute : Attribute
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int? value;

	public OptionalIntAttribute(int value)
	{
		this.value = value;
	}

	public OptionalIntAttribute()
	{
	}

	/// <summary>
	/// Throws when created with the parameterless constructor; check HasNoValue first.
	/// </summary>
	public int GetValue()
	{
		return value.Value;
	}

	public bool HasNoValue()
	{
		return !value.HasValue;
	}
}
