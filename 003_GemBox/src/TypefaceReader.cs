/*
 * Typeface subclass that records pairs of glyph keys in keyMap and builds its segment lookup table
 * and byte ranges from them, with fallback turned off.
 */
using System.Diagnostics;
using System.Linq;
using System.Collections.Generic;

using System.IO;

internal sealed class TypefaceReader : TypefaceBase
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Dictionary<GlyphKey, GlyphKey> keyMap;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int cachedIndex0 = -1;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int cachedIndex1 = -1;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int cachedIndex2 = -1;
	#region Construction
	internal TypefaceReader(Stream stream, ByteCodeMap byteCodeMap, dje_zX6YKES8R2ND7PS7GHYMBN9ESV4QLPXBH277LX8BB_ejd source) : base(stream, byteCodeMap, source) { }
	#endregion
	#region Properties
	[System.Runtime.CompilerServices.SpecialName]
	protected override bool ShouldUseFallback()
	{
		return false;
	}
	#endregion
	#region Implementation
	protected override void Initialize()
	{
		base.Initialize();
		keyMap = new Dictionary<GlyphKey, GlyphKey>();
	}

	protected override SegmentLookupTable __n806a88acca2eb69e9e06ed97()
	{
		// Each key and each value is reduced to its segment; two keys with the same segment make
		// ToDictionary throw ArgumentException.
		return new ByteCodeMap((ByteCodeMap) bgzp(), __n01ddadda252e7c4e2ed799f3(), keyMap.ToDictionary(k => k.Key.GetSegment(), k => k.Value.GetSegment()));
	}
	
	protected override ByteRange[] __n01ddadda252e7c4e2ed799f3()
	{
		var vbProject = base.__n01ddadda252e7c4e2ed799f3();
		// A default is chosen only when both the base and bgzp() give nothing, and it depends on
		// the length of the first key enumerated.
		if (vbProject == null && bgzp() == null)
		{
			var codePage = 2;
			foreach (var key in keyMap.Keys)
			{
				codePage = key.GetLength();
				break;
			}
			
			// An empty map keeps 2 and picks aqgf(), while a first key of length 4 picks aqge().
			vbProject = codePage == 2 ? 
				FeatureSets.aqgf() :
				FeatureSets.aqge();
		}
		
		return vbProject;
	}
	#endregion
}
