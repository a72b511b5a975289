/*
 * Render layer that paints a single shading clipped to a rectangle. The public constructor derives
 * the render flags once from the shading. WithTransform copies every field into a new instance, so
 * the flags are never recomputed. Both drawing paths clip to the bounds, push a shading layer when
 * the canvas asks for one, draw, and then pop that layer. Equality and hashing use the shading's
 * source and geometry by reference, the bounds and the opacity, but not the transform.
 */
using System;

internal sealed class ClippedLayer : RenderLayer, System.IEquatable<ClippedLayer>
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly Shading shading;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly BoundingRect bounds;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly ResourceSet resources;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly DrawingSurfaceBase surface;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly RecordingMetadata metadata;

	public ClippedLayer(Shading shading, BoundingRect bounds, ResourceSet resources, DrawingSurfaceBase surface)
		: this(shading, bounds, resources, surface, ComputeMetadata(shading), default(System.Numerics.Matrix3x2))
	{
	}

	private ClippedLayer(Shading shading, BoundingRect bounds, ResourceSet resources, DrawingSurfaceBase surface, RecordingMetadata metadata, System.Numerics.Matrix3x2 transform)
		: base(transform)
	{
		this.shading = shading;
		this.bounds = bounds;
		this.resources = resources;
		this.surface = surface;
		this.metadata = metadata;
	}

	/// <summary>
	/// The result always includes HasRasterizedShading. HasNonDefaultBlendMode is added only when
	/// TryGetBlendState returns true and also reports a blend mode. The non-short-circuit &amp;
	/// still evaluates both sides, but hasBlendMode has already been assigned by the call.
	/// </summary>
	private static RecordingMetadata ComputeMetadata(Shading shading)
	{
		RecordingMetadata result = RecordingMetadata.HasRasterizedShading;
		bool hasBlendMode;
		SoftMask mask;
		DefaultBlendSource source;
		double alpha;
		bool isolated;
		bool knockout;
		if (shading.TryGetBlendState(out mask, out source, out alpha, out hasBlendMode, out isolated, out knockout) & hasBlendMode)
		{
			result |= RecordingMetadata.HasNonDefaultBlendMode;
		}
		return result;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override RecordingMetadata GetRenderFlags()
	{
		return metadata;
	}

	public override RenderLayer WithTransform(System.Numerics.Matrix3x2 transform)
	{
		return new ClippedLayer(shading, bounds, resources, surface, metadata, transform);
	}

	public override ImageSize Size
	{
		get
		{
			return bounds.GetSize().ToImageSize();
		}
	}

	public override void Draw(DrawingContext2 context)
	{
		BoundingRect rect = bounds;
		// Draw builds its own canvas, anchored at the bounds' origin and carrying the current
		// Transform. DrawClipped instead draws on the canvas it is given.
		DrawingCanvas canvas = new DrawingCanvas(rect.GetOrigin(), context, resources, surface, null, Transform);
		rect = bounds;
		DrawingCanvas target = canvas;
		BoundingRect originRect = bounds;
		ClipRegion clip = rect.ToClipRegion(originRect.GetOrigin());
		target.SetClip(in clip);
		// The pop must match the push. PopLayer is called only when PushShadingLayer returned
		// true; otherwise the context's layer stack would lose an entry that this layer did not
		// add.
		bool layerPushed = canvas.PushShadingLayer(shading);
		canvas.DrawShading(shading, false, true, true);
		if (layerPushed)
		{
			context.PopLayer();
		}
	}

	public override void DrawClipped(DrawingCanvas canvas, DrawingContext2 context, ClipRegion outerClip, ClipRegion innerClip, AxisFlags? flags)
	{
		DrawingCanvas target = canvas;
		BoundingRect rect = bounds;
		BoundingRect originRect = bounds;
		ClipRegion clip = rect.ToClipRegion(originRect.GetOrigin());
		target.SetClip(in clip);
		bool layerPushed = canvas.PushShadingLayer(shading);
		// This is the same sequence as Draw, except that the last DrawShading argument is false
		// here.
		canvas.DrawShading(shading, false, true, false);
		if (layerPushed)
		{
			context.PopLayer();
		}
	}

	public override bool Equals(DrawableElement other)
	{
		ClippedLayer layer = other as ClippedLayer;
		return layer != null && Equals(layer);
	}

	public bool Equals(ClippedLayer other)
	{
		// This is kept consistent with GetHashCode, which combines the same four values.
		return other != null && (object)other.shading.Source == (object)shading.Source && (object)other.shading.Geometry == (object)shading.Geometry && other.bounds == bounds && GetOpacity() == other.GetOpacity();
	}

	public override int GetHashCode()
	{
		return HashBuilder.Combine(shading.Source, shading.Geometry, bounds, GetOpacity());
	}

	public override string ToString(string format, System.IFormatProvider provider)
	{
		return string.Format(provider, "PathBlock [Form={0}, Offset={1}, Extrema={2}]", shading.Source, bounds, Transform);
	}
}
