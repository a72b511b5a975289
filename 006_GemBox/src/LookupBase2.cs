using System;

/// <summary>
///   <para>Provides a mapping of character codes to glyph IDs.</para>
/// </summary>
internal class LookupBase2
{
	public LookupBase2()
	{
	}

	/// <summary>
	///   <para>Gets an empty mapping.</para>
	/// </summary>
	public static readonly LookupBase2 Empty = new LookupBase2();

	/// <summary>
	///   <para>Gets if this mapping has no entries.</para>
	/// </summary>
	public virtual bool IsEmpty() => false;

	/// <summary>
	/// The base mapping has no entries: every lookup fails with glyph 0.
	/// </summary>
	public virtual bool TryGetGlyphId(int code, out int glyphId)
	{
		glyphId = 0;
		return false;
	}

	/// <summary>
	/// Reverse lookup is not available on the base mapping; subclasses have to supply it.
	/// </summary>
	public virtual bool TryGetCode(int glyphId, out int code) => throw new NotSupportedException();
}
