/*
 * Records drawing calls as closures instead of rendering them, and replays them in call order onto
 * another drawing context, optionally scaled into a target rectangle. The same object is also an
 * image source, so one recording can be drawn inside another; DrawImage replays IReplayable
 * sources instead of drawing them as images. Arguments the caller could still change, such as
 * dashed strokes, alpha masks, glyph runs, paths and clip lists, are copied or built before
 * capture. Nested image contexts form a parent chain searched by FindImageSource, and bitmap
 * images are cached by DataKey so that repeats share one copied stream.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Numerics;
using System.Runtime.CompilerServices;
using GemBox.Drawing;
using GemBox.Drawing.Imaging;

internal sealed class RecordedDrawingContext : DrawingContext3, IReplayable, ImageSource3
{
	/// <summary>
	/// Size must be positive and finite in both directions or construction throws; the first
	/// recorded action clips to the full size, so each replay starts clipped to it.
	/// </summary>
	internal RecordedDrawingContext(DoubleSize size, object imageData = null, RecordedDrawingContext parent = null)
	{
		bool flag = size.GetWidth() <= 0.0 || size.GetHeight() <= 0.0 || double.IsNaN(size.GetWidth()) || double.IsNaN(size.GetHeight()) || double.IsInfinity(size.GetWidth()) || double.IsInfinity(size.GetHeight());
		if (flag)
		{
			throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898190950));
		}
		this.size = size;
		this.imageData = imageData;
		this.parent = parent;
		this.IntersectClip(new PreciseRect(size));
	}

	object ImageSource3.DataKey
	{
		get
		{
			return this;
		}
	}

	/// <summary>
	/// A recording has no encoded form, so format and stream requests fail; DrawImage here replays
	/// IReplayable sources instead of asking for them.
	/// </summary>
	ImageFormat2 ImageSource3.GetFormat()
	{
		throw new NotSupportedException();
	}

	System.IO.Stream ImageSource3.GetStream()
	{
		throw new NotSupportedException();
	}

	double ImageSource3.GetWidth()
	{
		return this.size.GetWidth();
	}

	double ImageSource3.GetHeight()
	{
		return this.size.GetHeight();
	}

	double ImageSource3.GetDpi()
	{
		return 72.0;
	}

	/// <summary>
	/// All recording goes through here, so after Close every drawing call throws, while reads such
	/// as LineNumber still work.
	/// </summary>
	private void Record(Action<DrawingContext3> action)
	{
		bool closed = this.closed;
		if (closed)
		{
			throw new InvalidOperationException(ResourceStrings.ResolveString(1898191001));
		}
		this.actions.Add(action);
	}

	/// <summary>
	/// Strokes with no dash entries (dash.axki() is 0) are kept as they are; otherwise a new stroke
	/// gets its own copy of the dash values, with its other properties unchanged.
	/// </summary>
	private static Stroke CloneStroke(Stroke stroke)
	{
		DashPattern dash = stroke.GetDash();
		int num = dash.axki();
		bool flag = num == 0;
		Stroke result;
		if (flag)
		{
			result = stroke;
		}
		else
		{
			double[] array = new double[num];
			for (int i = 0; i < num; i++)
			{
				array[i] = dash[i];
			}
			result = new Stroke(stroke.GetPaint(), stroke.GetThickness(), stroke.GetCap(), stroke.GetJoin(), stroke.GetMiterLimit(), new DashPattern(array, dash.axkh()));
		}
		return result;
	}

	/// <summary>
	/// A null mask, or one whose alpha mask is empty, is kept as is; otherwise the alpha bytes are
	/// copied into a new ValueList so that the recorded mask holds its own bytes.
	/// </summary>
	private static MaskedPaint CloneMask(MaskedPaint mask)
	{
		Nullable<Slice2<byte>> nullable = mask?.GetAlphaMask();
		return (mask == null || nullable.Value.Count == 0) ? mask : new MaskedPaint(mask.GetLuminosityMask(), mask.GetPaint(), new Slice2<byte>(new ValueList<byte>(nullable.Value.ToArray()), 0, nullable.Value.Count));
	}

	/// <summary>
	/// Push and Pop bracket the replay, so the added transform and any clips it records are undone
	/// afterwards, even when replay throws. Example: a 100×50 recording drawn into bounds at (10,
	/// 20) sized 200×100 passes 2, 2, 10 and 20 to CreateAffine.
	/// </summary>
	public void ReplayWithinClip(DrawingContext3 drawingContext, PreciseRect bounds)
	{
		drawingContext.Push();
		try
		{
			drawingContext.PrependTransform(GeometryHelpers.CreateAffine(bounds.GetWidth() / this.size.GetWidth(), bounds.GetHeight() / this.size.GetHeight(), bounds.GetX(), bounds.GetY()));
			this.Replay(drawingContext);
		}
		finally
		{
			drawingContext.Pop();
		}
	}

	public void Replay(DrawingContext3 drawingContext)
	{
		// Replaying onto itself would record into the very list being enumerated, so it is
		// rejected up front.
		bool flag = (object)drawingContext == this;
		if (flag)
		{
			throw new InvalidOperationException(ResourceStrings.ResolveString(1898191016));
		}
		// A nested replay of this context during its own replay is skipped silently, which ends
		// recursion when a recording draws itself, directly or through an ancestor found by
		// FindImageSource.
		bool replaying = this.replaying;
		if (!replaying)
		{
			this.replaying = true;
			try
			{
				List<Action<DrawingContext3>>.Enumerator enumerator = this.actions.GetEnumerator();
				while (enumerator.MoveNext())
				{
					Action<DrawingContext3> action = enumerator.Current;
					action(drawingContext);
				}
			}
			finally
			{
				this.replaying = false;
			}
		}
	}

	public override int PageNumber
	{
		get
		{
			return 0;
		}
	}

	public override int LineNumber
	{
		get
		{
			return this.lineNumber;
		}
		// Stores the value for later reads and also records it, so the target receives the same
		// line number at the same point of the replay.
		set
		{
			int value2 = value;
			this.lineNumber = value2;
			this.Record(delegate(DrawingContext3 drawingContext)
			{
				drawingContext.LineNumber = value2;
			});
		}
	}

	public override void Close()
	{
		// Only marks the recording closed; the recorded actions remain and can still be replayed.
		this.closed = true;
	}

	public override void Clear(Brush4 fill)
	{
		// A clear is recorded as a full-size rectangle with a default stroke.
		this.DrawRectangle(fill, default(Stroke), new PreciseRect(this.size));
	}

	public override void DrawLine(Stroke stroke, Vector2 x, Vector2 y)
	{
		// Each draw method clones the stroke first, then captures the clone with the remaining
		// arguments in a closure that repeats the call on the replay target.
		Stroke stroke2 = stroke;
		stroke2 = RecordedDrawingContext.CloneStroke(stroke2);
		this.Record(delegate(DrawingContext3 drawingContext)
		{
			drawingContext.DrawLine(stroke2, x, y);
		});
	}

	public override void DrawRectangle(Brush4 fill, Stroke stroke, PreciseRect rect)
	{
		Stroke stroke2 = stroke;
		stroke2 = RecordedDrawingContext.CloneStroke(stroke2);
		this.Record(delegate(DrawingContext3 drawingContext)
		{
			drawingContext.DrawRectangle(fill, stroke2, rect);
		});
	}

	public override void DrawGeometryWithBrush(Brush4 fill, Stroke stroke, PreciseRect rect, DoubleSize element)
	{
		Stroke stroke2 = stroke;
		stroke2 = RecordedDrawingContext.CloneStroke(stroke2);
		this.Record(delegate(DrawingContext3 drawingContext)
		{
			drawingContext.DrawGeometryWithBrush(fill, stroke2, rect, element);
		});
	}

	public override void DrawEllipse(Brush4 fill, Stroke stroke, Vector2 center, DoubleSize element)
	{
		Stroke stroke2 = stroke;
		stroke2 = RecordedDrawingContext.CloneStroke(stroke2);
		this.Record(delegate(DrawingContext3 drawingContext)
		{
			drawingContext.DrawEllipse(fill, stroke2, center, element);
		});
	}

	public override void DrawRoundedRectangle(Brush4 fill, Stroke stroke, PreciseRect rect, double radiusX, double radiusY)
	{
		Stroke stroke2 = stroke;
		stroke2 = RecordedDrawingContext.CloneStroke(stroke2);
		this.Record(delegate(DrawingContext3 drawingContext)
		{
			drawingContext.DrawRoundedRectangle(fill, stroke2, rect, radiusX, radiusY);
		});
	}

	public override void DrawExtendedRectangle(Brush4 fill, Stroke stroke, PreciseRect rect, double radiusTopLeft, double radiusTopRight, double radiusBottomRight, double radiusBottomLeft)
	{
		Stroke stroke2 = stroke;
		stroke2 = RecordedDrawingContext.CloneStroke(stroke2);
		this.Record(delegate(DrawingContext3 drawingContext)
		{
			drawingContext.DrawExtendedRectangle(fill, stroke2, rect, radiusTopLeft, radiusTopRight, radiusBottomRight, radiusBottomLeft);
		});
	}

	public override void DrawPath(Brush4 fill, Stroke stroke, PathGeometry4 pathGeometry)
	{
		Stroke stroke2 = stroke;
		stroke2 = RecordedDrawingContext.CloneStroke(stroke2);
		// The path is passed through afsf() before capture, and the closure draws that result
		// rather than the caller's object.
		PathGeometry4 pathGeometry2 = pathGeometry.afsf();
		this.Record(delegate(DrawingContext3 drawingContext)
		{
			drawingContext.DrawPath(fill, stroke2, pathGeometry2);
		});
	}

	private protected override void DrawPathCore(Brush4 fill, Stroke stroke, PathGeometry4 pathGeometry)
	{
		// DrawPath is overridden to record directly, so recording does not pass through this hook.
		throw new NotSupportedException();
	}

	public override void DrawGlyphRun(GlyphRun4 glyphTypeface, Vector2 baselineOrigin)
	{
		// The glyph run is built now, so the closure replays a finished run.
		GlyphRun4 glyphTypeface2 = glyphTypeface.Build();
		this.Record(delegate(DrawingContext3 drawingContext)
		{
			drawingContext.DrawGlyphRun(glyphTypeface2, baselineOrigin);
		});
	}

	public override void DrawGlyphRun(GlyphRun4 glyphTypeface, Matrix3x2 renderTransform, Stroke backgroundBrush)
	{
		Stroke backgroundBrush2 = backgroundBrush;
		backgroundBrush2 = RecordedDrawingContext.CloneStroke(backgroundBrush2);
		GlyphRun4 glyphTypeface2 = glyphTypeface.Build();
		this.Record(delegate(DrawingContext3 drawingContext)
		{
			drawingContext.DrawGlyphRun(glyphTypeface2, renderTransform, backgroundBrush2);
		});
	}

	public override void DrawImage(ImageSource3 imageSource, PreciseRect rect)
	{
		ImageSource3 imageSource2 = imageSource;
		// Bitmap images are swapped for cached copies before capture, so each data key's stream is
		// read once.
		BitmapImageSource bitmap = imageSource as BitmapImageSource;
		bool flag = bitmap != null;
		if (flag)
		{
			imageSource2 = this.GetCachedImage(bitmap);
		}
		this.Record(delegate(DrawingContext3 drawingContext)
		{
			// Decided at replay time: a recording or other IReplayable is replayed scaled into
			// rect rather than drawn as an image, since a recording supplies no stream.
			IReplayable replayable = imageSource2 as IReplayable;
			bool flag3 = replayable != null;
			if (flag3)
			{
				replayable.ReplayWithinClip(drawingContext, rect);
			}
			else
			{
				drawingContext.DrawImage(imageSource2, rect);
			}
		});
	}

	/// <summary>
	/// The first image with a given DataKey reads its stream into a new cache entry. Later images
	/// with that key get a new wrapper sharing the entry's stream, format, size, dpi and tag, but
	/// taking crop, effects, labels and index from themselves. Example: one bitmap drawn twice with
	/// different crops is read once and yields two sources that differ only in crop.
	/// </summary>
	private ImageSource3 GetCachedImage(BitmapImageSource image)
	{
		RecordedDrawingContext.CachedImageSource cached;
		bool flag = this.cachedImages.TryGetValue(image.DataKey, out cached);
		ImageSource3 result;
		if (flag)
		{
			result = new RecordedDrawingContext.CachedImageSource(image, cached);
		}
		else
		{
			this.cachedImages.Add(image.DataKey, cached = new RecordedDrawingContext.CachedImageSource(image, null));
			result = cached;
		}
		return result;
	}

	public override void PushLayer(BlendMode compositeMode = BlendMode.Normal, MaskedPaint opacityMask = null)
	{
		BlendMode compositeMode2 = compositeMode;
		MaskedPaint opacityMask2 = opacityMask;
		opacityMask2 = RecordedDrawingContext.CloneMask(opacityMask2);
		this.Record(delegate(DrawingContext3 drawingContext)
		{
			drawingContext.PushLayer(compositeMode2, opacityMask2);
		});
	}

	public override void PopLayer()
	{
		this.Record(delegate(DrawingContext3 drawingContext)
		{
			drawingContext.PopLayer();
		});
	}

	public override void Push()
	{
		this.Record(delegate(DrawingContext3 drawingContext)
		{
			drawingContext.Push();
		});
	}

	public override void Pop()
	{
		this.Record(delegate(DrawingContext3 drawingContext)
		{
			drawingContext.Pop();
		});
	}

	public override void PrependTransform(Matrix3x2 matrix)
	{
		this.Record(delegate(DrawingContext3 drawingContext)
		{
			drawingContext.PrependTransform(matrix);
		});
	}

	public override void IntersectClip(PreciseRect rect)
	{
		this.Record(delegate(DrawingContext3 drawingContext)
		{
			drawingContext.IntersectClip(rect);
		});
	}

	public override void IntersectClip(IEnumerable<ValueTuple<GlyphRun4, Matrix3x2>> clipPaths)
	{
		// The sequence is walked once now and each glyph run built, so later changes to it do not
		// affect the recording.
		List<ValueTuple<GlyphRun4, Matrix3x2>> clipPaths2 = new List<ValueTuple<GlyphRun4, Matrix3x2>>();
		foreach (ValueTuple<GlyphRun4, Matrix3x2> valueTuple in clipPaths)
		{
			ValueTuple<GlyphRun4, Matrix3x2> valueTuple2 = valueTuple;
			clipPaths2.Add(new ValueTuple<GlyphRun4, Matrix3x2>(valueTuple2.Item1.Build(), valueTuple2.Item2));
		}
		this.Record(delegate(DrawingContext3 drawingContext)
		{
			drawingContext.IntersectClip(clipPaths2);
		});
	}

	public override void IntersectClip(PathGeometry4 pathGeometry)
	{
		PathGeometry4 pathGeometry2 = pathGeometry.afsf();
		this.Record(delegate(DrawingContext3 drawingContext)
		{
			drawingContext.IntersectClip(pathGeometry2);
		});
	}

	public override void BeginHyperlink(string url, bool annotation, int page, string name)
	{
		this.Record(delegate(DrawingContext3 drawingContext)
		{
			drawingContext.BeginHyperlink(url, annotation, page, name);
		});
	}

	public override void EndHyperlink(PreciseRect bounds)
	{
		this.Record(delegate(DrawingContext3 drawingContext)
		{
			drawingContext.EndHyperlink(bounds);
		});
	}

	/// <summary>
	/// Signatures and automatic bookmarks are not offered: these members report false or null,
	/// while AddBookmark calls are still recorded.
	/// </summary>
	public override bool IsSignatureAnnotation(object annotationObject)
	{
		return false;
	}

	public override DrawingContext3 CreateSignatureDrawingContext(PreciseRect rect)
	{
		return null;
	}

	public override object SignatureDetached
	{
		get
		{
			return null;
		}
	}

	public override bool CreateBookmarksUsingHeadings
	{
		get
		{
			return false;
		}
	}

	public override bool CreateBookmarksUsingBookmarks
	{
		get
		{
			return false;
		}
	}

	public override void AddBookmark(int level, string title)
	{
		this.Record(delegate(DrawingContext3 drawingContext)
		{
			drawingContext.AddBookmark(level, title);
		});
	}

	/// <summary>
	/// Walks from this context up the parent chain. At each level it first looks for a child
	/// registered under the exact key, then compares that level's own image data after
	/// UnwrapImageKey. Example: asking for (img, 2.0) matches a context created with (img, 0.5),
	/// since both unwrap to img, but a child lookup needs the exact tuple. Returns null when
	/// nothing matches up to the root.
	/// </summary>
	private ImageSource3 FindImageSource(object imageData)
	{
		object obj = RecordedDrawingContext.UnwrapImageKey(imageData);
		for (RecordedDrawingContext context = this; context != null; context = context.parent)
		{
			RecordedDrawingContext child;
			bool flag = context.childContexts.TryGetValue(imageData, out child);
			if (flag)
			{
				return child;
			}
			bool flag2 = object.Equals(RecordedDrawingContext.UnwrapImageKey(context.imageData), obj);
			if (flag2)
			{
				return context;
			}
		}
		return null;
	}

	/// <summary>
	/// Recursive, so nested tuples such as ((img, 1.0), 2.0) also reduce to img; any other value
	/// comes back unchanged.
	/// </summary>
	private static object UnwrapImageKey(object image)
	{
		bool flag = image is ValueTuple<object, double>;
		object result;
		if (flag)
		{
			result = RecordedDrawingContext.UnwrapImageKey(((ValueTuple<object, double>)image).Item1);
		}
		else
		{
			result = image;
		}
		return result;
	}

	public override ImageSource3 GetImageSource(object imageData)
	{
		return this.FindImageSource(imageData);
	}

	/// <summary>
	/// A found source means nothing new needs drawing, so null is returned with imageSource set.
	/// Otherwise a child is created with this as parent and registered under the raw key. Add never
	/// meets a duplicate, because such a key would already have been found at the first level of
	/// FindImageSource, and a null key already throws in that lookup.
	/// </summary>
	protected override DrawingContext3 CreateImageSourceCore(object imageData, DoubleSize size, out ImageSource3 imageSource)
	{
		imageSource = this.FindImageSource(imageData);
		bool flag = imageSource != null;
		DrawingContext3 result;
		if (flag)
		{
			result = null;
		}
		else
		{
			RecordedDrawingContext child = new RecordedDrawingContext(size, imageData, this);
			this.childContexts.Add(imageData, child);
			imageSource = child;
			result = child;
		}
		return result;
	}

	public override void WriteComment(string text)
	{
		this.Record(delegate(DrawingContext3 drawingContext)
		{
			drawingContext.WriteComment(text);
		});
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly DoubleSize size;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly object imageData;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly RecordedDrawingContext parent;

	/// <summary>
	/// Recorded calls in call order; Replay runs them front to back.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly List<Action<DrawingContext3>> actions = new List<Action<DrawingContext3>>();

	/// <summary>
	/// Children created by CreateImageSourceCore, keyed by the raw image data including any tuple
	/// wrapper.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Dictionary<object, RecordedDrawingContext> childContexts = new Dictionary<object, RecordedDrawingContext>();

	/// <summary>
	/// Bitmap cache entries keyed by DataKey, each holding the fully read stream of the first image
	/// seen with that key.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Dictionary<object, RecordedDrawingContext.CachedImageSource> cachedImages = new Dictionary<object, RecordedDrawingContext.CachedImageSource>();

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int lineNumber;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool closed;

	/// <summary>
	/// True only while Replay runs; guards against re-entrant replay.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool replaying;

	/// <summary>
	/// Snapshot of a bitmap source: the encoded bytes and basic properties come from the image or
	/// from an earlier entry with the same key, while crop, effects, labels and index always come
	/// from the image passed in.
	/// </summary>
	private sealed class CachedImageSource : BitmapImageSource, ImageSource3
	{
		internal CachedImageSource(BitmapImageSource imageObject, RecordedDrawingContext.CachedImageSource sourceDrawingImageSource = null)
		{
			this.dataKey = imageObject.DataKey;
			bool flag = sourceDrawingImageSource == null;
			if (flag)
			{
				this.format = imageObject.GetFormat();
				// The whole source stream is read into a non-writable MemoryStream, so the
				// caller's stream is not used again afterwards.
				this.stream = new System.IO.MemoryStream(StreamExtensions3.ReadAllBytes(imageObject.GetStream()), false);
				this.width = imageObject.GetWidth();
				this.height = imageObject.GetHeight();
				this.dpi = imageObject.GetDpi();
				this.tag = imageObject.GetTag();
			}
			else
			{
				this.format = sourceDrawingImageSource.GetFormat();
				// Shares the earlier entry's stream object instead of copying the bytes again.
				this.stream = sourceDrawingImageSource.GetStream();
				this.width = sourceDrawingImageSource.GetWidth();
				this.height = sourceDrawingImageSource.GetHeight();
				this.dpi = sourceDrawingImageSource.GetDpi();
				this.tag = sourceDrawingImageSource.GetTag();
			}
			this.crop = imageObject.Crop;
			this.effects = imageObject.GetEffects();
			this.primaryLabel = imageObject.bqyk;
			this.secondaryLabel = imageObject.bqyl;
			this.optionalIndex = imageObject.GetOptionalIndex();
		}

		public object DataKey
		{
			get
			{
				return this.dataKey;
			}
		}

		[SpecialName]
		public ImageFormat2 GetFormat()
		{
			return this.format;
		}

		[SpecialName]
		public System.IO.Stream GetStream()
		{
			return this.stream;
		}

		[SpecialName]
		public double GetWidth()
		{
			return this.width;
		}

		[SpecialName]
		public double GetHeight()
		{
			return this.height;
		}

		[SpecialName]
		public double GetDpi()
		{
			return this.dpi;
		}

		[SpecialName]
		public object GetTag()
		{
			return this.tag;
		}

		public EdgeThickness Crop
		{
			get
			{
				return this.crop;
			}
		}

		[SpecialName]
		public BitmapEffects GetEffects()
		{
			return this.effects;
		}

		[SpecialName]
		public string GetPrimaryLabel()
		{
			return this.primaryLabel;
		}

		[SpecialName]
		public string GetSecondaryLabel()
		{
			return this.secondaryLabel;
		}

		[SpecialName]
		public int? GetOptionalIndex()
		{
			return this.optionalIndex;
		}

		private readonly object dataKey;

		private readonly ImageFormat2 format;

		private readonly System.IO.Stream stream;

		private readonly double width;

		private readonly double height;

		private readonly double dpi;

		private readonly object tag;

		private readonly EdgeThickness crop;

		private readonly BitmapEffects effects;

		private readonly string primaryLabel;

		private readonly string secondaryLabel;

		private readonly int? optionalIndex;
	}
}
