/*
 * An attribute for properties that may be applied more than once and is not inherited. It stores
 * the Type given to its constructor and returns it from GetTargetType.
 */
using System;
using System.Diagnostics;

[AttributeUsage(AttributeTargets.Property, AllowMultiple = true, Inherited = false)]
[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
sealed class TargetTypeAttribute : Attribute
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Type targetType;
	public TargetTypeAttribute(Type targetType)
	{
		this.targetType = targetType;
	}
	public Type GetTargetType()
	{
		return this.targetType;
	}
}
