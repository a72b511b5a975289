/*
 * Wraps a PDF shading, clipped to its bounds, as a transformable drawable. Draw builds its own
 * ContentRenderer, and Render uses one supplied by the caller. Both clip to the bounds, push a
 * blend layer when one is needed, draw the shading, and pop that layer. Equality and hashing are
 * based on the shading core, appearance, bounds and rounded transform, so equal drawables can
 * share cache entries.
 */
using System;
using System.Diagnostics;
using System.Numerics;
using GemBox.Pdf.Content;
internal sealed class ShadingDrawable : TransformedDrawable, IEquatable<ShadingDrawable>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly PdfShadingContent shadingContent;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly PdfRect bounds;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly IRenderContext renderContext;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly DrawingSurfaceBase surface;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly BrushBounds brushBounds;

	public ShadingDrawable(PdfShadingContent shadingContent, PdfRect bounds, IRenderContext renderContext, DrawingSurfaceBase surface)
		: this(shadingContent, bounds, renderContext, surface, GetBrushBounds(shadingContent), default(Matrix3x2))
	{
	}

	private ShadingDrawable(PdfShadingContent shadingContent, PdfRect bounds, IRenderContext renderContext, DrawingSurfaceBase surface, BrushBounds brushBounds, Matrix3x2 transform)
		: base(transform)
	{
		this.shadingContent = shadingContent;
		this.bounds = bounds;
		this.renderContext = renderContext;
		this.surface = surface;
		this.brushBounds = brushBounds;
	}

	/// <summary>
	/// Always marks the shading as rasterized, and adds HasNonDefaultBlendMode only when the
	/// content reports transparency with a blend mode.
	/// </summary>
	private static BrushBounds GetBrushBounds(PdfShadingContent shadingContent)
	{
		BrushBounds result = BrushBounds.HasRasterizedShading;
		if (shadingContent.TryGetTransparency(out _, out _, out _, out bool hasBlendMode, out _, out _) && hasBlendMode)
		{
			result |= BrushBounds.HasNonDefaultBlendMode;
		}
		return result;
	}

	public override BrushBounds CreateNode()
	{
		return brushBounds;
	}

	/// <summary>
	/// Returns a new instance with the same content and the already computed brush bounds; this
	/// instance is left unchanged.
	/// </summary>
	public override TransformedDrawable WithTransform(Matrix3x2 transform)
	{
		return new ShadingDrawable(shadingContent, bounds, renderContext, surface, brushBounds, transform);
	}

	public override DoubleSize Size => bounds.Size.ToDoubleSize();

	public override void Draw(DrawingContext3 context)
	{
		PdfRect rect = bounds;
		// The renderer's origin is the bounds' left-top corner, so converting the bounds relative
		// to that same corner yields a clip rectangle starting at the origin with the bounds'
		// size.
		ContentRenderer renderer = new ContentRenderer(rect.LeftTop, context, renderContext, surface, null, Transform);
		rect = bounds;
		PdfRect origin = bounds;
		PreciseRect clip = rect.ToDrawing(origin.LeftTop);
		renderer.ClipToRect(in clip);
		bool layerPushed = renderer.TryApplyBlendMode(shadingContent);
		renderer.DrawShading(shadingContent, false, true, true);
		// A layer is popped only when TryApplyBlendMode pushed one, which keeps the context's
		// layer stack balanced.
		if (layerPushed)
		{
			context.PopLayer();
		}
	}

	public override void Render(ContentRenderer renderer, DrawingContext3 context, PreciseRect clipBounds, PreciseRect targetBounds, FontStyle4? style)
	{
		PdfRect rect = bounds;
		PdfRect origin = bounds;
		PreciseRect clip = rect.ToDrawing(origin.LeftTop);
		renderer.ClipToRect(in clip);
		bool layerPushed = renderer.TryApplyBlendMode(shadingContent);
		renderer.DrawShading(shadingContent, false, true, false);
		if (layerPushed)
		{
			context.PopLayer();
		}
	}

	public override bool Equals(ImageBase other)
	{
		return Equals(other as ShadingDrawable);
	}

	public bool Equals(ShadingDrawable other)
	{
		// Uses the same fields and the same rounded transform that GetHashCode combines, so equal
		// drawables hash alike.
		if (other != null && other.shadingContent.ShadingCore == shadingContent.ShadingCore && other.shadingContent.Appearance == shadingContent.Appearance && other.bounds == bounds)
		{
			return GetRoundedTransform() == other.GetRoundedTransform();
		}
		return false;
	}

	public override int GetHashCode()
	{
		return HashCode.Combine(shadingContent.ShadingCore, shadingContent.Appearance, bounds, GetRoundedTransform());
	}

	public override string ToString(string format, IFormatProvider formatProvider)
	{
		return string.Format(formatProvider, "Shading '{0}': {1}; {2}", shadingContent.ShadingCore, bounds, Transform);
	}
}
