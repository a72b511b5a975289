using System;
using System.Globalization;
using System.Numerics;

internal sealed class LayoutBuilder : IRenderSource, System.IDisposable {
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] private readonly DoubleSize size;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] private readonly System.Numerics.Matrix3x2 transform;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] private readonly StyleSpec style;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] private readonly IResourceCache cache;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] private ContentWriter resource;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] private int version;
	public LayoutBuilder(DoubleSize size, System.Numerics.Matrix3x2 transform, StyleSpec style, IResourceCache cache) {
		this.size = size;
		this.transform = transform;
		this.style = style;
		this.cache = cache;
	}
	private LayoutBuilder(DoubleSize size, System.Numerics.Matrix3x2 transform, StyleSpec style, IResourceCache cache, ContentWriter resource) : this(size, transform, style, cache) {
		SetResource(resource);
		this.cache = cache;
	}
	public ContentWriter GetResource() {
		return resource;
	}
	private void SetResource(ContentWriter value) {
		resource = value;
	}
	public int GetVersion() {
		return version;
	}
	public void SetVersion(int value) {
		version = value;
	}
	public DrawingContext2 Build() {
		Bounds bounds = new Bounds(0d, 0d, size.GetWidth(), size.GetHeight());
		GeometryExtensions.TransformInPlace(in transform, ref bounds);
		if (GetResource() == null)
			SetResource(new DefaultResource(cache));
		return new LayoutResult(GetResource(), style);
	}
	void System.IDisposable.Dispose() {
		GetResource()?.Dispose();
	}
	object IRenderSource.GetContent() {
		throw new System.NotSupportedException();
	}
	SourceNode IRenderSource.GetSourceNode() {
		throw new System.NotSupportedException();
	}
	System.IO.Stream IRenderSource.GetStream() {
		throw new System.NotSupportedException();
	}
	double IRenderSource.GetWidth() {
		return size.GetWidth();
	}
	double IRenderSource.GetHeight() {
		return size.GetHeight();
	}
	double IRenderSource.GetDpi() {
		return 72d;
	}
}

internal readonly struct RunSlice {
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] private readonly ILineSource lines;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] private readonly int start;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] private readonly int length;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] private readonly RunKind kind;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] private readonly System.Numerics.Vector2 position;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] private readonly int index;
	internal RunSlice(int start, int length, RunKind kind, System.Numerics.Vector2 position, int index, ILineSource lines) {
		this.start = start;
		this.length = length;
		this.kind = kind;
		this.position = position;
		this.index = index;
		this.lines = lines;
	}
	public int GetStart() {
		return start;
	}
	public int GetLength() {
		return length;
	}
	public RunKind GetKind() {
		return kind;
	}
	public System.Numerics.Vector2 GetPosition() {
		return position;
	}
	internal int GetIndex() {
		return index;
	}
	public TextLine2 GetBaseRun() {
		return lines.GetLine();
	}
	public GlyphRun2 GetGlyphRun() {
		return lines.GetGlyphRun(GetIndex());
	}
	public EmbeddedObjectRun GetEmbeddedRun() {
		return lines.GetEmbeddedRun(GetIndex());
	}
	internal Paint GetPaint() {
		switch (GetKind()) {
			case RunKind.Glyphs:
				return GetGlyphRun().Layout.GetPaint();
			case RunKind.EmbeddedObject:
				return GetEmbeddedRun().GetPaint(GetBaseRun());
			default:
				return lines.Source().GetStyle().GetPaint();
		}
	}
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private string DebuggerDisplay {
		get {
			string text = ToString();
			switch (GetKind()) {
				case RunKind.Glyphs: {
					GlyphRun2 glyphRun = GetGlyphRun();
					string glyphText = ArrayHelper<char>.ToText(glyphRun.GetCharacters());
					string head = text == glyphText
						? string.Format(CultureInfo.InvariantCulture, StringResources.GetString(1104251154), text)
						: string.Format(CultureInfo.InvariantCulture, StringResources.GetString(1104250806), text, glyphText);
					string details = string.Format(CultureInfo.InvariantCulture, StringResources.GetString(1104250837),
						GetPosition().ToString(StringResources.GetString(1104250828), NumberFormatInfo.InvariantInfo),
						glyphRun.Layout.GetPaint(),
						glyphRun.Layout.GetBrush(),
						glyphRun.Layout.GetFont().GetDescriptor().GetTypeface());
					return string.Concat(head, details);
				}
				case RunKind.EmbeddedObject:
					return string.Format(CultureInfo.InvariantCulture, StringResources.GetString(1104250864), text,
						GetPosition().ToString(StringResources.GetString(1104250828), NumberFormatInfo.InvariantInfo),
						GetEmbeddedRun().GetPaint(GetBaseRun()));
				default:
					return text;
			}
		}
	}
	public override string ToString() {
		return lines.Source().GetText().Substring(GetStart(), GetLength());
	}
}

internal sealed class FontSpec : System.IEquatable<FontSpec> {
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] private TextFont font;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] private static readonly float italicSkew;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] private SkiaSharp.SKFont skiaFont;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] private double scaledAscent;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] private double scaledDescent;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] private FontDescriptor2 descriptor;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] private double size;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] private readonly double sizeRatio;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] private EvaluatorBase lastEvaluator;
	internal FontSpec() {
		SetDescriptor(new FontDescriptor2());
		scaledAscent = scaledDescent = -1d;
	}
	internal FontSpec(FontDescriptor2 descriptor, double size) {
		SetDescriptor(descriptor);
		SetSize(size);
		sizeRatio = GetSize() / GetDescriptor().GetReferenceSize();
	}
	static FontSpec() {
		italicSkew = (float)(-CachedTypeface.ItalicSkew);
	}
	internal TextFont GetTypeface() {
		if (font == null) {
			CachedTypeface typeface = GetDescriptor().GetTypeface();
			if (typeface == null)
				throw new System.InvalidOperationException();
			font = typeface.CreateFont((float)GetSize(), typeface.IsBold(), typeface.IsItalic());
		}
		return font;
	}
	internal SkiaSharp.SKFont GetFont(out bool created) {
		created = false;
		if (skiaFont == null) {
			CachedTypeface typeface = GetDescriptor().GetTypeface();
			SkiaSharp.SKFont newFont = new SkiaSharp.SKFont(typeface.GetSkiaTypeface(), (float)GetSize(), 1f, typeface.IsItalic() ? italicSkew : 0f) { Embolden = typeface.IsBold() };
			skiaFont = newFont;
			created = true;
		}
		return skiaFont;
	}
	internal void ReleaseFont() {
		if (skiaFont != null) {
			skiaFont.Dispose();
			skiaFont = null;
			CachedTypeface typeface = GetDescriptor().GetTypeface();
			if (typeface.GetSource().GetValue() is FontCacheEntry)
				typeface.Release();
		}
	}
	public FontDescriptor2 GetDescriptor() {
		return descriptor;
	}
	private void SetDescriptor(FontDescriptor2 value) {
		descriptor = value;
	}
	public double GetSize() {
		return size;
	}
	private void SetSize(double value) {
		size = value;
	}
	public double GetSizeRatio() {
		return sizeRatio;
	}
	public double GetScaledAscent() {
		if (scaledAscent == 0d)
			scaledAscent = GetDescriptor().GetMetrics().GetAscent() * GetSize();
		return scaledAscent;
	}
	public double GetScaledDescent() {
		if (scaledDescent == 0d)
			scaledDescent = GetDescriptor().GetMetrics().GetDescent() * GetSize();
		return scaledDescent;
	}
	public double MeasureSpan(EvaluatorBase evaluator, out double descent) {
		if (evaluator == null)
			return MeasureSpan(IdentityEvaluator.Instance, out descent);
		if (scaledAscent == 0d || (object)lastEvaluator != (object)evaluator) {
			int first, second;
			first = GetDescriptor().GetMetrics().GetDimensions(out second, evaluator);
			scaledAscent = evaluator.ComputeScaled(this, first, second, out scaledDescent);
			lastEvaluator = evaluator;
		}
		descent = scaledDescent;
		return scaledAscent;
	}
	internal void ApplyTypeface(CachedTypeface typeface, DefaultItem item, string name, double newSize) {
		GetDescriptor().Apply(typeface, item, name);
		SetSize(newSize);
	}
	public override bool Equals(object obj) {
		FontSpec other = obj as FontSpec;
		return other != null && Equals(other);
	}
	public bool Equals(FontSpec other) {
		return GetDescriptor().Equals(other.GetDescriptor()) && GetSize() == other.GetSize();
	}
	public override int GetHashCode() {
		return HashCombiner.Finish(HashCombiner.Mix(GetDescriptor().GetHashCode()) + GetSize().GetHashCode());
	}
}

internal interface IResourceCache {
	string ComputeKey(FontBase p0);
	string ComputeKey(System.IO.Stream p0);
	bool TryGetInstanceId(PaletteEntry p0, out int p1);
	bool TryGetInstanceId(FontSpec p0, out int p1);
	bool TryGetInstanceId(IResourceCache.LayoutKey p0, out int p1);
	bool TryGetInstanceId(GlyphCell[] p0, out int p1);
	bool TryGetInstanceId(PatternBase p0, out int p1);
	bool TryGetInstanceId(Pen2 p0, out int p1);
	bool TryGetInstanceId(ArrayHelper<byte> p0, out int p1);
	bool TryGetLayout(object p0, out LayoutBuilder p1);
	bool TryCreateLayout(object p0, DoubleSize p1, StyleSpec p2, [System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out LayoutBuilder p3);
	ContentWriter CloneResource(ContentWriter p0);

	internal struct LayoutKey : System.IEquatable<IResourceCache.LayoutKey> {
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] public readonly FontSpec Font;
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] public readonly ColorSpec Brush;
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] public readonly PaletteEntry Text;
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] public readonly Paint Paint;
		public LayoutKey(FontSpec font, ColorSpec brush, PaletteEntry text, Paint paint) {
			Font = font;
			Brush = brush;
			Text = text;
			Paint = paint;
		}
		public LayoutKey(LayoutSource source) : this(source.GetFont(), source.GetBrush(), source.GetText(), source.GetPaint()) { }
		public override int GetHashCode() {
			return System.HashCode.Combine<Paint, PaletteEntry, ColorSpec, FontSpec>(Paint, Text, Brush, Font);
		}
		public override bool Equals(object obj) {
			if (obj is IResourceCache.LayoutKey) {
				IResourceCache.LayoutKey other = (IResourceCache.LayoutKey)obj;
				return Equals(other);
			}
			return false;
		}
		public bool Equals(IResourceCache.LayoutKey other) {
			return Paint == other.Paint && (object)Brush == (object)other.Brush && Text == other.Text && Font.Equals(other.Font);
		}
	}

	internal struct ItemsKey : System.IEquatable<IResourceCache.ItemsKey> {
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] public readonly GlyphCell[] items;
		public ItemsKey(GlyphCell[] items) {
			this.items = items;
		}
		public override int GetHashCode() {
			System.HashCode hash = default(System.HashCode);
			for (int i = 0; i < items.Length; i++)
				items[i].AddTo(ref hash);
			return hash.ToHashCode();
		}
		public override bool Equals(object obj) {
			if (obj is IResourceCache.ItemsKey) {
				IResourceCache.ItemsKey other = (IResourceCache.ItemsKey)obj;
				return Equals(other);
			}
			return false;
		}
		public bool Equals(IResourceCache.ItemsKey other) {
			int? length = items?.Length;
			int? otherLength = other.items?.Length;
			if (length != otherLength)
				return false;
			if (items == null)
				return true;
			for (int i = 0; i < items.Length; i++) {
				if (!items[i].Equals(other.items[i]))
					return false;
			}
			return true;
		}
	}
}

internal sealed class ColorConverter {
	private readonly ColorConverter.ChannelScale luma;
	private readonly ColorConverter.ChannelScale blueChroma;
	private readonly ColorConverter.ChannelScale redChroma;
	private readonly ColorConverter.ChromaMap chromaMap;
	public ColorConverter(Coefficient[] ranges, Coefficient[] weights) {
		if (ranges == null)
			ranges = DefaultRanges;
		if (weights == null)
			weights = DefaultWeights;
		if (ranges.Length != 6)
			ThrowHelper3.ThrowFormatError(StringResources.GetString(1104329859));
		if (weights.Length != 3)
			ThrowHelper3.ThrowFormatError(StringResources.GetString(1104329927));
		luma = new ColorConverter.ChannelScale(ranges[0], ranges[1], 255);
		blueChroma = new ColorConverter.ChannelScale(ranges[2], ranges[3], 127);
		redChroma = new ColorConverter.ChannelScale(ranges[4], ranges[5], 127);
		chromaMap = new ColorConverter.ChromaMap(weights[0], weights[1], weights[2]);
	}
	private static readonly Coefficient[] DefaultWeights = new Coefficient[] { new Coefficient(299u, 1000u), new Coefficient(587u, 1000u), new Coefficient(114u, 1000u) };
	private static readonly Coefficient[] DefaultRanges = new Coefficient[] { new Coefficient(0u, 1u), new Coefficient(255u, 1u), new Coefficient(128u, 1u), new Coefficient(255u, 1u), new Coefficient(128u, 1u), new Coefficient(255u, 1u) };
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public PixelColor2 Convert(byte y, byte cb, byte cr) {
		float n = luma.Apply(y);
		float o = blueChroma.Apply(cb);
		float s = redChroma.Apply(cr);
		return chromaMap.ToColor(n, o, s);
	}
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	private static byte ToByte(float value) {
		return (byte)MathUtils.Clamp((int)MathF.Round(value), 0, 255);
	}
	private readonly struct ChannelScale {
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] private readonly float scale;
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] private readonly float offset;
		public ChannelScale(Coefficient min, Coefficient max, int range) {
			float n = min.ToSingle();
			float o = max.ToSingle();
			scale = range / (o - n);
			offset = scale * n;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public float Apply(float value) {
			return value * scale - offset;
		}
	}
	private readonly struct ChromaMap {
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] private readonly float redFactor;
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] private readonly float blueFactor;
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] private readonly float greenLuma;
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] private readonly float greenRed;
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] private readonly float greenBlue;
		public ChromaMap(Coefficient red, Coefficient green, Coefficient blue) {
			redFactor = 2f - 2f * red.ToSingle();
			blueFactor = 2f - 2f * blue.ToSingle();
			greenLuma = (1f - blue.ToSingle() - red.ToSingle()) / green.ToSingle();
			greenRed = 2f * red.ToSingle() * (red.ToSingle() - 1f) / green.ToSingle();
			greenBlue = 2f * blue.ToSingle() * (blue.ToSingle() - 1f) / green.ToSingle();
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public PixelColor2 ToColor(float y, float cb, float cr) {
			return new PixelColor2() { R = ColorConverter.ToByte(cr * redFactor + y), G = ColorConverter.ToByte(greenLuma * y + greenRed * cr + greenBlue * cb), B = ColorConverter.ToByte(cb * blueFactor + y), A = 255 };
		}
	}
}

internal sealed class OwnedItems {
	private FrameContext owner;
	private readonly System.Collections.Generic.List<CounterState> items = new System.Collections.Generic.List<CounterState>();
	public OwnedItems() { }
	public FrameContext GetOwner() {
		return owner;
	}
	public void SetOwner(FrameContext value) {
		owner = value;
	}
	public System.Collections.Generic.List<CounterState> GetItems() {
		return items;
	}
}

internal sealed class ChunkedDeflateStream : System.IO.Stream {
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] private static readonly byte[] dictionaryId = new byte[4];
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] private readonly ByteSource source;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] private bool disposed;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] private int remaining;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] private readonly System.Func<int> nextChunk;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] private static readonly System.Func<int> NoMoreChunks = () => 0;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] private System.IO.Compression.DeflateStream inflater;
	public ChunkedDeflateStream(ByteSource source) : this(source, NoMoreChunks) { }
	public ChunkedDeflateStream(ByteSource source, System.Func<int> nextChunk) {
		this.source = source;
		this.nextChunk = nextChunk;
	}
	public override bool CanRead {
		get {
			return source.CanRead;
		}
	}

	public override bool CanSeek {
		get {
			return false;
		}
	}

	public override bool CanWrite {
		get {
			throw new System.NotSupportedException();
		}
	}

	public override long Length {
		get {
			throw new System.NotSupportedException();
		}
	}

	public override long Position {
		get {
			throw new System.NotSupportedException();
		}

		set {
			throw new System.NotSupportedException();
		}
	}

	public System.IO.Compression.DeflateStream GetInflater() {
		return inflater;
	}
	private void SetInflater(System.IO.Compression.DeflateStream value) {
		inflater = value;
	}
	public bool BeginChunk(int length, bool throwOnError) {
		remaining = length;
		return GetInflater() != null || TryReadHeader(throwOnError);
	}

	public override void Flush() {
		throw new System.NotSupportedException();
	}

	public override int ReadByte() {
		remaining--;
		return source.ReadByte();
	}

	public override int Read(byte[] buffer, int offset, int count) {
		if (remaining == 0) {
			remaining = nextChunk.Invoke();
			if (remaining == 0)
				return 0;
		}
		int toRead = Math.Min(count, remaining);
		int total = source.Read(buffer, offset, toRead);
		remaining -= total;
		long length = source.Length;
		int read = 0;
		offset += total;
		while (remaining == 0 && total < count) {
			remaining = nextChunk.Invoke();
			if (remaining == 0)
				return total;
			offset += read;
			if (offset >= length || offset >= count)
				return total;
			toRead = Math.Min(count - total, remaining);
			read = source.Read(buffer, offset, toRead);
			remaining -= read;
			if (read == 0)
				return total;
			total += read;
		}
		return total;
	}

	public override long Seek(long offset, System.IO.SeekOrigin origin) {
		throw new System.NotSupportedException();
	}

	public override void SetLength(long value) {
		throw new System.NotSupportedException();
	}

	public override void Write(byte[] buffer, int offset, int count) {
		throw new System.NotSupportedException();
	}

	protected override void Dispose(bool disposing) {
		if (disposed)
			return;
		if (disposing && GetInflater() != null) {
			GetInflater().Dispose();
			SetInflater(null);
		}
		base.Dispose(disposing);
		disposed = true;
	}

	private bool TryReadHeader(bool throwOnError) {
		int cmf = source.ReadByte();
		int flags = source.ReadByte();
		remaining -= 2;
		if (cmf == -1 || flags == -1)
			return false;
		if ((cmf & 15) == 8) {
			int windowBits = (cmf & 240) >> 4;
			if (windowBits > 7) {
				if (throwOnError)
					throw new RenderException($"{StringResources.GetString(1104337269)}{windowBits}");
				return false;
			}
		} else {
			if (throwOnError)
				throw new RenderException($"{StringResources.GetString(1104336519)}{cmf}");
			return false;
		}
		if ((flags & 32) != 0) {
			if (source.Read(dictionaryId, 0, 4) != 4)
				return false;
			remaining -= 4;
		}
		SetInflater(new System.IO.Compression.DeflateStream(this, System.IO.Compression.CompressionMode.Decompress, true));
		return true;
	}
}

internal ref struct SpanList<T> where T : unmanaged {
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] private PooledBuffer4<T> buffer;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] private System.Span<T> span;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] private bool disposed;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] private int count;
	public SpanList(int capacity) {
		if (capacity < 1)
			capacity = 4;
		buffer = new PooledBuffer4<T>(capacity);
		span = buffer.GetSpan();
		disposed = false;
		count = 0;
		SetCount(0);
	}
	public readonly int GetCount() {
		return count;
	}
	private void SetCount(int value) {
		count = value;
	}
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public T this[int index] {
		get {
			if ((uint)index >= (uint)GetCount())
				ThrowIndexOutOfRange();
			return span[index];
		}
		set {
			if ((uint)index >= (uint)GetCount())
				Append(value);
			else
				span[index] = value;
		}
	}
	public void Append(T item) {
		if ((uint)GetCount() >= (uint)span.Length) {
			int newLength = Math.Max(span.Length * 2, 4);
			if ((uint)newLength > Array.MaxLength)
				newLength = Array.MaxLength;
			PooledBuffer4<T> newBuffer = new PooledBuffer4<T>(newLength);
			System.Span<T> newSpan = newBuffer.GetSpan();
			span.CopyTo(newSpan);
			buffer.Dispose();
			buffer = newBuffer;
			span = newSpan;
		}
		{
			ref var currRef = ref span;
			int currIndex = GetCount();
			SetCount(currIndex + 1);
			currRef[currIndex] = item;
		}
	}

	public T Dequeue() {
		int last = GetCount() - 1;
		if (last < 0)
			ThrowEmpty();
		T item = span[0];
		span = span.Slice(1);
		SetCount(last);
		return item;
	}

	public T Pop() {
		int last = GetCount() - 1;
		if (last < 0)
			ThrowEmpty();
		SetCount(last);
		return span[last];
	}

	public void Clear() {
		SetCount(0);
		span = buffer.GetSpan();
	}

	public void Dispose() {
		if (disposed)
			return;
		buffer.Dispose();
		disposed = true;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

	private static void ThrowIndexOutOfRange() {
		throw new System.InvalidOperationException(StringResources.GetString(1104314998));
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

	private static void ThrowEmpty() {
		throw new System.InvalidOperationException(StringResources.GetString(1104315322));
	}
}

internal static class SerializerHelper {
	public static T ReadValue<T>(BoxContainer source, bool flag) {
		return IValueConverter<T>.Default.Read(source, flag);
	}
	public static void WriteValue<T>(IWriter writer, T value) {
		IValueConverter<T>.Default.Write(writer, value);
	}
}
