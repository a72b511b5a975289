/*
 * Turns drawing calls into nested XML elements written through the context's XmlWriter, and also
 * records every call as a command against a TransformedBrush2 target. Each public drawing method
 * first hands a capture object to Record, which either queues it in pendingCommands with the clip
 * state of the moment or runs it at once on replayTarget. The method then writes XML unless the
 * root layer is being rasterized. A layer whose blend mode or effect cannot be written as plain
 * opacity or a simple mask marks the root layer as needing a bitmap; from then on calls are only
 * recorded, and popping that root layer crops the changed pixels, encodes them as PNG and writes
 * one image-filled path. openElements counts open XML elements: Push, PushLayer and IntersectClip
 * raise it, while Pop, PopLayer and Close write end elements back down to a saved depth, so calls
 * must be balanced before Close.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Text;
using System.Xml;

internal sealed partial class XmlDrawingContext : DrawingContextBase
{
	/// <summary>
	/// Replays a PushLayer call on a target. IsRoot and HasReplay are fixed when the layer is
	/// pushed, not when the command later runs.
	/// </summary>
	private sealed class LayerPushCapture
	{
		public bool IsRoot;

		public LayerState State;

		public bool HasReplay;

		public BlendMode2 BlendMode;

		public ColorValue Effect;

		public XmlDrawingContext Owner;

		internal void ApplyLayer(TransformedBrush2 target)
		{
			// Only the outermost layer keeps a copy of the target's image from before the layer,
			// and only when it needs a bitmap or a replay target already existed at push time.
			// WriteLayerBitmap later compares against this copy to find the changed pixels.
			if (IsRoot && (State.NeedsBitmap || HasReplay))
			{
				State.apfj = target.bany().mhn();
			}
			target.PushLayer(BlendMode, Effect);
			// Stacks the target's image after the push so the matching LayerPopCapture can pop it;
			// Close disposes whatever is left.
			Owner.layerImages.Push(target.bany());
		}
	}

	private sealed partial class UniformPixelCheck
	{
		/// <summary>
		/// Must be set to true before CheckPixelsUniform runs, because the outer loop continues
		/// only while it is true.
		/// </summary>
		public bool IsUniform;

		internal void CheckPixelsUniform(IPixelGrid2<NormalizedVector4SourceC> grid)
		{
			// Compares every pixel of each row against apej and stops at the first mismatch. The
			// break leaves only the inner loop; the IsUniform test in the outer condition then
			// ends the rest. The row count comes from apei, not from grid.
			for (int y = 0; IsUniform && y < apei.__n1436947845479ea5a069846f(); y++)
			{
				Span<NormalizedVector4SourceC> row = grid.byhz(y);
				for (int x = 0; x < row.Length; x++)
				{
					if (row[x].bjkz != apej.bjkz || row[x].bjky != apej.bjky || row[x].bjkx != apej.bjkx || row[x].bjkw != apej.bjkw)
					{
						IsUniform = false;
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Holds the arguments of one path draw so the same call can be replayed on a target later.
	/// </summary>
	private sealed class PathDrawCapture
	{
		public ColorValue2 Brush;

		public Pen2 Pen;

		public PathBuilder Geometry;

		internal void ReplayDrawPath(TransformedBrush2 target)
		{
			target.DrawPath(Brush, Pen, Geometry);
		}
	}

	[Serializable]
	private sealed class PageSizeResolver
	{
		public static readonly PageSizeResolver Instance = new PageSizeResolver();

		public static Func<ImageReaderBase, int, SizeD> ResolveSizeCallback;

		/// <summary>
		/// Push and Pop fill these on first use, so later calls reuse the same delegate instead of
		/// allocating a new one.
		/// </summary>
		public static Action<TransformedBrush2> PushCallback;

		public static Action<TransformedBrush2> PopCallback;

		/// <summary>
		/// Reads page 0 of the reader and converts its pixel size to 96 dots per inch. For example,
		/// 300 pixels at 150 dpi gives 300*96/150 = 192. A resolution that is zero, negative, NaN
		/// or infinite falls back to 96, which leaves the pixel count unchanged.
		/// </summary>
		internal SizeD ResolveSize(ImageReaderBase reader, int index)
		{
			ImageFrame2 frame = reader.GetPages().rgy(0);
			double dpiX = ((frame.__nf0512e8713b8233cec63941d() > 0.0 && !double.IsInfinity(frame.__nf0512e8713b8233cec63941d())) ? frame.__nf0512e8713b8233cec63941d() : 96.0);
			double dpiY = ((frame.__n9feb4b2a083c668002dbaf53() > 0.0 && !double.IsInfinity(frame.__n9feb4b2a083c668002dbaf53())) ? frame.__n9feb4b2a083c668002dbaf53() : 96.0);
			return new SizeD(frame.__n340ff2d6081c18e10392f956() * 96.0 / dpiX, frame.__n1436947845479ea5a069846f() * 96.0 / dpiY);
		}

		internal void ApplyPush(TransformedBrush2 target)
		{
			target.Push();
		}
	}

	/// <summary>
	/// Holds an image draw's source and position for later replay.
	/// </summary>
	private sealed class ImageDrawCapture
	{
		public CachedResource Source;

		public Bounds Position;

		internal void ApplyImage(TransformedBrush2 target)
		{
			target.DrawImage(Source, Position);
		}
	}

	/// <summary>
	/// Holds a glyph run draw's run, transform and pen for later replay.
	/// </summary>
	private sealed class GlyphRunCapture
	{
		public TextRun4 Glyphs;

		public Matrix3x2 Transform;

		public Pen2 Paint;

		internal void ApplyGlyphRun(TransformedBrush2 target)
		{
			target.DrawGlyphRun(Glyphs, Transform, Paint);
		}
	}

	private sealed partial class LayerState
	{
		/// <summary>
		/// Value of openElements when the layer was pushed; PopLayer writes end elements until the
		/// count falls back to it.
		/// </summary>
		internal int Depth;

		/// <summary>
		/// Transform in force at push time; PopLayer restores it.
		/// </summary>
		internal Matrix3x2 Transform;

		/// <summary>
		/// Id taken from context.NextId and written as the layer element's id attribute. It is
		/// added to the context's used ids if the layer was written before rasterizing started.
		/// </summary>
		internal string ResourceId;

		/// <summary>
		/// Set only when the layer's element was actually written, which happens only if
		/// rasterizing was off at push time.
		/// </summary>
		internal bool IsWritten;

		/// <summary>
		/// Read on the root layer. Once any non-plain layer sets it, later draw calls are only
		/// recorded, and popping the root writes a PNG of the changes.
		/// </summary>
		internal bool NeedsBitmap;
	}

	/// <summary>
	/// Pairs a queued command with the clip state that was current when it was recorded.
	/// </summary>
	private sealed class CommandCapture
	{
		public ClipState clipState;

		public Action<TransformedBrush2> Callback;

		internal void InvokeWithClip(TransformedBrush2 target)
		{
			// Restores the recorded clip on the target before the command runs, so a command
			// replayed later is clipped as it was when issued.
			target.cyzj = clipState;
			Callback(target);
		}
	}

	private sealed class LayerPopCapture
	{
		public XmlDrawingContext Owner;

		public LayerState State;

		internal void ApplyPop(TransformedBrush2 target)
		{
			target.PopLayer();
			Owner.layerImages.Pop();
			// The pre-layer image copy is released here only for layers that do not need a bitmap.
			// For a bitmap layer, WriteLayerBitmap takes the copy and disposes it after comparing.
			if (!State.NeedsBitmap)
			{
				State.apfj?.Dispose();
				State.apfj = null;
			}
		}
	}

	private sealed class TransformCapture
	{
		public Matrix3x2 Transform;

		internal void ApplyTransform(TransformedBrush2 target)
		{
			// Prepends on the target the same way PrependTransform prepends on currentTransform,
			// keeping both in step.
			target.PrependTransform(Transform);
		}
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly SvgContext context;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ResourceCache resources;

	/// <summary>
	/// Parallel to savedTransforms: each Push stores openElements here and currentTransform there,
	/// and each Pop removes one entry from both.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Stack<int> savedDepths = new Stack<int>();

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Stack<Matrix3x2> savedTransforms = new Stack<Matrix3x2>();

	/// <summary>
	/// Layers currently pushed; the bottom entry is rootLayer.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Stack<LayerState> layers = new Stack<LayerState>();

	/// <summary>
	/// Commands recorded while no replay target exists, each wrapped so it restores its clip state
	/// when run.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly List<Action<TransformedBrush2>> pendingCommands = new List<Action<TransformedBrush2>>();

	/// <summary>
	/// Target images pushed by replayed layer pushes and popped by replayed layer pops; any left at
	/// Close are disposed.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Stack<Image<NormalizedVector4SourceC>> layerImages = new Stack<Image<NormalizedVector4SourceC>>();

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Dictionary<CachedData, SizeD> imageSizes = new Dictionary<CachedData, SizeD>();

	/// <summary>
	/// Transform for content written from now on. It is written as a render transform attribute on
	/// paths and glyphs and combined into clip geometry.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Matrix3x2 currentTransform = Matrix3x2.Identity;

	/// <summary>
	/// Number of XML elements this context has opened and not yet closed, starting at 1 for the
	/// element the constructor opens.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int openElements;

	/// <summary>
	/// Makes Close do its work only once.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool closed;

	/// <summary>
	/// Link target stored by BeginHyperlink and consumed by EndHyperlink.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string hyperlinkUri;

	/// <summary>
	/// When set, Record runs each command on this target at once instead of queuing it.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private TransformedBrush2 replayTarget;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private InternalContext internalContext;

	/// <summary>
	/// Pixels per drawing unit of the rasterized image; WriteLayerBitmap divides pixel coordinates
	/// by it.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private double pixelScale;

	/// <summary>
	/// Outermost pushed layer, or null when no layer is pushed; its NeedsBitmap flag is what
	/// IsRasterizing reports.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private LayerState rootLayer;

	/// <summary>
	/// The page and line counters live in the shared resource cache, not in this context.
	/// </summary>
	public override int PageNumber => resources.GetDrawingDepth();

	public override int LineNumber
	{
		get
		{
			return resources.GetContextCount();
		}
		set
		{
			resources.SetContextCount(value);
		}
	}

	/// <summary>
	/// This writer produces no signature and no bookmarks, so these members report null and false.
	/// </summary>
	public override object SignatureDetached => null;

	public override bool CreateBookmarksUsingHeadings => false;

	public override bool CreateBookmarksUsingBookmarks => false;

	internal XmlDrawingContext(SvgContext documentPart, ResourceCache document)
	{
		context = documentPart;
		resources = document;
		// Opens the outermost element. When pixels per point differ from 1, a uniform scale by
		// that factor is written on it; for example, 2 pixels per point gives the matrix
		// 2,0,0,2,0,0.
		context.GetXmlWriter().WriteStartElement(ResourceStrings.GetString(-1865003981), ResourceStrings.GetString(-1864920041));
		if (context.GetPixelsPerPoint() != 1.0)
		{
			context.GetXmlWriter().WriteAttributeString(ResourceStrings.GetString(-1864919944), FormatMatrix(Matrix3x2.CreateScale((float)context.GetPixelsPerPoint())));
		}
		// Counts the element just opened so that Close ends it.
		openElements = 1;
	}

	/// <summary>
	/// True only while a pushed root layer needs a bitmap. Draw methods then record their command
	/// but write no XML.
	/// </summary>
	private bool IsRasterizing()
	{
		return rootLayer?.NeedsBitmap ?? false;
	}

	/// <summary>
	/// An effect is simple when it has no grayscale mask, or when its mask has neither a mask flag
	/// nor a transfer table and its samples are a solid color or a supported paint. Only a simple
	/// effect can be written by PushLayer as an opacity attribute or a mask element.
	/// </summary>
	private static bool IsSimpleEffect(ColorValue effect)
	{
		ColorValue mask = ((effect != null) ? effect.ToGrayscale() : null);
		if (mask == null)
		{
			return true;
		}
		if (mask.IsMask() || mask.GetTransferTable().Count != 0)
		{
			return false;
		}
		// Solid samples are later written as a plain opacity attribute, so nothing more is
		// checked.
		if (mask.GetSamples().ayke().__n9441fb98b926bcec159add5f())
		{
			return true;
		}
		return IsSupportedPaint(mask.GetSamples());
	}

	/// <summary>
	/// A paint counts as supported when it is empty, a solid color, a well-formed tile fill, or a
	/// linear or radial gradient whose stops are all solid colors; anything else is drawn as
	/// outline geometry by the fallback.
	/// </summary>
	private static bool IsSupportedPaint(ColorValue2 paint)
	{
		if (paint.aykd() || paint.ayke().__n9441fb98b926bcec159add5f())
		{
			return true;
		}
		if ((object)paint.ayke() is CompositeFill compositeFill)
		{
			return IsSupportedTileFill(compositeFill);
		}
		if (!((object)paint.ayke() is DrawingGroupNode group))
		{
			return false;
		}
		if (!(group.ahiz() is LinearShape) && !(group.ahiz() is RadialShape))
		{
			return false;
		}
		// A gradient qualifies only when every stop's color is itself solid.
		for (int i = 0; i < group.ahjd(); i++)
		{
			if (!group[i].cezc().ayke().__n9441fb98b926bcec159add5f())
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Decides whether a clip can be skipped because it does not cut the page. The page size must
	/// be positive and finite, and the geometry must have non-empty bounds and start with a figure
	/// whose ctdg flag is set. The bounds, mapped by the path's own transform times transform, must
	/// also reach from at or before the origin to at or beyond the page's far corner. Only the
	/// bounding box is tested, not the figure's outline.
	/// </summary>
	private static bool CoversPage(PathBuilder geometry, Matrix3x2 transform, SizeD pageSize)
	{
		if (pageSize.anzz() <= 0.0 || pageSize.aoab() <= 0.0 || double.IsNaN(pageSize.anzz()) || double.IsNaN(pageSize.aoab()) || double.IsInfinity(pageSize.anzz()) || double.IsInfinity(pageSize.aoab()))
		{
			return false;
		}
		if (!geometry.cswa(out Bounds bounds) || bounds.baid())
		{
			return false;
		}
		using (PathBuilder.PathSegmentEnumerator segments = geometry.csvr())
		{
			if (!segments.MoveNext() || !((PathBuilder.PathFigure)segments.Current).ctdg())
			{
				return false;
			}
		}
		double left = bounds.baii();
		double top = bounds.baij();
		double right = bounds.baik();
		double bottom = bounds.bail();
		if (double.IsNaN(left) || double.IsNaN(top) || double.IsNaN(right) || double.IsNaN(bottom) || double.IsInfinity(left) || double.IsInfinity(top) || double.IsInfinity(right) || double.IsInfinity(bottom))
		{
			return false;
		}
		// Only matrices that keep the box's edges on the axes pass: scale plus translation, or a
		// pure swap of axes with a zero diagonal, such as a 90-degree rotation. A mix of both
		// kinds of terms, as in a 45-degree rotation, returns false.
		Matrix3x2 matrix = geometry.csvh() * transform;
		if (matrix.M12 != 0f || matrix.M21 != 0f)
		{
			if (matrix.M11 != 0f || matrix.M22 != 0f)
			{
				return false;
			}
		}
		Vector2 point = new Vector2((float)left, (float)top);
		Vector2 topLeft = MatrixExtensions.ntd(in matrix, in point);
		point = new Vector2((float)right, (float)top);
		Vector2 topRight = MatrixExtensions.ntd(in matrix, in point);
		point = new Vector2((float)left, (float)bottom);
		Vector2 bottomLeft = MatrixExtensions.ntd(in matrix, in point);
		point = new Vector2((float)right, (float)bottom);
		Vector2 bottomRight = MatrixExtensions.ntd(in matrix, in point);
		double minX = Math.Min(Math.Min(topLeft.X, topRight.X), Math.Min(bottomLeft.X, bottomRight.X));
		double minY = Math.Min(Math.Min(topLeft.Y, topRight.Y), Math.Min(bottomLeft.Y, bottomRight.Y));
		double maxX = Math.Max(Math.Max(topLeft.X, topRight.X), Math.Max(bottomLeft.X, bottomRight.X));
		double maxY = Math.Max(Math.Max(topLeft.Y, topRight.Y), Math.Max(bottomLeft.Y, bottomRight.Y));
		// Example: a rectangle from 0,0 to 600,800 under the identity on a 595 by 842 page gives
		// maxY 800, which is below 842, so the clip is kept.
		return minX <= 0.0 && minY <= 0.0 && maxX >= pageSize.anzz() && maxY >= pageSize.aoab();
	}

	/// <summary>
	/// A tile fill is supported when its mapping is a BrushMapping with absolute viewbox units and
	/// positive viewbox extents, and its visual has a positive size and reports IsDrawable.
	/// WriteVisualBrush relies on these checks having passed.
	/// </summary>
	private static bool IsSupportedTileFill(CompositeFill fill)
	{
		BrushMapping mapping = ((fill != null) ? (fill.GetFill() as BrushMapping) : null);
		if (mapping == null || mapping.GetViewboxUnits() != BrushUnits.Absolute)
		{
			return false;
		}
		if (mapping.GetViewbox().bahy() <= 0.0 || mapping.GetViewbox().baia() <= 0.0)
		{
			return false;
		}
		ImageSource2 visual = fill.GetShape();
		if (visual == null || visual.Size.anzz() <= 0.0 || visual.Size.aoab() <= 0.0)
		{
			return false;
		}
		return visual.IsDrawable;
	}

	/// <summary>
	/// Writes the attributes that linear and radial gradients share: a units choice based on
	/// whether the gradient's owner units are absolute, the group's spread value through ToString,
	/// and the gradient transform only when it is not the identity.
	/// </summary>
	private static void WriteGradientAttributes(XmlWriter writer, TransformWrapper gradient, DrawingGroupNode group)
	{
		writer.WriteAttributeString(ResourceStrings.GetString(-1864919982), gradient.GetOwner() == BrushUnits.Absolute ? ResourceStrings.GetString(-1864919900) : ResourceStrings.GetString(-1864920000));
		writer.WriteAttributeString(ResourceStrings.GetString(-1864919915), group.ahja().ToString());
		if (!gradient.transform.IsIdentity)
		{
			writer.WriteAttributeString(ResourceStrings.GetString(-1865309533), FormatMatrix(gradient.transform));
		}
	}

	/// <summary>
	/// Builds the indices string. Entries are separated by semicolons, and each holds a glyph index
	/// and its advance, plus two offsets when either offset is nonzero. The first glyph of each
	/// cluster run that is not one-to-one is preceded by (first:second). Advances and offsets are
	/// scaled by 100 divided by a metric taken from the font.
	/// </summary>
	private static string FormatGlyphIndices(TextRun4 glyphRun)
	{
		ListSlice<int> glyphIndices = glyphRun.GetGlyphIndices();
		ListSlice<int> advances = glyphRun.GetAdvances();
		ListSlice<GlyphOffset> offsets = glyphRun.GetOffsets();
		StringBuilder stringBuilder = new StringBuilder(glyphIndices.Count * 12);
		double scale = 100.0 / glyphRun.Font.cawy().adey().svq();
		double position = 0.0;
		int previous = 0;
		int glyph = 0;
		TextRun4.RunLengthEnumerator runs = glyphRun.GetRunEnumerator().GetEnumerator();
		try
		{
			while (runs.MoveNext())
			{
				IntPair run = runs.Current;
				// Each run covers GetSecond() glyphs, and glyph indexes all three parallel lists
				// across all runs, so their lengths must cover the summed run lengths.
				for (int i = 0; i < run.GetSecond(); i++)
				{
					if (glyph > 0)
					{
						stringBuilder.Append(';');
					}
					if (i == 0 && (run.GetFirst() != 1 || run.GetSecond() != 1))
					{
						stringBuilder.Append('(').Append(run.GetFirst()).Append(':')
							.Append(run.GetSecond())
							.Append(')');
					}
					// Positions are accumulated unrounded, and each emitted advance is the
					// difference between rounded totals, so rounding errors never build up. For
					// example, scaled advances of 33.4, 33.4 and 33.4 give rounded totals 33, 67
					// and 100, and emitted advances 33, 34 and 33.
					position += advances[glyph] * scale;
					int advance = (int)Math.Round(position) - previous;
					previous = (int)Math.Round(position);
					stringBuilder.Append(glyphIndices[glyph]).Append(',').Append(advance);
					GlyphOffset offset = offsets[glyph];
					if (offset.cayh() != 0 || offset.cayi() != 0)
					{
						stringBuilder.Append(',').Append(FormatNumber(offset.cayh() * scale)).Append(',')
							.Append(FormatNumber(offset.cayi() * scale));
					}
					glyph++;
				}
			}
		}
		finally
		{
			runs.Dispose();
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Only unstroked segments get the attribute; stroked segments are written without it.
	/// </summary>
	private static void WriteIsStroked(XmlWriter writer, bool isStroked)
	{
		if (!isStroked)
		{
			writer.WriteAttributeString(ResourceStrings.GetString(-1864919934), ResourceStrings.GetString(-1865187501));
		}
	}

	/// <summary>
	/// Formats X and Y with FormatNumber and joins them with the same separator FormatMatrix uses.
	/// </summary>
	private static string FormatPoint(Vector2 point)
	{
		return FormatNumber(point.X) + ResourceStrings.GetString(-1865220891) + FormatNumber(point.Y);
	}

	/// <summary>
	/// Captures the clip state current at the call. Without a replay target, the command is queued
	/// wrapped in InvokeWithClip so it restores this clip when replayed. With a target, the
	/// target's clip is set the same way and the command runs immediately.
	/// </summary>
	private void Record(Action<TransformedBrush2> command)
	{
		CommandCapture capture = new CommandCapture();
		capture.Callback = command;
		capture.clipState = cyzj;
		if (replayTarget == null)
		{
			pendingCommands.Add(capture.InvokeWithClip);
			return;
		}
		replayTarget.cyzj = capture.clipState;
		capture.Callback(replayTarget);
	}

	/// <summary>
	/// Compares the rasterized result of the root layer with the copy of the image taken before the
	/// layer, and writes only the rectangle of pixels that differ. Takes ownership of layer.apfj:
	/// it clears the field first and disposes the image in finally, so the image is not released
	/// twice.
	/// </summary>
	private void WriteLayerBitmap(LayerState layer)
	{
		Image<NormalizedVector4SourceC> background = layer.apfj;
		try
		{
			layer.apfj = null;
			Image<NormalizedVector4SourceC> rendered = replayTarget.bany();
			int minX = rendered.__n340ff2d6081c18e10392f956();
			int minY = rendered.__n1436947845479ea5a069846f();
			// The minimums start at the image size and the maximums at -1. If no pixel differs,
			// maxX stays below minX and nothing is written.
			int maxX = -1;
			int maxY = -1;
			for (int y = 0; y < rendered.__n1436947845479ea5a069846f(); y++)
			{
				for (int x = 0; x < rendered.__n340ff2d6081c18e10392f956(); x++)
				{
					NormalizedVector4SourceC pixel = rendered[x, y];
					NormalizedVector4SourceC original = background[x, y];
					if (pixel.bjkz != original.bjkz || pixel.bjky != original.bjky || pixel.bjkx != original.bjkx || pixel.bjkw != original.bjkw)
					{
						minX = Math.Min(minX, x);
						minY = Math.Min(minY, y);
						maxX = Math.Max(maxX, x);
						maxY = Math.Max(maxY, y);
					}
				}
			}
			if (maxX < minX)
			{
				return;
			}
			using (Image<NormalizedVector4SourceC> cropped = new Image<NormalizedVector4SourceC>(maxX - minX + 1, maxY - minY + 1))
			{
				for (int y = 0; y < cropped.__n1436947845479ea5a069846f(); y++)
				{
					for (int x = 0; x < cropped.__n340ff2d6081c18e10392f956(); x++)
					{
						cropped[x, y] = rendered[x + minX, y + minY];
					}
				}
				using (MemoryStream memoryStream = new MemoryStream())
				{
					cropped.ataa(memoryStream, new PngEncoder());
					// Rewinds the stream so the PNG bytes are read from the start.
					memoryStream.Position = 0L;
					// Pixel coordinates become drawing units by dividing by pixelScale. With
					// pixelScale 2, changed columns 10 through 29 give x 5 and width 10.
					WriteImageBrushPath(new CachedData(memoryStream, null, null), new Bounds(minX / pixelScale, minY / pixelScale, cropped.__n340ff2d6081c18e10392f956() / pixelScale, cropped.__n1436947845479ea5a069846f() / pixelScale), true);
				}
			}
		}
		finally
		{
			background?.Dispose();
		}
	}

	/// <summary>
	/// Writes one path element with the current render transform, solid fill and stroke colors as
	/// attributes, other paints as child elements, and the geometry as a child. If the fill, or the
	/// paint of a non-empty pen, is not supported, the call is handed to apdu together with a
	/// geometry derived from the pen.
	/// </summary>
	private void WritePath(ColorValue2 fill, Pen2 pen, PathBuilder geometry)
	{
		if (!IsSupportedPaint(fill) || (!pen.chaf() && !IsSupportedPaint(pen.chad())))
		{
			apdu(fill, pen, geometry, geometry.csvz(in pen, true, Bounds.baho, 0.25));
			return;
		}
		XmlWriter writer = context.GetXmlWriter();
		writer.WriteStartElement(ResourceStrings.GetString(-1864919822), ResourceStrings.GetString(-1864920041));
		WriteRenderTransform(writer);
		if (!fill.aykd() && fill.ayke().__n9441fb98b926bcec159add5f())
		{
			writer.WriteAttributeString(ResourceStrings.GetString(-1864919833), FormatColor(fill));
		}
		if (!pen.chaf())
		{
			if (pen.chad().ayke().__n9441fb98b926bcec159add5f())
			{
				writer.WriteAttributeString(ResourceStrings.GetString(-1864919828), FormatColor(pen.chad()));
			}
			writer.WriteAttributeString(ResourceStrings.GetString(-1864919841), FormatNumber(pen.chae()));
			// A nonzero cap style is written to three attributes with the same value; zero is left
			// out.
			if ((int)pen.chah() != 0)
			{
				writer.WriteAttributeString(ResourceStrings.GetString(-1864919863), pen.chah().ToString());
				writer.WriteAttributeString(ResourceStrings.GetString(-1864922336), pen.chah().ToString());
				writer.WriteAttributeString(ResourceStrings.GetString(-1864922343), pen.chah().ToString());
			}
			// Join is written only when nonzero, and the miter limit only when it differs from 10.
			if ((int)pen.chai() != 0)
			{
				writer.WriteAttributeString(ResourceStrings.GetString(-1864922251), pen.chai().ToString());
			}
			if (pen.chaj() != 10.0)
			{
				writer.WriteAttributeString(ResourceStrings.GetString(-1864922272), FormatNumber(pen.chaj()));
			}
			WeightedVector dashes = pen.chak();
			// Dash values are joined with spaces, and the dash vector's GetScale value goes into a
			// separate attribute.
			if (!dashes.IsEmpty())
			{
				StringBuilder stringBuilder = new StringBuilder();
				for (int i = 0; i < pen.chak().GetDimension(); i++)
				{
					if (i > 0)
					{
						stringBuilder.Append(' ');
					}
					stringBuilder.Append(FormatNumber(pen.chak()[i]));
				}
				writer.WriteAttributeString(ResourceStrings.GetString(-1864922279), stringBuilder.ToString());
				writer.WriteAttributeString(ResourceStrings.GetString(-1864922189), FormatNumber(pen.chak().GetScale()));
			}
		}
		// Non-solid fill and stroke paints are written as child elements after all attributes,
		// because an XmlWriter cannot add attributes once a child element has started.
		if (!fill.aykd() && !fill.ayke().__n9441fb98b926bcec159add5f())
		{
			writer.WriteStartElement(ResourceStrings.GetString(-1864922196), ResourceStrings.GetString(-1864920041));
			WritePaintElement(writer, fill);
			writer.WriteEndElement();
		}
		if (!pen.chaf() && !pen.chad().ayke().__n9441fb98b926bcec159add5f())
		{
			writer.WriteStartElement(ResourceStrings.GetString(-1864922212), ResourceStrings.GetString(-1864920041));
			WritePaintElement(writer, pen.chad());
			writer.WriteEndElement();
		}
		writer.WriteStartElement(ResourceStrings.GetString(-1864922230), ResourceStrings.GetString(-1864920041));
		WriteGeometry(writer, geometry);
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	/// <summary>
	/// Resolves the image data. A reference with a cyys value is read through the cache's stream
	/// data, and a cropping is looked up in the cache's surface. Anything else, or a cropping with
	/// no cached data, throws NotSupportedException.
	/// </summary>
	private void WriteImage(CachedResource image, Bounds position)
	{
		ImageSourceRef imageRef = image as ImageSourceRef;
		if (imageRef != null && imageRef.cyys != null)
		{
			WriteImageBrushPath(resources.GetStreamData(imageRef), position, false);
			return;
		}
		IImageCropping cropping = image as IImageCropping;
		if (cropping != null)
		{
			CachedData data = resources.GetSurface()[cropping];
			if (data != null)
			{
				WriteImageBrushPath(data, position, false);
				return;
			}
		}
		throw new NotSupportedException(ResourceStrings.GetString(-1864922118));
	}

	/// <summary>
	/// Writes a rectangle path over position, filled by an image brush whose source is the resource
	/// id of data. A layer bitmap gets no render transform. Instead it gets a generated name made
	/// from a prefix and the current count of the context's pending items, and its position is then
	/// appended to that list, so the first bitmap gets suffix 0.
	/// </summary>
	private void WriteImageBrushPath(CachedData data, Bounds position, bool isLayerBitmap)
	{
		SizeD size = apds(data);
		XmlWriter writer = context.GetXmlWriter();
		writer.WriteStartElement(ResourceStrings.GetString(-1864919822), ResourceStrings.GetString(-1864920041));
		if (!isLayerBitmap)
		{
			WriteRenderTransform(writer);
		}
		if (isLayerBitmap)
		{
			writer.WriteAttributeString(ResourceStrings.GetString(-1864922572), ResourceStrings.GetString(-1864922567) + context.GetPendingItems().Count.ToString(CultureInfo.InvariantCulture));
			context.GetPendingItems().Add(position);
		}
		writer.WriteStartElement(ResourceStrings.GetString(-1864922196), ResourceStrings.GetString(-1864920041));
		writer.WriteStartElement(ResourceStrings.GetString(-1864922607), ResourceStrings.GetString(-1864920041));
		writer.WriteAttributeString(ResourceStrings.GetString(-1864922624), context.GetResources().__n25236ccccbe5a638387f2ec4(context.GetIdPrefix(), data));
		// One attribute carries the image size from apds after a fixed prefix; a later one carries
		// the four values of position.
		writer.WriteAttributeString(ResourceStrings.GetString(-1864922498), ResourceStrings.GetString(-1864922528) + FormatNumber(size.anzz()) + ResourceStrings.GetString(-1865220891) + FormatNumber(size.aoab()));
		writer.WriteAttributeString(ResourceStrings.GetString(-1864922539), ResourceStrings.GetString(-1864919900));
		writer.WriteAttributeString(ResourceStrings.GetString(-1864922558), FormatNumber(position.baii()) + ResourceStrings.GetString(-1865220891) + FormatNumber(position.baij()) + ResourceStrings.GetString(-1865220891) + FormatNumber(position.bahy()) + ResourceStrings.GetString(-1865220891) + FormatNumber(position.baia()));
		writer.WriteAttributeString(ResourceStrings.GetString(-1864922445), ResourceStrings.GetString(-1864919900));
		writer.WriteAttributeString(ResourceStrings.GetString(-1864922449), ResourceStrings.GetString(-1865414120));
		writer.WriteEndElement();
		writer.WriteEndElement();
		writer.WriteStartElement(ResourceStrings.GetString(-1864922230), ResourceStrings.GetString(-1864920041));
		WriteGeometry(writer, new PathBuilder().csvq().__nbd2e7efefde731475d1f2e54(position, true, true).__n9d2434347907ad9620bdbacc());
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	private void WriteRenderTransform(XmlWriter writer)
	{
		if (!currentTransform.IsIdentity)
		{
			writer.WriteAttributeString(ResourceStrings.GetString(-1864919944), FormatMatrix(currentTransform));
		}
	}

	/// <summary>
	/// Writes a tile brush whose content is the fill's visual, drawn by a nested XmlDrawingContext.
	/// Only absolute viewbox units are accepted; other units throw.
	/// </summary>
	private void WriteVisualBrush(XmlWriter writer, CompositeFill fill, double opacity)
	{
		BrushMapping mapping = fill.GetFill() as BrushMapping;
		if (mapping == null || mapping.GetViewboxUnits() != BrushUnits.Absolute)
		{
			throw new NotSupportedException(ResourceStrings.GetString(-1864922490));
		}
		ImageSource2 visual = fill.GetShape();
		SizeD size = visual.Size;
		writer.WriteStartElement(ResourceStrings.GetString(-1864922406), ResourceStrings.GetString(-1864920041));
		if (opacity != 1.0)
		{
			writer.WriteAttributeString(ResourceStrings.GetString(-1864922424), FormatNumber(opacity));
		}
		writer.WriteAttributeString(ResourceStrings.GetString(-1864922445), ResourceStrings.GetString(-1864919900));
		// The tile mode string is chosen from the mapping's alignment: null, None, Horizontal,
		// Vertical and Both each map to their own string, and any other value throws.
		string value = ((mapping.GetBackground() == null) ? ResourceStrings.GetString(-1865414120) : ((mapping.GetBackground() == Alignment.None) ? ResourceStrings.GetString(-1864922822) : ((mapping.GetBackground() != Alignment.Horizontal) ? ((mapping.GetBackground() != Alignment.Vertical) ? ((mapping.GetBackground() == Alignment.Both) ? ResourceStrings.GetString(-1864922873) : throw new NotSupportedException(ResourceStrings.GetString(-1864922870))) : ResourceStrings.GetString(-1864922861)) : ResourceStrings.GetString(-1864922833))));
		writer.WriteAttributeString(ResourceStrings.GetString(-1864922449), value);
		writer.WriteAttributeString(ResourceStrings.GetString(-1864922539), ResourceStrings.GetString(-1864919900));
		Bounds viewport = mapping.GetViewport();
		// The viewport is stored relative to the visual's size and is scaled here to absolute
		// units. For example, a viewport of 0,0,0.5,0.5 with a visual of 200 by 100 becomes
		// 0,0,100,50.
		writer.WriteAttributeString(ResourceStrings.GetString(-1864922498), FormatNumber(viewport.bahu() * size.anzz()) + ResourceStrings.GetString(-1865220891) + FormatNumber(viewport.bahw() * size.aoab()) + ResourceStrings.GetString(-1865220891) + FormatNumber(viewport.bahy() * size.anzz()) + ResourceStrings.GetString(-1865220891) + FormatNumber(viewport.baia() * size.aoab()));
		Bounds viewbox = mapping.GetViewbox();
		writer.WriteAttributeString(ResourceStrings.GetString(-1864922558), FormatNumber(viewbox.bahu()) + ResourceStrings.GetString(-1865220891) + FormatNumber(viewbox.bahw()) + ResourceStrings.GetString(-1865220891) + FormatNumber(viewbox.bahy()) + ResourceStrings.GetString(-1865220891) + FormatNumber(viewbox.baia()));
		writer.WriteAttributeString(ResourceStrings.GetString(-1865309533), FormatMatrix(mapping.ceum));
		writer.WriteStartElement(ResourceStrings.GetString(-1864922796), ResourceStrings.GetString(-1864920041));
		StringBuilder stringBuilder = new StringBuilder();
		XmlWriter fragmentWriter = XmlWriter.Create(stringBuilder, new XmlWriterSettings
		{
			ConformanceLevel = ConformanceLevel.Fragment,
			OmitXmlDeclaration = true
		});
		try
		{
			// The nested context writes into a string fragment with the same id prefix, resources
			// and cache, at 1 pixel per point so no extra scale element attribute is added.
			// Sharing these keeps resource ids consistent between the outer and inner output.
			SvgContext fragmentContext = new SvgContext(fragmentWriter, context.GetIdPrefix(), size, context.GetResources(), 1.0);
			using (XmlDrawingContext fragmentDrawing = new XmlDrawingContext(fragmentContext, resources))
			{
				visual.Draw(fragmentDrawing);
			}
			// Flushes before reading the builder so all of the fragment's text is present.
			fragmentWriter.Flush();
			writer.WriteStartElement(ResourceStrings.GetString(-1865003981), ResourceStrings.GetString(-1864920041));
			fragmentContext.WriteFragment(writer, stringBuilder.ToString());
			writer.WriteEndElement();
		}
		finally
		{
			fragmentWriter?.Dispose();
		}
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	/// <summary>
	/// Records the draw, then writes it as XML unless the root layer is being rasterized; in that
	/// case the recorded command alone carries it.
	/// </summary>
	private protected override void DrawPathCore(ColorValue2 brush, Pen2 pen, PathBuilder geometry)
	{
		PathDrawCapture capture = new PathDrawCapture();
		capture.Brush = brush;
		capture.Pen = pen;
		capture.Geometry = geometry;
		Record(capture.ReplayDrawPath);
		if (!IsRasterizing())
		{
			WritePath(capture.Brush, capture.Pen, capture.Geometry);
		}
	}

	/// <summary>
	/// Formats with the invariant culture and rewrites any exponent form as plain digits. NaN and
	/// infinity throw NotSupportedException.
	/// </summary>
	internal static string FormatNumber(double value)
	{
		if (double.IsNaN(value) || double.IsInfinity(value))
		{
			throw new NotSupportedException(ResourceStrings.GetString(-1864922805));
		}
		string text = value.ToString(ResourceStrings.GetString(-1865222237), CultureInfo.InvariantCulture);
		int exponentIndex = text.IndexOf('E');
		if (exponentIndex < 0)
		{
			return text;
		}
		// Expands the exponent by moving the decimal point. For mantissa 1.2 and exponent 7,
		// pointPosition is 1+7=8, the digits are 12 once the separator is removed, and six zeros
		// are appended to give 12000000. When pointPosition is zero or less, the digits follow a
		// prefix and -pointPosition zeros; for 1.5 with exponent -5, four zeros come before 15.
		int exponent = int.Parse(text.Substring(exponentIndex + 1), CultureInfo.InvariantCulture);
		bool negative = text[0] == '-';
		string mantissa = text.Substring(negative ? 1 : 0, exponentIndex - (negative ? 1 : 0));
		int dotIndex = mantissa.IndexOf('.');
		int pointPosition = ((dotIndex < 0) ? mantissa.Length : dotIndex) + exponent;
		string digits = mantissa.Replace(ResourceStrings.GetString(-1865223385), string.Empty);
		text = ((pointPosition > 0) ? ((pointPosition >= digits.Length) ? (digits + new string('0', pointPosition - digits.Length)) : digits.Insert(pointPosition, ResourceStrings.GetString(-1865223385))) : (ResourceStrings.GetString(-1865300842) + new string('0', -pointPosition) + digits));
		if (!negative)
		{
			return text;
		}
		// Puts the sign back in front of the rewritten text.
		return ResourceStrings.GetString(-1865220544) + text;
	}

	/// <summary>
	/// Emits the six components in the order M11, M12, M21, M22, M31, M32, the last two being the
	/// translation.
	/// </summary>
	internal static string FormatMatrix(Matrix3x2 matrix)
	{
		return FormatNumber(matrix.M11) + ResourceStrings.GetString(-1865220891) + FormatNumber(matrix.M12) + ResourceStrings.GetString(-1865220891) + FormatNumber(matrix.M21) + ResourceStrings.GetString(-1865220891) + FormatNumber(matrix.M22) + ResourceStrings.GetString(-1865220891) + FormatNumber(matrix.M31) + ResourceStrings.GetString(-1865220891) + FormatNumber(matrix.M32);
	}

	/// <summary>
	/// Colors that cannot be split into alpha, red, green and blue bytes throw. Otherwise the
	/// result is a prefix followed by the four bytes in alpha, red, green, blue order, each
	/// formatted with the same format string.
	/// </summary>
	internal static string FormatColor(ColorValue2 color)
	{
		if (!color.aykj(out byte alpha, out byte red, out byte green, out byte blue))
		{
			throw new NotSupportedException(ResourceStrings.GetString(-1864922731));
		}
		return ResourceStrings.GetString(-1865220759) + alpha.ToString(ResourceStrings.GetString(-1865277251), CultureInfo.InvariantCulture) + red.ToString(ResourceStrings.GetString(-1865277251), CultureInfo.InvariantCulture) + green.ToString(ResourceStrings.GetString(-1865277251), CultureInfo.InvariantCulture) + blue.ToString(ResourceStrings.GetString(-1865277251), CultureInfo.InvariantCulture);
	}

	internal static void WriteGeometry(XmlWriter writer, PathBuilder geometry)
	{
		WriteGeometry(writer, geometry, Matrix3x2.Identity);
	}

	/// <summary>
	/// Writes the geometry element: the fill rule, the path's own transform combined with
	/// transform, then one child per figure holding its segments. A figure element stays open until
	/// the next figure or the end, because segments arrive as a flat sequence after their figure.
	/// </summary>
	internal static void WriteGeometry(XmlWriter writer, PathBuilder path, Matrix3x2 transform)
	{
		writer.WriteStartElement(ResourceStrings.GetString(-1864922667), ResourceStrings.GetString(-1864920041));
		writer.WriteAttributeString(ResourceStrings.GetString(-1864922686), path.csvj() == FillRule.Nonzero ? ResourceStrings.GetString(-1864923099) : ResourceStrings.GetString(-1864923085));
		Matrix3x2 matrix = path.csvh() * transform;
		if (!matrix.IsIdentity)
		{
			writer.WriteAttributeString(ResourceStrings.GetString(-1865309533), FormatMatrix(matrix));
		}
		bool figureOpen = false;
		using (PathBuilder.PathSegmentEnumerator segments = path.csvr())
		{
			while (segments.MoveNext())
			{
				PathBuilder.PathSegment current = segments.Current;
				// Segment kinds other than the five handled here are skipped without output.
				switch (current.ctbh())
				{
				case PathBuilder.SegmentKind.Figure:
				{
					if (figureOpen)
					{
						writer.WriteEndElement();
					}
					PathBuilder.PathFigure figure = (PathBuilder.PathFigure)current;
					writer.WriteStartElement(ResourceStrings.GetString(-1864923113), ResourceStrings.GetString(-1864920041));
					writer.WriteAttributeString(ResourceStrings.GetString(-1864923130), FormatPoint(figure.ctdf()));
					if (!figure.ctdg())
					{
						writer.WriteAttributeString(ResourceStrings.GetString(-1864923019), ResourceStrings.GetString(-1865187501));
					}
					if (figure.ctdh())
					{
						writer.WriteAttributeString(ResourceStrings.GetString(-1864923034), ResourceStrings.GetString(-1865187463));
					}
					figureOpen = true;
					break;
				}
				case PathBuilder.SegmentKind.Line:
				{
					PathBuilder.PathLine line = (PathBuilder.PathLine)current;
					writer.WriteStartElement(ResourceStrings.GetString(-1864923049), ResourceStrings.GetString(-1864920041));
					writer.WriteAttributeString(ResourceStrings.GetString(-1864923071), FormatPoint(line.ctcp()));
					WriteIsStroked(writer, line.ctcq());
					writer.WriteEndElement();
					break;
				}
				case PathBuilder.SegmentKind.Bezier:
				{
					PathBuilder.PathBezier bezier = (PathBuilder.PathBezier)current;
					writer.WriteStartElement(ResourceStrings.GetString(-1864922956), ResourceStrings.GetString(-1864920041));
					writer.WriteAttributeString(ResourceStrings.GetString(-1864923071), FormatPoint(bezier.ctah()) + ResourceStrings.GetString(-1865220374) + FormatPoint(bezier.ctai()) + ResourceStrings.GetString(-1865220374) + FormatPoint(bezier.ctaj()));
					WriteIsStroked(writer, bezier.ctak());
					writer.WriteEndElement();
					break;
				}
				case PathBuilder.SegmentKind.QuadraticBezier:
				{
					PathBuilder.PathQuadraticBezier quadratic = (PathBuilder.PathQuadraticBezier)current;
					writer.WriteStartElement(ResourceStrings.GetString(-1864922964), ResourceStrings.GetString(-1864920041));
					writer.WriteAttributeString(ResourceStrings.GetString(-1864923071), FormatPoint(quadratic.cszo()) + ResourceStrings.GetString(-1865220374) + FormatPoint(quadratic.cszp()));
					WriteIsStroked(writer, quadratic.cszq());
					writer.WriteEndElement();
					break;
				}
				case PathBuilder.SegmentKind.Arc:
				{
					PathBuilder.PathArc arc = (PathBuilder.PathArc)current;
					writer.WriteStartElement(ResourceStrings.GetString(-1864922997), ResourceStrings.GetString(-1864920041));
					writer.WriteAttributeString(ResourceStrings.GetString(-1864922886), FormatPoint(arc.csxk()));
					// Arc attributes are the end point, the two size components, a number
					// formatted as a decimal, a boolean written through XmlConvert, and one of two
					// strings chosen by csxl.
					writer.WriteAttributeString(ResourceStrings.GetString(-1864922898), FormatNumber(arc.csxj().anzz()) + ResourceStrings.GetString(-1865220891) + FormatNumber(arc.csxj().aoab()));
					writer.WriteAttributeString(ResourceStrings.GetString(-1864922925), FormatNumber(arc.csxn()));
					writer.WriteAttributeString(ResourceStrings.GetString(-1864922929), XmlConvert.ToString(arc.csxm()));
					writer.WriteAttributeString(ResourceStrings.GetString(-1864921282), arc.csxl() ? ResourceStrings.GetString(-1864921342) : ResourceStrings.GetString(-1864921303));
					WriteIsStroked(writer, arc.csxo());
					writer.WriteEndElement();
					break;
				}
				}
			}
		}
		if (figureOpen)
		{
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes a non-solid paint. A supported tile fill becomes a visual brush at the paint's
	/// opacity; otherwise the paint must be a linear or radial gradient group, or
	/// NotSupportedException is thrown.
	/// </summary>
	internal void WritePaintElement(XmlWriter writer, ColorValue2 paint)
	{
		CompositeFill fill = (object)paint.ayke() as CompositeFill;
		if (fill != null && IsSupportedTileFill(fill))
		{
			WriteVisualBrush(writer, fill, paint.aykf());
			return;
		}
		DrawingGroupNode group = (object)paint.ayke() as DrawingGroupNode;
		if (group == null)
		{
			throw new NotSupportedException(ResourceStrings.GetString(-1864921230));
		}
		RenderableBase shape = group.ahiz();
		if (!(shape is LinearShape linear))
		{
			if (!(shape is RadialShape radial))
			{
				throw new NotSupportedException(ResourceStrings.GetString(-1864921139));
			}
			writer.WriteStartElement(ResourceStrings.GetString(-1864921195), ResourceStrings.GetString(-1864920041));
			writer.WriteAttributeString(ResourceStrings.GetString(-1864921205), FormatPoint(radial.GetCenter()));
			writer.WriteAttributeString(ResourceStrings.GetString(-1864921114), FormatPoint(radial.GetEdgePoint()));
			// The same radius value is written to both radius attributes.
			writer.WriteAttributeString(ResourceStrings.GetString(-1864921111), FormatNumber(radial.GetRadius()));
			writer.WriteAttributeString(ResourceStrings.GetString(-1864921125), FormatNumber(radial.GetRadius()));
			WriteGradientAttributes(writer, radial, group);
		}
		else
		{
			writer.WriteStartElement(ResourceStrings.GetString(-1864921266), ResourceStrings.GetString(-1864920041));
			writer.WriteAttributeString(ResourceStrings.GetString(-1864923130), FormatPoint(linear.GetStart()));
			writer.WriteAttributeString(ResourceStrings.GetString(-1864921180), FormatPoint(linear.GetEnd()));
			WriteGradientAttributes(writer, linear, group);
		}
		writer.WriteStartElement((!(shape is LinearShape)) ? ResourceStrings.GetString(-1864921594) : ResourceStrings.GetString(-1864921490), ResourceStrings.GetString(-1864920041));
		for (int i = 0; i < group.ahjd(); i++)
		{
			ChildDrawing stop = group[i];
			writer.WriteStartElement(ResourceStrings.GetString(-1864921418), ResourceStrings.GetString(-1864920041));
			// Each stop's opacity is multiplied by the paint's opacity, since no opacity is
			// written on the gradient element. For example, a stop at 0.5 in a paint at 0.8 is
			// written at 0.4.
			writer.WriteAttributeString(ResourceStrings.GetString(-1864921437), FormatColor(stop.cezc().aykq(stop.cezc().aykf() * paint.aykf())));
			writer.WriteAttributeString(ResourceStrings.GetString(-1864921449), FormatNumber(stop.cezd()));
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	/// <summary>
	/// Registers a proxy under key in the resource cache and returns it both as the drawing context
	/// and as the image source, so GetImageSource(key) later finds the same object.
	/// </summary>
	protected override DrawingContextBase CreateImageSourceCore(object key, SizeD size, out CachedResource imageSource)
	{
		ImageSourceProxy proxy = new ImageSourceProxy(size, key, null);
		resources.AddCachedEntry(key, proxy);
		imageSource = proxy;
		return proxy;
	}

	/// <summary>
	/// Does its work only once. Unbalanced Push or PushLayer calls throw before any end element is
	/// written. The finally block still disposes the layer images and other held resources and
	/// marks the context closed, so a second Close returns at once.
	/// </summary>
	public override void Close()
	{
		if (closed)
		{
			return;
		}
		try
		{
			if (savedDepths.Count != 0 || savedTransforms.Count != 0 || layers.Count != 0)
			{
				throw new InvalidOperationException(ResourceStrings.GetString(-1864921446));
			}
			replayTarget?.Close();
			// Ends every element still open, including the constructor's outer element and groups
			// left open by IntersectClip.
			while (openElements > 0)
			{
				context.GetXmlWriter().WriteEndElement();
				openElements--;
			}
		}
		finally
		{
			foreach (Image<NormalizedVector4SourceC> item in layerImages)
			{
				item.Dispose();
			}
			layerImages.Clear();
			internalContext?.Dispose();
			apcx?.Dispose();
			rootLayer?.apfj?.Dispose();
			pendingCommands.Clear();
			closed = true;
		}
	}

	/// <summary>
	/// An empty brush draws nothing; otherwise a page-sized rectangle is filled with a default pen.
	/// </summary>
	public override void Clear(ColorValue2 brush)
	{
		if (!brush.aykd())
		{
			DrawRectangle(brush, default(Pen2), new Bounds(0.0, 0.0, context.GetOptions().anzz(), context.GetOptions().aoab()));
		}
	}

	public override void DrawGlyphRun(TextRun4 glyphRun, Vector2 baselineOrigin)
	{
		DrawGlyphRun(glyphRun, Matrix3x2.CreateTranslation(baselineOrigin), default(Pen2));
	}

	/// <summary>
	/// Records the run, then writes it as a glyph element when the fill is supported and the
	/// transform's linear part can be inverted; otherwise it falls back to an outline path. A
	/// non-empty pen always adds a separately written outline path with an empty fill.
	/// </summary>
	public override void DrawGlyphRun(TextRun4 glyphRun, Matrix3x2 transform, Pen2 pen)
	{
		GlyphRunCapture capture = new GlyphRunCapture();
		// Queued captures hold a normalized copy of the run, while immediate replay uses the run
		// as given.
		capture.Glyphs = ((replayTarget == null) ? glyphRun.Normalize() : glyphRun);
		capture.Transform = transform;
		capture.Paint = pen;
		Record(capture.ApplyGlyphRun);
		if (IsRasterizing())
		{
			return;
		}
		ColorValue2 fill = glyphRun.Font.caxc();
		if (!fill.aykd())
		{
			PathTransformOperation operation = new PathTransformOperation(in glyphRun, in capture.Transform, cyzj);
			ClipApplier.bvoc<PathTransformOperation>(ref fill, ref operation, BrushUnits.Absolute);
		}
		// The transform without its translation. The translation goes into the origin attributes,
		// and this part goes into the glyph element's own matrix.
		Matrix3x2 linearPart = new Matrix3x2(capture.Transform.M11, capture.Transform.M12, capture.Transform.M21, capture.Transform.M22, 0f, 0f);
		bool needsInverse = !fill.aykd() && !fill.ayke().__n9441fb98b926bcec159add5f() && !linearPart.IsIdentity;
		if (!IsSupportedPaint(fill) || (needsInverse && !Matrix3x2.Invert(linearPart, out _)))
		{
			PathBuilder outline = glyphRun.ToPath(capture.Transform);
			ClipOperation clip = new ClipOperation(outline, in pen);
			ClipApplier.bvoc<ClipOperation>(ref pen, ref clip, BrushUnits.Absolute);
			WritePath(fill, pen, outline);
			return;
		}
		// The linear part written on the element also applies to the paint inside it, so the paint
		// is first transformed by its inverse to stay where it was.
		if (needsInverse)
		{
			Matrix3x2.Invert(linearPart, out Matrix3x2 inverse);
			fill = fill.ayko(fill.ayke().__ne1b75adecabc967fcfb3e6bd(in inverse));
		}
		CmapTable fontData = glyphRun.Font.cawy().adey().svk();
		if (fontData == null)
		{
			throw new NotSupportedException(ResourceStrings.GetString(-1864921370));
		}
		if (!fill.aykd())
		{
			XmlWriter writer = context.GetXmlWriter();
			bool hasTransform = !currentTransform.IsIdentity;
			if (hasTransform)
			{
				// A non-identity current transform is written on a wrapping element rather than on
				// the glyph element, whose own matrix attribute holds the run's linear part.
				writer.WriteStartElement(ResourceStrings.GetString(-1865003981), ResourceStrings.GetString(-1864920041));
				writer.WriteAttributeString(ResourceStrings.GetString(-1864919944), FormatMatrix(currentTransform));
			}
			writer.WriteStartElement(ResourceStrings.GetString(-1864921796), ResourceStrings.GetString(-1864920041));
			writer.WriteAttributeString(ResourceStrings.GetString(-1864921809), context.GetResources().__neeff6ccb3b2b985954957eaf(context.GetIdPrefix(), fontData));
			// Registers the glyph indices used here with the font data in the shared resources.
			context.GetResources().__nf799cf77aaf4f7d5fee4e461(context.GetIdPrefix(), fontData, glyphRun.GetGlyphIndices());
			writer.WriteAttributeString(ResourceStrings.GetString(-1864921839), FormatNumber(glyphRun.Font.cawy().adfa()));
			writer.WriteAttributeString(ResourceStrings.GetString(-1864921737), FormatNumber(capture.Transform.M31));
			writer.WriteAttributeString(ResourceStrings.GetString(-1864921735), FormatNumber(capture.Transform.M32));
			if (capture.Transform.M11 != 1f || capture.Transform.M12 != 0f || capture.Transform.M21 != 0f || capture.Transform.M22 != 1f)
			{
				writer.WriteAttributeString(ResourceStrings.GetString(-1864919944), FormatMatrix(new Matrix3x2(capture.Transform.M11, capture.Transform.M12, capture.Transform.M21, capture.Transform.M22, 0f, 0f)));
			}
			if (fill.ayke().__n9441fb98b926bcec159add5f())
			{
				writer.WriteAttributeString(ResourceStrings.GetString(-1864919833), FormatColor(fill));
			}
			string text = glyphRun.ToString();
			// Text that starts with a particular string gets another string put in front of it.
			writer.WriteAttributeString(ResourceStrings.GetString(-1864921749), text.StartsWith(ResourceStrings.GetString(-1865225984), StringComparison.Ordinal) ? (ResourceStrings.GetString(-1864921785) + text) : text);
			writer.WriteAttributeString(ResourceStrings.GetString(-1864921778), FormatGlyphIndices(glyphRun));
			if (glyphRun.Font.caxe() == BidiDirection.RightToLeft)
			{
				writer.WriteAttributeString(ResourceStrings.GetString(-1864921680), ResourceStrings.GetString(-1865220809));
			}
			// Two font flags select one of three values; the attribute is left out when both flags
			// are false.
			if (fontData.__nbfee5e477ccc1a6fc34d8041() || fontData.__n12ed22570bc016087aa6f33f())
			{
				writer.WriteAttributeString(ResourceStrings.GetString(-1864921696), fontData.__nbfee5e477ccc1a6fc34d8041() ? fontData.__n12ed22570bc016087aa6f33f() ? ResourceStrings.GetString(-1864921619) : ResourceStrings.GetString(-1864921614) : ResourceStrings.GetString(-1864921703));
			}
			if (!fill.ayke().__n9441fb98b926bcec159add5f())
			{
				writer.WriteStartElement(ResourceStrings.GetString(-1864921662), ResourceStrings.GetString(-1864920041));
				WritePaintElement(writer, fill);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
			if (hasTransform)
			{
				writer.WriteEndElement();
			}
		}
		if (!pen.chaf())
		{
			PathBuilder strokeOutline = glyphRun.ToPath(capture.Transform);
			ClipOperation strokeClip = new ClipOperation(strokeOutline, in pen);
			ClipApplier.bvoc<ClipOperation>(ref pen, ref strokeClip, BrushUnits.Absolute);
			WritePath(ColorValue2.ayjw, pen, strokeOutline);
		}
	}

	/// <summary>
	/// A DrawingSource draws itself into this context at the position, so its own draw calls are
	/// recorded and written one by one, and nothing is recorded for the image itself.
	/// </summary>
	public override void DrawImage(CachedResource image, Bounds position)
	{
		ImageDrawCapture capture = new ImageDrawCapture();
		capture.Source = image;
		capture.Position = position;
		DrawingSource drawing = capture.Source as DrawingSource;
		if (drawing != null)
		{
			drawing.__na8fc65f5e532ad3da0db05a1(this, capture.Position);
			return;
		}
		Record(capture.ApplyImage);
		if (!IsRasterizing())
		{
			WriteImage(capture.Source, capture.Position);
		}
	}

	/// <summary>
	/// Records the target push and saves the element depth and transform that Pop restores.
	/// </summary>
	public override void Push()
	{
		Record(PageSizeResolver.PushCallback ?? (PageSizeResolver.PushCallback = PageSizeResolver.Instance.ApplyPush));
		savedDepths.Push(openElements);
		savedTransforms.Push(currentTransform);
	}

	/// <summary>
	/// Throws without a matching Push. Closes every element opened since that Push: for example, a
	/// Push at depth 1 followed by two clips leaves depth 3, and Pop writes two end elements.
	/// </summary>
	public override void Pop()
	{
		if (savedDepths.Count == 0)
		{
			throw new InvalidOperationException(ResourceStrings.GetString(-1864921446));
		}
		Record(PageSizeResolver.PopCallback ?? (PageSizeResolver.PopCallback = delegate(TransformedBrush2 target)
		{
			target.Pop();
		}));
		int depth = savedDepths.Pop();
		currentTransform = savedTransforms.Pop();
		while (openElements > depth)
		{
			context.GetXmlWriter().WriteEndElement();
			openElements--;
		}
	}

	/// <summary>
	/// Records the clip. Unless rasterizing, or unless the geometry's transformed bounds cover the
	/// whole page, it opens a group element whose clip child holds the geometry under
	/// currentTransform. The group is left open so later content nests inside it until Pop,
	/// PopLayer or Close.
	/// </summary>
	public override void IntersectClip(PathBuilder geometry)
	{
		PathBuilder clip = geometry;
		Record(delegate(TransformedBrush2 target)
		{
			target.IntersectClip(clip);
		});
		if (!IsRasterizing() && !CoversPage(geometry, currentTransform, context.GetOptions()))
		{
			context.GetXmlWriter().WriteStartElement(ResourceStrings.GetString(-1865003981), ResourceStrings.GetString(-1864920041));
			context.GetXmlWriter().WriteStartElement(ResourceStrings.GetString(-1864922064), ResourceStrings.GetString(-1864920041));
			WriteGeometry(context.GetXmlWriter(), geometry, currentTransform);
			context.GetXmlWriter().WriteEndElement();
			// Only the group counts as open; its clip child was already ended.
			openElements++;
		}
	}

	public override void PushLayer(BlendMode2 blendMode = BlendMode2.Normal, ColorValue effect = null)
	{
		LayerPushCapture capture = new LayerPushCapture();
		capture.BlendMode = blendMode;
		capture.Effect = effect;
		capture.Owner = this;
		// A layer is plain when its blend mode is Normal and its effect is null or simple.
		bool isPlain = capture.BlendMode == BlendMode2.Normal && (capture.Effect == null || IsSimpleEffect(capture.Effect));
		capture.State = new LayerState
		{
			Depth = openElements,
			Transform = currentTransform,
			ResourceId = context.NextId()
		};
		capture.IsRoot = layers.Count == 0;
		if (capture.IsRoot)
		{
			rootLayer = capture.State;
		}
		// A non-plain layer at any depth marks the root layer as needing a bitmap. If the root had
		// already been written, its id is added to the context's used ids before apdn runs.
		if (!isPlain)
		{
			rootLayer.NeedsBitmap = true;
			if (rootLayer.IsWritten)
			{
				context.GetUsedIds().Add(rootLayer.ResourceId);
			}
			apdn();
		}
		// Read after apdn, so the capture sees replayTarget as it is once that call returns.
		capture.HasReplay = replayTarget != null;
		Record(capture.ApplyLayer);
		layers.Push(capture.State);
		// Once rasterizing, the layer is recorded and stacked but writes no element and does not
		// raise openElements.
		if (IsRasterizing())
		{
			return;
		}
		capture.State.IsWritten = true;
		context.GetXmlWriter().WriteStartElement(ResourceStrings.GetString(-1865003981), ResourceStrings.GetString(-1864920041));
		context.GetXmlWriter().WriteAttributeString(ResourceStrings.GetString(-1864922572), capture.State.ResourceId);
		ColorValue mask = ((capture.Effect != null) ? capture.Effect.ToGrayscale() : null);
		// A solid mask becomes an opacity attribute taken from the mask samples. Any other mask
		// becomes a child element holding its paint transformed by currentTransform, with the
		// paint's opacity multiplied by the samples' opacity.
		if (mask != null)
		{
			if (mask.GetSamples().ayke().__n9441fb98b926bcec159add5f())
			{
				context.GetXmlWriter().WriteAttributeString(ResourceStrings.GetString(-1864922424), FormatNumber(mask.GetSamples().aykf()));
			}
			else
			{
				context.GetXmlWriter().WriteStartElement(ResourceStrings.GetString(-1864922066), ResourceStrings.GetString(-1864920041));
				ColorValue2 maskPaint = mask.GetSamples().aykw();
				maskPaint = maskPaint.ayko(maskPaint.ayke().__ne1b75adecabc967fcfb3e6bd(in currentTransform));
				WritePaintElement(context.GetXmlWriter(), maskPaint.aykq(maskPaint.aykf() * mask.GetSamples().aykf()));
				context.GetXmlWriter().WriteEndElement();
			}
		}
		openElements++;
	}

	/// <summary>
	/// Throws if no layer is pushed. Records the pop, restores the layer's transform and closes the
	/// elements opened since its push. When the last layer is popped and needs a bitmap,
	/// WriteLayerBitmap writes the changed pixels, and rasterizing ends because rootLayer is
	/// cleared.
	/// </summary>
	public override void PopLayer()
	{
		LayerPopCapture capture = new LayerPopCapture();
		capture.Owner = this;
		if (layers.Count == 0)
		{
			throw new InvalidOperationException(ResourceStrings.GetString(-1864922107));
		}
		capture.State = layers.Pop();
		// Recording before WriteLayerBitmap means that, with a replay target, the layer is already
		// popped on the target when its image is read.
		Record(capture.ApplyPop);
		currentTransform = capture.State.Transform;
		while (openElements > capture.State.Depth)
		{
			context.GetXmlWriter().WriteEndElement();
			openElements--;
		}
		if (layers.Count == 0)
		{
			if (capture.State.NeedsBitmap)
			{
				WriteLayerBitmap(capture.State);
			}
			rootLayer = null;
		}
	}

	public override void BeginHyperlink(string uri, bool isBeforeAnyContents, int pageIndex, string locationInDestination)
	{
		// A non-negative page index produces an internal link from a prefix, the one-based page
		// number and a suffix, so index 0 gives page 1. Otherwise uri is kept as given.
		hyperlinkUri = ((pageIndex >= 0) ? (ResourceStrings.GetString(-1864922013) + (pageIndex + 1).ToString(CultureInfo.InvariantCulture) + ResourceStrings.GetString(-1864922023)) : uri);
	}

	public override void EndHyperlink(Bounds boundingRectangle)
	{
		// The stored link is cleared even when nothing is written. A link is written only when it
		// is non-empty and rasterizing is off, as a path over the bounding rectangle with a fixed
		// fill and the link attribute.
		string text = hyperlinkUri;
		hyperlinkUri = null;
		if (!string.IsNullOrEmpty(text) && !IsRasterizing())
		{
			XmlWriter writer = context.GetXmlWriter();
			writer.WriteStartElement(ResourceStrings.GetString(-1864919822), ResourceStrings.GetString(-1864920041));
			WriteRenderTransform(writer);
			writer.WriteAttributeString(ResourceStrings.GetString(-1864919833), ResourceStrings.GetString(-1864922036));
			writer.WriteAttributeString(ResourceStrings.GetString(-1864921924), text);
			writer.WriteStartElement(ResourceStrings.GetString(-1864922230), ResourceStrings.GetString(-1864920041));
			WriteGeometry(writer, new PathBuilder().csvq().__nbd2e7efefde731475d1f2e54(boundingRectangle, true, true).__n9d2434347907ad9620bdbacc());
			writer.WriteEndElement();
			writer.WriteEndElement();
		}
	}

	public override bool IsSignatureAnnotation(object item)
	{
		return false;
	}

	public override DrawingContextBase CreateSignatureDrawingContext(Bounds rectangle)
	{
		return null;
	}

	public override void AddBookmark(int level, string text)
	{
	}

	public override CachedResource GetImageSource(object item)
	{
		// Returns what CreateImageSourceCore stored under item.
		return resources.GetCachedEntry(item);
	}

	public override void WriteComment(string text)
	{
	}

	public override void PrependTransform(Matrix3x2 matrix)
	{
		TransformCapture capture = new TransformCapture();
		capture.Transform = matrix;
		Record(capture.ApplyTransform);
		// The new matrix comes first in the product, so with the row-vector convention of
		// System.Numerics it acts before the existing transform. For example, a scale of 2
		// prepended to a translation of 10 maps the point 1,0 to 12,0.
		currentTransform = capture.Transform * currentTransform;
	}
}
