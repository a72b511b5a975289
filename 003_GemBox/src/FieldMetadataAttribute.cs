/*
 * Attaches a flag name and a FontInfo descriptor to a field, at most one per field. Equality
 * compares the name with string equality and the descriptor with FontInfo's == operator. The hash
 * combines both values.
 */
#pragma warning disable
using System;

[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
internal sealed class FieldMetadataAttribute : Attribute, IEquatable<FieldMetadataAttribute>
{
	/// <summary>
	/// Builds the descriptor from the four strings, passing null as the FontInfo's last argument.
	/// </summary>
	public FieldMetadataAttribute(string flagName, string name, string localName, string remoteName, string defaultValue) : this(flagName, new FontInfo(name, localName, remoteName, defaultValue, null))
	{
	}

	public FieldMetadataAttribute(string flagName, FontInfo flag)
	{
		this.name = flagName;
		this.descriptor = flag;
	}

	public string GetName()
	{
		return this.name;
	}

	public FontInfo GetDescriptor()
	{
		return this.descriptor;
	}

	public override bool Equals(object obj)
	{
		FieldMetadataAttribute other = obj as FieldMetadataAttribute;
		return other != null && this.Equals(other);
	}

	public bool Equals(FieldMetadataAttribute other)
	{
		// Reference-equal instances match at once, and a null other never matches.
		return this == other || (other != null && this.GetName() == other.GetName() && this.GetDescriptor() == other.GetDescriptor());
	}

	public override int GetHashCode()
	{
		return HashBuilder.Combine<int, int>(HashCodeExtensions.SafeHashCode<string>(this.GetName()), this.GetDescriptor().GetHashCode());
	}

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly string name;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly FontInfo descriptor;
}
