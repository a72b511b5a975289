/*
 * Color value that paints with a pattern instead of numeric components, so it reports zero
 * components and NaN for any index. When moved to another document or through a copier, it rebinds
 * its pattern.
 */
using System.Diagnostics;

using GemBox.Pdf.Content.Patterns;

sealed class PdfPatternPaint : ColorValue4
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly PdfPattern _pattern;

	internal PdfPatternPaint(PdfPattern pattern)
	{
		_pattern = pattern;
	}

	public override PdfPattern __nad152c5d8e750cbc533efadb()
	{
		return _pattern;
	}
	
	public override int GetCount()
	{
		return 0;
	}
	
	protected override double GetComponent(int propertyIndex)
	{
		return double.NaN;
	}
	
	internal override ColorValue4 ResolveForDocument(GemBox.Pdf.PdfDocument document)
	{
		PdfPattern pattern = _pattern.blhg(document);
		
		// A new wrapper is built only when rebinding returns a different pattern object; otherwise
		// this instance is reused.
		if(pattern != _pattern)
			return new PdfPatternPaint(pattern);
		
		return this;
	}
	
	internal override ColorValue4 ResolveForContext(PdfDocumentCopier copier)
	{
		// Unlike ResolveForDocument, this always builds a new wrapper around the copied pattern.
		return new PdfPatternPaint(_pattern.blhh(copier));
	}
}
