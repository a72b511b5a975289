/*
 * Bundles four values built together so they can be returned as one object. The constructor calls
 * MakeDeep on the FontDescriptor3's dictionary before storing it, and each getter returns the
 * stored reference.
 */
using System.Collections.Generic;

internal sealed class GlyphMapResult
{
	private readonly SampledCurve3 colorSpace;
	private readonly Dictionary<char, double> lookupTable;
	private readonly FontDescriptor3 resources;
	private readonly EncodingMap2 graphicsState;

	public GlyphMapResult(SampledCurve3 l, Dictionary<char, double> ls, FontDescriptor3 ux, EncodingMap2 uy)
	{
		ux.GetDictionary().MakeDeep();

		this.colorSpace = l;
		this.lookupTable = ls;
		this.resources = ux;
		this.graphicsState = uy;
	}

	public SampledCurve3 GetColorSpace()
	{
		return this.colorSpace;
	}

	public Dictionary<char, double> GetLookupTable()
	{
		return this.lookupTable;
	}

	public FontDescriptor3 GetResources()
	{
		return this.resources;
	}

	public EncodingMap2 GetGraphicsState()
	{
		return this.graphicsState;
	}
}
