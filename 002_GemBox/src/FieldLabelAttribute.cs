/*
 * Marks a field with a name and an Identifier, and compares and hashes attributes by both values.
 */
using System;
using System.Diagnostics;

[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
internal sealed class FieldLabelAttribute : Attribute, IEquatable<FieldLabelAttribute>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly string name;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Identifier details;

	/// <summary>
	/// The four strings become an Identifier whose fifth part is null.
	/// </summary>
	public FieldLabelAttribute(string name, string first, string second, string third, string fourth)
		: this(name, new Identifier(first, second, third, fourth, null))
	{
	}

	public FieldLabelAttribute(string name, Identifier details)
	{
		this.name = name;
		this.details = details;
	}

	public string GetName()
	{
		return name;
	}

	public Identifier GetDetails()
	{
		return details;
	}

	public override bool Equals(object obj)
	{
		FieldLabelAttribute other = obj as FieldLabelAttribute;
		return other != null && Equals(other);
	}

	public bool Equals(FieldLabelAttribute other)
	{
		// Names compare by string value; details use the Identifier == operator, which is
		// reference equality unless Identifier overloads it.
		return this == other
			|| other != null && GetName() == other.GetName() && GetDetails() == other.GetDetails();
	}

	public override int GetHashCode()
	{
		// The name goes through GetSafeHashCode, while the details hash is taken directly.
		return HashCode.Combine(EqualityExtensions.GetSafeHashCode(GetName()), GetDetails().GetHashCode());
	}
}
