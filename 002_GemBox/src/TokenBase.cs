/*
 * Abstract base that pairs a PlatformId with a ushort start and end index. Subclasses must map
 * code points to glyph indices through the try pattern and enumerate their indices. The
 * parameterless constructor leaves all three fields at their default values.
 */
using System.Collections.Generic;

internal abstract class TokenBase 
{
	private readonly PlatformId source;
	private readonly ushort startIndex;
	private readonly ushort endIndex;
	
	public abstract bool TryGetGlyphIndex(CodePoint codePoint, out ushort glyphIndex);

	public abstract IEnumerable<int> EnumerateIndices();
	
	public TokenBase()
	{
	}
	
	public TokenBase(PlatformId source, ushort startIndex, ushort endIndex)
	{
		this.source = source;
		this.startIndex = startIndex;
		this.endIndex = endIndex;
	}
	
	public ushort GetEndIndex()
	{
		return this.endIndex;
	}
	
	public PlatformId GetSource()
	{
		return this.source;
	}
	
	public ushort GetStartIndex()
	{
		return this.startIndex;
	}
}
