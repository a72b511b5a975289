/*
 * An attribute that can be placed several times on almost any code element and is not inherited.
 * It passes its message to the base class, keeps an optional label fixed at construction, and has
 * a Comment that can be changed at any time.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Module | AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Interface, AllowMultiple = true, Inherited = false)]
[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
internal sealed class AnnotationAttribute : AttributeBase
{
	/// <summary>
	/// Set only by the two-argument constructor; it stays null when the one-argument constructor is
	/// used.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly string? label;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string? comment;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public string? Comment
	{
		get
		{
			return comment;
		}
		set
		{
			comment = value;
		}
	}

	public AnnotationAttribute(string message)
		: base(message)
	{
	}

	public AnnotationAttribute(string message, string? paramName)
		: base(message)
	{
		label = paramName;
	}

	public string? GetLabel()
	{
		return label;
	}
}
