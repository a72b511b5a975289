/*
 * Groups eleven public lists of drawing data, each item a tuple of brushes, strokes, geometry,
 * glyph runs, transforms, images or shading; no list is created here, so every field is null until
 * assigned.
 */
using System.Collections.Generic;
using System.Numerics;
using GemBox.Pdf.Content;

internal sealed class ContentResourceLists {
	public List<(Brush4, Stroke, PreciseRect)> RectangleFills;
	public List<(Brush4, Stroke, PathGeometry4)> PatternFills;
	public List<(GlyphRun4, Matrix3x2, Stroke)> TransformedBrushes;
	public List<(ImageSource3, PreciseRect)> Images;
	public List<Matrix3x2> Transforms;
	public List<PreciseRect> Colors;
	public List<PathGeometry4> Patterns;
	public List<(GlyphRun4, Matrix3x2)> GlyphRuns;
	public List<(int, int)> IndexPairs;
	public List<(PdfShadingContent, PdfPoint, bool)> ShadingDraws;
	public List<(BlendMode, MaskedPaint)> ResourceEntries;
}
