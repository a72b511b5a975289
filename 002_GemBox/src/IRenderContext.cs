/*
 * Holds the state for one rendering pass over a PdfDocument: the options it was built with, plus
 * caches that are created on first use and shared by the page renderer. These caches hold rendered
 * images, shading images, object documents, a font resolver, recorded drawings and sampled
 * function tables. The constructor registers the instance as the document's ActiveRenderContext,
 * and Dispose releases the cached images, documents and font resolver and then clears that
 * registration. Recordings are looked up with FindObject and created with AddObject. Function
 * samples from all functions share one byte buffer and are addressed by offset.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using GemBox.Pdf;
using GemBox.Pdf.Content;
using GemBox.Pdf.Content.Patterns;
using GemBox.Pdf.Objects;

internal sealed partial class IRenderContext : IDisposable, TextContent2
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly PdfDocument document;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly SaveOptions saveOptions;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly FontTableKind? fontTableKind;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly bool allowFontSubstitution;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly RenderingMode renderingMode;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly BoxKind defaultMode;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly bool isPreview;

	/// <summary>
	/// Created by the first AddObject call; until then FindObject returns null for every key.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Dictionary<PageRenderKey, RecordedDrawing> recordedDrawings;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Dictionary<PdfBasicObject, PdfDocument> objectDocuments;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private FontFaceResolver fontResolver;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ContentResourceLists resourceLists;

	/// <summary>
	/// Start index of each function's 256 samples within functionSamples, so each function is
	/// sampled only once per context.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Dictionary<FunctionEvaluator, int> functionOffsets;

	/// <summary>
	/// A single growing byte buffer holding the sample tables of every function, laid end to end.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ValueList<byte> functionSamples;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private FontFileRef2 fontFileRef;

	public IRenderContext(PdfDocument document, SaveOptions saveOptions, RenderingMode renderingMode, FontTableKind? fontTableKind = null, BoxKind defaultMode = BoxKind.Screen, bool allowFontSubstitution = true, bool isPreview = false)
	{
		this.document = document;
		this.saveOptions = saveOptions;
		this.renderingMode = renderingMode;
		this.fontTableKind = fontTableKind;
		this.defaultMode = defaultMode;
		this.allowFontSubstitution = allowFontSubstitution;
		this.isPreview = isPreview;
		// Registers this context with the document so other code can reach it; Dispose sets the
		// property back to null.
		this.document.ActiveRenderContext = this;
	}

	public RenderingMode GetRenderingMode()
	{
		return renderingMode;
	}

	public BoxKind GetDefaultMode()
	{
		return defaultMode;
	}

	public bool IsPreview()
	{
		return isPreview;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public DocumentFlagScope Catalog => document.FlagScope;

	/// <summary>
	/// Created on first access; Dispose disposes every image left in it.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public Dictionary<PdfImageContent.ImageCacheKey, PdfImageContent.RenderedImageData> ImageCache => imageCache ?? (imageCache = new Dictionary<PdfImageContent.ImageCacheKey, PdfImageContent.RenderedImageData>());

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public Dictionary<(PdfShading, PdfRect, bool, int, int), PdfImageContent.RenderedImageData> ShadingImageCache => shadingImageCache ?? (shadingImageCache = new Dictionary<(PdfShading, PdfRect, bool, int, int), PdfImageContent.RenderedImageData>());

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public Dictionary<PdfBasicObject, PdfDocument> ObjectDocuments => objectDocuments ?? (objectDocuments = new Dictionary<PdfBasicObject, PdfDocument>());

	/// <summary>
	/// Builds the FontFaceResolver once from the document, save options, font table kind and
	/// substitution flag, and returns the same instance afterwards. Dispose disposes it.
	/// </summary>
	public FontFaceResolver GetObjectWriter()
	{
		return fontResolver ?? (fontResolver = new FontFaceResolver(document, saveOptions, fontTableKind, allowFontSubstitution, false));
	}

	/// <summary>
	/// Disposes the non-null values of each cache that was created, then the font resolver and the
	/// shading images, and finally detaches from the document.
	/// </summary>
	public void Dispose()
	{
		if (imageCache != null)
		{
			foreach (PdfImageContent.RenderedImageData image in imageCache.Values)
			{
				image?.Dispose();
			}
		}
		if (objectDocuments != null)
		{
			foreach (PdfDocument objectDocument in objectDocuments.Values)
			{
				objectDocument?.Dispose();
			}
		}
		fontResolver?.Dispose();
		if (shadingImageCache != null)
		{
			foreach (PdfImageContent.RenderedImageData shadingImage in shadingImageCache.Values)
			{
				shadingImage?.Dispose();
			}
		}
		document.ActiveRenderContext = null;
	}

	public void DrawPage(int pageIndex, DrawingContext3 context, DrawingSurfaceBase surface)
	{
		ContentRenderer.RenderPage(document.Pages[pageIndex], context, this, surface);
	}

	public RecordedDrawing FindObject(PageRenderKey key)
	{
		if (recordedDrawings == null)
		{
			return null;
		}
		if (recordedDrawings.TryGetValue(key, out var drawing))
		{
			return drawing;
		}
		return null;
	}

	/// <summary>
	/// All recordings share one ContentResourceLists. Dictionary.Add throws on a key that is
	/// already recorded, so callers check FindObject first.
	/// </summary>
	public RecordedDrawing.RecordingContext AddObject(PageRenderKey key, out RecordedDrawing drawing)
	{
		drawing = new RecordedDrawing(key, resourceLists ?? (resourceLists = new ContentResourceLists()));
		(recordedDrawings ?? (recordedDrawings = new Dictionary<PageRenderKey, RecordedDrawing>())).Add(key, drawing);
		return drawing.CreateRecorder();
	}

	/// <summary>
	/// Returns a 256-byte window into the shared sample buffer. For example, the first function is
	/// stored at offset 0 and the second at 256, and asking for the first again returns offset 0
	/// without resampling it. A null function gets an empty slice at the buffer's current end.
	/// </summary>
	public Slice2<byte> GetFunctionData(FunctionEvaluator function)
	{
		ValueList<byte> samples = functionSamples ?? (functionSamples = new ValueList<byte>());
		int offset = samples.Count;
		if (function == null)
		{
			return new Slice2<byte>(samples, offset, 0);
		}
		if (!(functionOffsets ?? (functionOffsets = new Dictionary<FunctionEvaluator, int>())).TryGetValue(function, out offset))
		{
			// The new samples are appended at the current end, so the offset is taken before
			// BuildFunctionSamples grows the list.
			offset = samples.Count;
			BuildFunctionSamples(function);
			functionOffsets.Add(function, offset);
		}
		return new Slice2<byte>(samples, offset, 256);
	}

	/// <summary>
	/// Evaluates the function at 256 evenly spaced byte inputs, each converted to a unit value, and
	/// appends the outputs as bytes. One stack buffer of two doubles holds the single input and the
	/// single output.
	/// </summary>
	private void BuildFunctionSamples(FunctionEvaluator function)
	{
		ValueList<byte> samples = functionSamples;
		samples.Reserve(256);
		Span<double> buffer = stackalloc double[2];
		Span<double> input = buffer.Slice(0, 1);
		Span<double> output = buffer.Slice(1);
		Exception error;
		for (int i = 0; i < 256; i++)
		{
			input[0] = Brush4.ToUnit((byte)i);
			if (!function.TryValidate(input, output, out error))
			{
				samples.Add(Brush4.FromUnit(output[0]));
			}
		}
	}

	/// <summary>
	/// Created once. It records only whether a font table kind was supplied.
	/// </summary>
	FontFileRef2 TextContent2.CreateHandle()
	{
		return fontFileRef ?? (fontFileRef = new FontFileRef2(fontTableKind.HasValue));
	}
}
