/*
 * Binary-table, vector and raster helpers. ChildRecordList reads a count, then 16-bit offsets
 * relative to its own start, then one Rule per offset. GraphicsStateCache hands out lazily made
 * accessors that share one IShapeFormat, and copies format state between shapes, remapping color
 * when the schemes differ. ClipPathPainter lays out a geometry, clips to its paintable paths and
 * strokes or fills each one. GaussianKernels builds normalized blur and sharpen kernels, and
 * OwnedMemoryList turns canvas figures into closed point loops in rented memory that it frees on
 * Dispose.
 */
using System;
using System.Buffers;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
internal sealed class ChildRecordList
{
	private readonly Rule[] records;

	private ChildRecordList(Rule[] records)
	{
		this.records = records;
	}

	public Rule[] GetRecords()
	{
		return records;
	}

	public static ChildRecordList Read(ByteReader reader, long offset)
	{
		reader.Seek(offset, System.IO.SeekOrigin.Begin);
		// The count is followed by that many 16-bit offsets, each relative to offset: an entry of
		// 16 locates a record at offset + 16. A count of 0 gives an empty array.
		ushort count = reader.ReadUInt16();
		// The offsets use pooled memory that the finally block returns, even when a Rule fails to
		// read.
		PooledBuffer<ushort> buffer = new PooledBuffer<ushort>(count);
		try
		{
			System.Span<ushort> offsets = buffer.GetSpan();
			reader.ReadUInt16Array(offsets);
			Rule[] items = new Rule[(int)count];
			for (int index = 0; index < items.Length; index++)
			{
				items[index] = Rule.Read(reader, offset + offsets[index]);
			}
			ChildRecordList list = new ChildRecordList(items);
			return list;
		}
		finally
		{
			buffer.Dispose();
		}
	}
}
/// <summary>
/// Every accessor wraps the same format, so a change made through one is seen by the others.
/// Getters create each accessor once and then reuse it. Setters keep the cached accessor and copy
/// the given one's state into the format.
/// </summary>
internal sealed class GraphicsStateCache
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly IShapeFormat format;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private FillStateAccessor fill;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private LineStateAccessor stroke;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private PathStateAccessor text;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private StyleWrapper image;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private ShadingAccessor shading;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private ExtensionAccessor ext;

	internal GraphicsStateCache(IShapeFormat format)
	{
		this.format = format;
	}

	public FillStateAccessor GetFill()
	{
		return fill ?? (fill = new FillStateAccessor(format));
	}

	public void SetFill(FillStateAccessor value)
	{
		FillStateAccessor.CopyState(format, value);
	}

	public LineStateAccessor GetStroke()
	{
		return stroke ?? (stroke = new LineStateAccessor(format));
	}

	public void SetStroke(LineStateAccessor value)
	{
		LineStateAccessor.CopyState(format, value);
	}

	public PathStateAccessor GetText()
	{
		return text ?? (text = new PathStateAccessor(format));
	}

	public void SetText(PathStateAccessor value)
	{
		PathStateAccessor.CopyState(format, value);
	}

	public StyleWrapper GetImage()
	{
		return image ?? (image = new StyleWrapper(format));
	}

	public void SetImage(StyleWrapper value)
	{
		StyleWrapper.Assign(format, value);
	}

	public ShadingAccessor GetShading()
	{
		return shading ?? (shading = new ShadingAccessor(format));
	}

	public void SetShading(ShadingAccessor value)
	{
		ShadingAccessor.CopyState(format, value);
	}

	internal ExtensionAccessor GetExt()
	{
		return ext ?? (ext = new ExtensionAccessor(format));
	}

	internal void SetExt(ExtensionAccessor value)
	{
		ExtensionAccessor.CopyState(format, value);
	}

	/// <summary>
	/// A null source resets only the fill format to LineData.Empty. Visibility, gradient stops,
	/// shadow, auto-fit and text gradient keep their current values.
	/// </summary>
	internal static void CopyState(IShapeFormat target, IShapeFormat source)
	{
		if (source != null)
		{
			target.SetVisible(source.GetVisible());
			target.SetGradientStops(source.GetGradientStops());
			target.SetShadowVisible(source.GetShadowVisible());
			target.SetAutoFit(source.GetAutoFit());
			target.SetTextGradient(source.GetTextGradient());
			ColorScheme targetScheme = target.GetColorScheme();
			ColorScheme sourceScheme = source.GetColorScheme();
			LineData fillFormat;
			// When the schemes differ, the color is recreated through the mapping between the two
			// schemes instead of being shared. With the same scheme, EntryApplier runs on the
			// source before its color is taken as is.
			if (targetScheme != sourceScheme)
			{
				fillFormat = source.GetColor().Create(targetScheme.MapTo(sourceScheme));
			}
			else
			{
				EntryApplier.Apply(source);
				fillFormat = source.GetColor();
			}
			target.SetFillFormat(fillFormat);
		}
		else
		{
			target.SetFillFormat(LineData.Empty);
		}
	}

	internal static void CopyState(IShapeFormat target, GraphicsStateCache source)
	{
		// A null cache acts like a null format and clears the target's fill.
		CopyState(target, (source != null) ? source.format : null);
	}
}
internal sealed class ResourcePair
{
	private readonly ResourceHeader head;

	private readonly ResourceEntry[] items;

	/// <summary>
	/// Both values are kept by reference, and Items returns that same array.
	/// </summary>
	public ResourcePair(ResourceHeader head, ResourceEntry[] items)
	{
		this.head = head;
		this.items = items;
	}

	public ResourceHeader Head()
	{
		return head;
	}

	public ResourceEntry[] Items()
	{
		return items;
	}
}
internal class ClipPathPainter : ShapePainter
{
	private readonly ShapeGeometry geometry;

	private readonly Brush3 fill;

	protected readonly Pen stroke;

	protected readonly DrawingTransform settings;

	public ClipPathPainter(System.Func<ShapeGeometry> geometryFactory, Brush3 fill, Pen stroke, DrawingTransform settings, RenderOptions2 options, ImageSize size)
		: base(options, size)
	{
		// The factory runs once, so every Draw lays out the same geometry again.
		geometry = geometryFactory.Invoke();
		this.fill = fill;
		this.stroke = stroke;
		this.settings = settings;
	}

	public sealed override void Draw(DrawingContext2 context, ClipRegion bounds)
	{
		PaintPaths(context, bounds, geometry);
	}

	protected virtual void PaintPaths(DrawingContext2 context, ClipRegion bounds, ShapeGeometry shape)
	{
		// A zero-width stroke over empty bounds stops painting. A non-zero stroke keeps going even
		// when the bounds are empty.
		if (shape.IsEmpty() || (stroke.GetWidth() == 0.0 && bounds.IsEmpty()))
		{
			return;
		}
		// Rotation and flips are applied to each path's coordinates, not to the context.
		System.Numerics.Matrix3x2 transform = DrawItem.CreateTransform(bounds, settings.GetRotation(), settings.GetFlipHorizontal(), settings.GetFlipVertical(), Anchor3.Undefined, Anchor3.Undefined);
		shape.Layout(bounds);
		List<PathGeometry> paths = new List<PathGeometry>();
		foreach (PathGeometry path in shape.GetPaths())
		{
			path.GetPaintFlags(out var hasFill, out var hasStroke);
			// Paths asking for neither fill nor stroke are dropped. A null flag counts as false.
			if (hasFill.GetValueOrDefault() || hasStroke.GetValueOrDefault())
			{
				paths.Add(path.Transform(transform));
			}
		}
		context.Push();
		// The clip is the union of the kept paths' render bounds, which take the stroke into
		// account. Pop removes the clip again.
		ClipRegion clip = ClipRegion.Union(paths.Select(GetPathBounds));
		context.IntersectClip(clip);
		foreach (PathGeometry path in paths)
		{
			path.GetPaintFlags(out var hasFill, out var hasStroke);
			// A path is stroked only when the pen is non-empty and the path asks for stroke, and
			// filled under the same rule for fill.
			DrawPath(context, path, !stroke.IsEmpty() && hasStroke.GetValueOrDefault(), !fill.IsEmpty() && hasFill.GetValueOrDefault());
		}
		context.Pop();
	}

	private void DrawPath(DrawingContext2 context, PathGeometry path, bool drawStroke, bool drawFill)
	{
		Pen pen;
		if (!drawStroke)
		{
			pen = default(Pen);
		}
		else
		{
			pen = stroke;
		}
		// The fill brush is adapted to each path's own bounds.
		DrawPath(context, path, pen, drawFill ? fill.ForBounds(path.GetBounds()) : Brush3.EmptyColor);
	}

	private static void DrawPath(DrawingContext2 context, PathGeometry path, Pen pen, Brush3 brush)
	{
		// Null or empty paths, and calls where both pen and brush are empty, draw nothing.
		if (!(path == null) && !path.IsEmpty() && (!pen.IsEmpty() || !brush.IsEmpty()))
		{
			context.DrawPath(brush, pen, path);
		}
	}

	private ClipRegion GetPathBounds(PathGeometry path)
	{
		return path.GetRenderBounds(in stroke, true, 0.25);
	}
}
internal sealed class PresetFilteredList : ColorChoice
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly BindingKey source;

	public PresetFilteredList(BindingKey source, System.Collections.Generic.IList<ColorTransform> transforms)
		: base(transforms)
	{
		this.source = source;
	}

	public BindingKey GetSource()
	{
		return source;
	}

	public override ColorCategory Kind()
	{
		return ColorCategory.Preset;
	}

	public override BindingKey Source()
	{
		return GetSource();
	}

	/// <summary>
	/// The info holds one entry, the default color for the source key. shapeSource is not read.
	/// </summary>
	protected override Primitive BuildInfo(IShapeSource shapeSource)
	{
		Primitive info = new Primitive();
		info.Add(DefaultColorProvider.Resolve(GetSource()));
		return info;
	}

	protected override ColorChoice Create(System.Collections.Generic.IList<ColorTransform> transforms)
	{
		// A derived choice keeps the same source and takes only the new transform list.
		return new PresetFilteredList(GetSource(), transforms);
	}

	protected override bool CanMerge(ColorChoice other)
	{
		ColorCategory kind = other.Kind();
		// Merging is allowed with kinds up to Any in enum order, or with another Preset, and only
		// if the base rule also agrees.
		return (kind <= ColorCategory.Any || kind == ColorCategory.Preset) && base.CanMerge(other);
	}

	public override string ToString()
	{
		return string.Format(null, StringTable.GetLabel(-535377236), Kind(), GetSource());
	}
}
internal static class GaussianKernels
{
	internal static int GetKernelRadius(float sigma)
	{
		// The radius is three standard deviations rounded up: sigma 1.5 gives 4.5, so 5.
		return (int)MathF.Ceiling(sigma * 3f);
	}

	internal static float[] CreateGaussianKernel(int size, float sigma)
	{
		float[] kernel = new float[size];
		float sum = 0f;
		// Weights are sampled around the midpoint (size - 1) / 2 and divided by their sum, so the
		// kernel adds up to 1. For size 5, the offsets are -2..2.
		float center = (float)(size - 1) / 2f;
		for (int i = 0; i < size; i++)
		{
			float weight = MathHelper.Gaussian(i - center, sigma);
			sum += weight;
			kernel[i] = weight;
		}
		for (int j = 0; j < size; j++)
		{
			kernel[j] /= sum;
		}
		return kernel;
	}

	internal static float[] CreateUnsharpKernel(int size, float sigma)
	{
		float[] kernel = new float[size];
		float sum = 0f;
		float center = (float)(size - 1) / 2f;
		for (int index = 0; index < size; index++)
		{
			float weight = MathHelper.Gaussian((float)index - center, sigma);
			sum += weight;
			kernel[index] = weight;
		}
		// For an even size the midpoint is fractional and is truncated: size 4 has center 1.5, so
		// index 1 gets the boosted weight.
		int centerIndex = (int)center;
		for (int index = 0; index < size; index++)
		{
			if (index == centerIndex)
			{
				// The center becomes 2 * sum minus its own weight, and every other weight is
				// negated. The total stays at sum (2S - c - (S - c) = S), so after dividing, the
				// kernel still adds up to 1. For size above 1, the center lies above 1 and the
				// neighbors are negative.
				kernel[index] = 2f * sum - kernel[index];
			}
			else
			{
				kernel[index] = 0f - kernel[index];
			}
		}
		for (int i = 0; i < size; i++)
		{
			kernel[i] /= sum;
		}
		return kernel;
	}
}
internal sealed partial class OwnedMemoryList : System.IDisposable, System.Collections.Generic.IReadOnlyList<OwnedMemoryList.OwnedMemorySegment>, System.Collections.Generic.IEnumerable<OwnedMemoryList.OwnedMemorySegment>, System.Collections.IEnumerable, System.Collections.Generic.IReadOnlyCollection<OwnedMemoryList.OwnedMemorySegment>
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private OwnedMemoryList.OwnedMemorySegment[] entries;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly int totalSize;

	public int Count
	{
		get
		{
			return entries.Length;
		}
	}

	public OwnedMemoryList.OwnedMemorySegment this[int index]
	{
		get
		{
			return entries[index];
		}
	}

	private OwnedMemoryList(OwnedMemoryList.OwnedMemorySegment[] entries)
	{
		this.entries = entries;
		// The total is the sum of each segment's last index, not its point count: segments of 5
		// and 4 points give 4 + 3 = 7.
		totalSize = entries.Sum(entry => entry.GetLastIndex());
	}

	public int GetTotalSize()
	{
		return totalSize;
	}

	/// <summary>
	/// Index 0 is read without a check, so at least one segment or figure is needed. Every entry's
	/// points are closed. Only the first entry gets the single flag, and only when it is the only
	/// entry.
	/// </summary>
	public static OwnedMemoryList Create(Canvas canvas, MemoryAllocator allocator)
	{
		if (canvas is PolylineCanvas polyline)
		{
			System.Collections.Generic.IReadOnlyList<PathSegment> pathSegments = polyline.GetSegments();
			bool single = pathSegments.Count == 1;
			OwnedMemoryList.OwnedMemorySegment[] items = new OwnedMemoryList.OwnedMemorySegment[pathSegments.Count];
			System.Buffers.IMemoryOwner<Point2F> owner = pathSegments[0].RentPoints(allocator);
			CloseLoop(owner.Memory.Span, single);
			items[0] = new OwnedMemoryList.OwnedMemorySegment(owner);
			for (int index = 1; index < pathSegments.Count; index++)
			{
				owner = pathSegments[index].RentPoints(allocator);
				CloseLoop(owner.Memory.Span, false);
				items[index] = new OwnedMemoryList.OwnedMemorySegment(owner);
			}
			return new OwnedMemoryList(items);
		}
		// Other canvases supply figures whose points go to CreateSegment under the same
		// single-entry rule.
		System.ReadOnlyMemory<Point2F>[] figures = canvas.GetFigures().Select(figure => figure.GetPoints()).ToArray();
		bool singleFigure = figures.Length == 1;
		OwnedMemoryList.OwnedMemorySegment[] result = new OwnedMemoryList.OwnedMemorySegment[figures.Length];
		result[0] = CreateSegment(figures[0], singleFigure, allocator);
		for (int figureIndex = 1; figureIndex < figures.Length; figureIndex++)
		{
			result[figureIndex] = CreateSegment(figures[figureIndex], false, allocator);
		}
		return new OwnedMemoryList(result);
	}

	public void Dispose()
	{
		// A second call returns here, after the first call has released every segment.
		if (entries == null)
		{
			return;
		}
		OwnedMemoryList.OwnedMemorySegment[] current = entries;
		foreach (OwnedMemoryList.OwnedMemorySegment entry in current)
		{
			entry.Dispose();
		}
		entries = null;
	}

	public System.Collections.Generic.IEnumerator<OwnedMemoryList.OwnedMemorySegment> GetEnumerator()
	{
		return entries.AsEnumerable().GetEnumerator();
	}

	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}

	internal static void CloseLoop(System.Span<Point2F> points, bool rotate)
	{
		// The last point is overwritten with the first, so [A, B, C, D] becomes [A, B, C, A]
		// before any shift. The span must not be empty.
		points[points.Length - 1] = points[0];
		if (rotate)
		{
			PointSpanHelper.Shift(points, 1);
		}
	}

	/// <summary>
	/// Owns one rented block, and caches its Memory at construction.
	/// </summary>
	internal sealed class OwnedMemorySegment : System.IDisposable
	{
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private System.Buffers.IMemoryOwner<Point2F> owner;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private System.Memory<Point2F> memory;

		internal OwnedMemorySegment(System.Buffers.IMemoryOwner<Point2F> owner)
		{
			this.owner = owner;
			memory = owner.Memory;
		}

		public System.ReadOnlySpan<Point2F> GetSpan()
		{
			return memory.Span;
		}

		public int GetLastIndex()
		{
			// This returns -1 after Dispose, because memory is then empty.
			return memory.Length - 1;
		}

		public void Dispose()
		{
			// After this, GetSpan is empty and a second Dispose does nothing.
			owner?.Dispose();
			owner = null;
			memory = default(System.Memory<Point2F>);
		}
	}
}
