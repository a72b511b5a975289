/*
 * Groups several independent internal helpers: a root resource node, a package importer, a
 * cache-backed URI resolver, a mutable frame state, a structural position matcher, a one-field
 * binary record, a metrics view, a page-sized content box, a transform builder and a glyph table
 * directory reader. SourceNode builds its child collection once, on first access, from items its
 * subclass supplies, and skips subclass hooks when disabled. TransformBuilder keeps an ordered
 * list of size-dependent matrix factories that Compile multiplies together only once a box size is
 * known. FrameState2 is copied field by field, with new Fill and Outline objects and an optional
 * copy of the entry list. TableDirectory reads two counts from an absolute stream offset and then
 * the arrays they size.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

/// <summary>
/// Root of a resource tree: GetRootCore returns this node itself, and the enabled flag decides
/// whether the subclass is asked for child items and wrappers at all.
/// </summary>
internal abstract class SourceNode : ResourceNode, IDisposable
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly string sourcePath;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ChildCollection children;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool disposed;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly bool enabled;

	protected SourceNode(bool isEnabled, string path)
	{
		enabled = isEnabled;
		// A null path is stored as an empty string, so GetSourcePath and ToString never pass on
		// null.
		sourcePath = path ?? string.Empty;
	}

	public bool IsEnabled()
	{
		return enabled;
	}

	public sealed override string GetTypeName()
	{
		return StringTable.GetString(-1060707650);
	}

	public sealed override string GetSourcePath()
	{
		return sourcePath;
	}

	/// <summary>
	/// The first call builds the collection through CreateChildren and caches it. Later calls
	/// return the same instance, so EnumerateChildItems runs at most once per node.
	/// </summary>
	public ChildCollection GetChildren()
	{
		if (children == null)
			children = CreateChildren();

		return children;
	}

	protected sealed override SourceNode GetRootCore()
	{
		return this;
	}

	private ChildCollection CreateChildren()
	{
		ChildCollection collection = new ChildCollection(this);

		// A disabled source never calls EnumerateChildItems, so its collection gets no items
		// added.
		if (IsEnabled())
		{
			foreach (NodeItem item in EnumerateChildItems())
				collection.Add(item);
		}

		return collection;
	}

	/// <summary>
	/// A disabled source skips the subclass's CreateWrapper and wraps the node in a plain
	/// NamedEntryCollection.
	/// </summary>
	internal NamedEntryCollection Wrap(ResourceNode node)
	{
		if (!IsEnabled())
			return new NamedEntryCollection(node);

		return CreateWrapper(node);
	}

	/// <summary>
	/// The disposed flag makes repeated Dispose calls run Release(true) only once. It is set after
	/// Release returns, so if Release throws, a later Dispose runs it again.
	/// </summary>
	public void Dispose()
	{
		if (!disposed)
		{
			Release(true);
			disposed = true;
		}
	}

	/// <summary>
	/// Hook for subclasses that hold resources; the base version does nothing.
	/// </summary>
	protected virtual void Release(bool disposing)
	{
	}

	/// <summary>
	/// Yields this node first and then each child. Iterating past the root calls GetChildren, which
	/// builds the children if that has not happened yet.
	/// </summary>
	internal IEnumerable<ResourceNode> EnumerateSelfAndChildren()
	{
		yield return this;

		foreach (NodeItem item in GetChildren())
			yield return item;
	}

	public override string ToString()
	{
		return string.Format(null, StringTable.GetString(-1060960015), GetSourcePath(), IsEnabled());
	}

	/// <summary>
	/// Supplies the child items. It is called only from CreateChildren, and only while the node is
	/// enabled.
	/// </summary>
	protected abstract System.Collections.Generic.IEnumerable<NodeItem> EnumerateChildItems();

	protected abstract NamedEntryCollection CreateWrapper(ResourceNode node);

	internal abstract NodeItem CreateItem(string name, string path, bool isEnabled);
}

/// <summary>
/// Package reader that carries a ColorIndex set through SetContext. ReadAsync passes itself and the
/// render context to an ImportOperation, which AsyncReader runs over the stream.
/// </summary>
internal sealed class ContentImporter : EncoderBase, IIndexedColorSource, IPackageReader
{
	private ColorIndex colorIndex;

	public ColorIndex GetColorIndex()
	{
		return colorIndex;
	}

	public void SetContext(ColorIndex value)
	{
		colorIndex = value;
	}

	public EncodeResult ReadAsync(RenderContext2 context, System.IO.Stream stream, System.Threading.CancellationToken cancellationToken)
	{
		// Only the stream is checked for null here; the context is passed on unchecked.
		Guard.NotNull<System.IO.Stream>(stream, StringTable.GetString(-1060723926));

		return AsyncReader.Run(new ImportOperation(context, this), context, stream, cancellationToken);
	}
}

/// <summary>
/// Resolves URIs through an optional resource cache first and falls back to the wrapped resolver.
/// </summary>
internal sealed class CachingUriResolver : IUriResolver
{
	private readonly IResourceCache cache;
	private IUriResolver inner;

	public CachingUriResolver(IResourceCache resourceCache, IUriResolver innerResolver)
	{
		cache = resourceCache;
		inner = innerResolver;
	}

	public Uri BaseUri()
	{
		return inner.BaseUri();
	}

	/// <summary>
	/// With a cache, the URI is made absolute against the inner resolver's base URI and looked up.
	/// A missing resource returns null, and cached bytes come back in a new MemoryStream. Otherwise
	/// the resource's own URI replaces the input and the inner resolver loads it. Without a cache,
	/// the input goes straight to the inner resolver.
	/// </summary>
	public System.IO.MemoryStream ResolveStream(string uri, string contentType)
	{
		if (cache != null)
		{
			IExternalResource resource = cache.ResolveResource(new DefaultLoadOptions(BaseUri()).ResolveUri(uri), contentType);

			cache.ReleaseResource(resource);

			if (resource.IsMissing())
				return null;

			if (resource.GetContent() != null)
				return new System.IO.MemoryStream(resource.GetContent());

			uri = resource.GetUri().ToString();
		}

		return inner.ResolveStream(uri, contentType);
	}
}

/// <summary>
/// Mutable per-frame state. Defaults: repeat 1; max length, offset and anchor -1; an empty entry
/// list; zero bounds; null Fill and Outline.
/// </summary>
internal sealed class FrameState2
{
	private int repeat = 1;

	private ushort formatCode;

	private GlyphId status;

	private int position;

	private bool hidden;

	private bool locked;

	private CellFormat format;

	private ParseSource source;

	private int index;

	private bool absolute;

	private int maxLength = -1;

	private int offset = -1;

	private int anchor = -1;

	private bool isFixed;

	private bool isFinal;

	private List<PendingEntry> entries = new List<PendingEntry>();

	private LayoutRect bounds = new LayoutRect(0, 0, 0, 0);

	public FrameState2(ParseSource parseSource)
	{
		SetSource(parseSource);
	}

	/// <summary>
	/// Copies every field except isFixed, which stays false. Fill and Outline are rebuilt from the
	/// source's values, so later changes to those objects on one state do not reach the other. With
	/// skipEntries the new state keeps its own empty list; otherwise it gets a new list holding the
	/// same PendingEntry items.
	/// </summary>
	public FrameState2(FrameState2 other, bool skipEntries = false)
	{
		SetFormatCode(other.GetFormatCode());
		SetStatus(other.GetStatus());
		SetPosition(other.GetPosition());
		SetRepeat(other.GetRepeat());
		SetHidden(other.IsHidden());
		SetLocked(other.IsLocked());
		SetFormat(other.GetFormat());
		SetSource(other.GetSource());
		SetIndex(other.GetIndex());
		SetAbsolute(other.IsAbsolute());
		SetMaxLength(other.GetMaxLength());
		SetOffset(other.GetOffset());
		SetAnchor(other.GetAnchor());
		SetFinal(other.IsFinal());

		if (other.Fill != null)
			Fill = new BrushSpec(other.Fill.GetColor(), other.Fill.GetTransparency(), other.Fill.GetFillType());

		if (other.Outline != null)
			Outline = new GlyphProperties(other.Outline.GetWidth(), other.Outline.GetColor(), other.Outline.GetDashStyle(), other.Outline.GetCapStyle());

		if (!skipEntries)
			SetEntries(new List<PendingEntry>(other.GetEntries()));
		SetBounds(other.GetBounds());
	}

	public ushort GetFormatCode()
	{
		return formatCode;
	}

	public void SetFormatCode(ushort value)
	{
		formatCode = value;
	}

	public GlyphId GetStatus()
	{
		return status;
	}

	public void SetStatus(GlyphId value)
	{
		status = value;
	}

	public int GetPosition()
	{
		return position;
	}

	public void SetPosition(int value)
	{
		position = value;
	}

	public bool IsHidden()
	{
		return hidden;
	}

	public void SetHidden(bool value)
	{
		hidden = value;
	}

	public bool IsLocked()
	{
		return locked;
	}

	public void SetLocked(bool value)
	{
		locked = value;
	}

	/// <summary>
	/// A fixed state is never supported. Otherwise the status value, cast to uint, must lie in
	/// CharRanges.
	/// </summary>
	public bool IsSupportedStatus()
	{
		if (!IsFixed())
			return CharRanges.Contains((uint)GetStatus().GetValue());

		return false;
	}

	/// <summary>
	/// Every supported status is recoverable. An unsupported one is recoverable only if Outline is
	/// set, the status value is 2503, the state is not absolute and the offset is negative; the
	/// default offset of -1 passes that last test.
	/// </summary>
	public bool IsRecoverableError()
	{
		if (!IsSupportedStatus())
		{
			if (Outline != null)
			{
				if (GetStatus().GetValue() == 2503 && !IsAbsolute())
					return GetOffset() < 0;
			}

			return false;
		}

		return true;
	}

	public int GetRepeat()
	{
		return repeat;
	}

	public void SetRepeat(int value)
	{
		repeat = value;
	}

	public CellFormat GetFormat()
	{
		return format;
	}

	public void SetFormat(CellFormat value)
	{
		format = value;
	}

	public ParseSource GetSource()
	{
		return source;
	}

	public void SetSource(ParseSource value)
	{
		source = value;
	}

	public int GetIndex()
	{
		return index;
	}

	public void SetIndex(int value)
	{
		index = value;
	}

	public bool IsAbsolute()
	{
		return absolute;
	}

	public void SetAbsolute(bool value)
	{
		absolute = value;
	}

	public int GetMaxLength()
	{
		return maxLength;
	}

	public void SetMaxLength(int value)
	{
		maxLength = value;
	}

	public int GetOffset()
	{
		return offset;
	}

	public void SetOffset(int value)
	{
		offset = value;
	}

	public int GetAnchor()
	{
		return anchor;
	}

	public void SetAnchor(int value)
	{
		anchor = value;
	}

	public List<PendingEntry> GetEntries()
	{
		return entries;
	}

	public void SetEntries(List<PendingEntry> value)
	{
		entries = value;
	}

	public LayoutRect GetBounds()
	{
		return bounds;
	}

	public void SetBounds(LayoutRect value)
	{
		bounds = value;
	}

	public bool IsFixed()
	{
		return isFixed;
	}

	public void SetFixed(bool value)
	{
		isFixed = value;
	}

	public bool IsFinal()
	{
		return isFinal;
	}

	public void SetFinal(bool value)
	{
		isFinal = value;
	}

	public BrushSpec Fill { get; set; }

	public GlyphProperties Outline { get; set; }

	/// <summary>
	/// Formats eight values with the invariant culture. GetSource must be non-null, or the GetName
	/// call throws.
	/// </summary>
	private string BuildDescription()
	{
		return FormattableString.Invariant(System.Runtime.CompilerServices.FormattableStringFactory.Create(StringTable.GetString(-1060723441), new object[] { GetFormatCode(), GetStatus().GetName(), GlyphId.Describe(GetStatus()), GetFormat(), GetSource().GetName(), GetIndex(), GetMaxLength(), IsFinal() }));
	}

	internal string GetDescription() => BuildDescription();
}

/// <summary>
/// Base for deferred actions run through Execute. The private protected constructor allows derived
/// classes only within this assembly.
/// </summary>
internal abstract class PendingOperation2 : ObjectBase
{
	private protected PendingOperation2()
	{
	}

	internal abstract void Execute();
}

/// <summary>
/// Structural matcher that accepts a node when the selector's position equals offset + k*step for
/// some k of zero or more.
/// </summary>
internal sealed class RuleFilter : IRuleMatcher
{
	private readonly string text;
	private readonly int step;
	private readonly int offset;
	private readonly RuleFilter.Selector selector;

	public RuleFilter(string text, int step, int offset, RuleFilter.Selector selector)
	{
		this.text = text;
		this.step = step;
		this.offset = offset;
		this.selector = selector;
	}

	public MatchCategory Category()
	{
		return MatchCategory.Structural;
	}

	public bool TryMatch(MarkupNode node, out IRuleMatcher matcher)
	{
		matcher = null;

		int position = selector(node);

		// The selector returning a negative position rejects the node outright.
		if (position < 0)
			return false;

		int difference = position - offset;

		// Matches when the difference is zero, or has the same sign as step and is a multiple of
		// it. With step 2 and offset 1, position 5 gives 4 and matches, while position 4 gives 3
		// and fails. With step -1 and offset 3, positions 3, 2, 1 and 0 match. With step 0 a
		// nonzero difference fails the sign test, so the modulo is never reached.
		if (difference != 0 && (Math.Sign(difference) != Math.Sign(step) || difference % step != 0))
			return false;

		// On success the out matcher is this filter itself.
		matcher = this;

		return true;
	}

	public override string ToString() => text;

	public delegate int Selector(MarkupNode node);
}

/// <summary>
/// Record whose body is a single 32-bit unsigned ordinal. The type and reserved header fields come
/// from the two static descriptors passed to the base.
/// </summary>
internal sealed class UintRecord : RecordBase<UintRecord>
{
	private static readonly FieldDescriptor<ushort>.Descriptor typeDescriptor = new FieldDescriptor<ushort>.Descriptor(StringTable.GetString(-1060855130), 0b111);
	private static readonly FieldDescriptor<uint>.Descriptor reservedDescriptor = new FieldDescriptor<uint>.Descriptor(StringTable.GetString(-1060905710), 4);

	private uint ordinal;

	public UintRecord() :
		base(typeDescriptor, reservedDescriptor)
	{
	}

	public uint GetOrdinal()
	{
		return ordinal;
	}

	public void SetOrdinal(uint value)
	{
		ordinal = value;
	}

	protected override void ReadBody(ExtendedBinaryReader reader)
	{
		SetOrdinal(reader.ReadUInt32());
	}

	protected override void WriteBody(RecordWriter writer)
	{
		writer.Write(GetOrdinal());
	}

	/// <summary>
	/// Builds a record from each descriptor's default value and an ordinal of 0.
	/// </summary>
	public static UintRecord CreateDefault()
	{
		var record = new UintRecord();
		record.SetTypeValue(typeDescriptor.GetDefaultValue());
		record.SetReservedValue(reservedDescriptor.GetDefaultValue());
		record.SetOrdinal(0U);

		return record;
	}

	/// <summary>
	/// Copies the type value, reserved value and ordinal into a new record.
	/// </summary>
	public override UintRecord Clone()
	{
		var record = new UintRecord();
		record.SetTypeValue(GetTypeValue());
		record.SetReservedValue(GetReservedValue());
		record.SetOrdinal(GetOrdinal());

		return record;
	}
}

/// <summary>
/// Pass-through view in which every member forwards to the source, so a null source makes each call
/// throw.
/// </summary>
internal sealed class MetricsView
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal readonly IMetricsSource source;

	internal MetricsView(IMetricsSource metricsSource)
	{
		source = metricsSource;
	}

	public int Count()
	{
		return source.GetCount();
	}

	public double Mean()
	{
		return source.GetMean();
	}

	public double Total()
	{
		return source.GetTotal();
	}

	internal double Deviation()
	{
		return source.GetDeviation();
	}

	public override string ToString()
	{
		return source.ToString();
	}
}

internal sealed partial class LayoutMetrics2 : IContentBox, IDisposable
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly PageSize pageSize;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly System.Numerics.Matrix3x2 transform;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly FontContext fontContext;

	public LayoutMetrics2(PageSize size, System.Numerics.Matrix3x2 matrix, FontContext context)
	{
		pageSize = size;
		transform = matrix;
		fontContext = context;
	}

	/// <summary>
	/// The canvas passed here is stored in Runs, and this object's Dispose disposes it.
	/// </summary>
	public LayoutMetrics2(PageSize size, System.Numerics.Matrix3x2 matrix, FontContext context, Canvas3<ArgbPixel> canvas)
		: this(size, matrix, context)
	{
		Runs = canvas;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public Canvas3<ArgbPixel> Runs
	{
		get
		{
			return runs;
		}

		private set
		{
			runs = value;
		}
	}

	/// <summary>
	/// Disposes the canvas and clears Runs, so a second call does nothing.
	/// </summary>
	void System.IDisposable.Dispose()
	{
		if (Runs != null)
		{
			Runs.Dispose();
			Runs = null;
		}
	}

	/// <summary>
	/// As a content box this object supplies only its size. Width and height come from the page
	/// size, and depth is always 72; the data key, brush and stream all throw
	/// NotSupportedException.
	/// </summary>
	object IContentBox.DataKey
	{
		get
		{
			throw new NotSupportedException();
		}
	}

	ImageFormat3 IContentBox.GetBrush()
	{
		throw new NotSupportedException();
	}

	System.IO.Stream IContentBox.OpenStream()
	{
		throw new NotSupportedException();
	}

	double IContentBox.GetWidth()
	{
		return pageSize.GetWidth();
	}

	double IContentBox.GetHeight()
	{
		return pageSize.GetHeight();
	}

	double IContentBox.GetDepth()
	{
		return 72;
	}
}

/// <summary>
/// Keeps an ordered list of matrix factories. Compile evaluates each factory with the box size and
/// multiplies the results in list order. System.Numerics uses row vectors, so earlier entries apply
/// first: prepended transforms run before appended ones.
/// </summary>
internal sealed class TransformBuilder
{
	private readonly List<Func<BoxSize, System.Numerics.Matrix4x4>> factories = new List<Func<BoxSize, System.Numerics.Matrix4x4>>();

	public TransformBuilder PrependPathTransform(AnchorPoint anchor, Alignment alignment, float factor)
	{
		// The factory captures its arguments and receives the BoxSize only in Compile, so
		// size-dependent transforms can be added before the size is known.
		return Prepend((BoxSize size) => MatrixMath.CreateEdgeMatrix(size, anchor, alignment, factor));
	}

	public TransformBuilder AppendPathTransform(AnchorPoint anchor, Alignment alignment, float factor)
	{
		return Append((BoxSize size) => MatrixMath.CreateEdgeMatrix(size, anchor, alignment, factor));
	}

	public TransformBuilder PrependRotationDegrees(float degrees)
	{
		return PrependRotation(AngleConverter.ToRadians(degrees));
	}

	public TransformBuilder PrependRotation(float radians)
	{
		return Prepend((BoxSize size) => new System.Numerics.Matrix4x4(MatrixMath.CreateRightAlignMatrix(radians, size)));
	}

	internal TransformBuilder PrependRotationDegrees(float degrees, System.Numerics.Vector2 center)
	{
		return PrependRotation(AngleConverter.ToRadians(degrees), center);
	}

	internal TransformBuilder PrependRotation(float radians, System.Numerics.Vector2 center)
	{
		return PrependMatrix(System.Numerics.Matrix4x4.CreateRotationZ(radians, new System.Numerics.Vector3(center, 0)));
	}

	public TransformBuilder AppendRotationDegrees(float degrees)
	{
		return AppendRotation(AngleConverter.ToRadians(degrees));
	}

	public TransformBuilder AppendRotation(float radians)
	{
		return Append((BoxSize size) => new System.Numerics.Matrix4x4(MatrixMath.CreateRightAlignMatrix(radians, size)));
	}

	internal TransformBuilder AppendRotationDegrees(float degrees, System.Numerics.Vector2 center)
	{
		return AppendRotation(AngleConverter.ToRadians(degrees), center);
	}

	internal TransformBuilder AppendRotation(float radians, System.Numerics.Vector2 center)
	{
		return AppendMatrix(System.Numerics.Matrix4x4.CreateRotationZ(radians, new System.Numerics.Vector3(center, 0)));
	}

	public TransformBuilder PrependScale(float scale)
	{
		return PrependMatrix(System.Numerics.Matrix4x4.CreateScale(scale));
	}

	public TransformBuilder PrependScale(Size2 scale)
	{
		return PrependScale((System.Numerics.Vector2)scale);
	}

	public TransformBuilder PrependScale(System.Numerics.Vector2 scale)
	{
		return PrependMatrix(System.Numerics.Matrix4x4.CreateScale(new System.Numerics.Vector3(scale, 1)));
	}

	public TransformBuilder AppendScale(float scale)
	{
		return AppendMatrix(System.Numerics.Matrix4x4.CreateScale(scale));
	}

	public TransformBuilder AppendScale(Size2 scale)
	{
		return AppendScale((System.Numerics.Vector2)scale);
	}

	public TransformBuilder AppendScale(System.Numerics.Vector2 scale)
	{
		return AppendMatrix(System.Numerics.Matrix4x4.CreateScale(new System.Numerics.Vector3(scale, 1)));
	}

	internal TransformBuilder PrependSkewDegrees(float skewX, float skewY)
	{
		return PrependSkew(AngleConverter.ToRadians(skewX), AngleConverter.ToRadians(skewY));
	}

	public TransformBuilder PrependSkew(float skewX, float skewY)
	{
		return Prepend((BoxSize size) => new System.Numerics.Matrix4x4(MatrixMath.CreateBottomAlignMatrix(skewX, skewY, size)));
	}

	public TransformBuilder PrependSkewDegrees(float skewX, float skewY, System.Numerics.Vector2 center)
	{
		return PrependSkew(AngleConverter.ToRadians(skewX), AngleConverter.ToRadians(skewY), center);
	}

	public TransformBuilder PrependSkew(float skewX, float skewY, System.Numerics.Vector2 center)
	{
		return PrependMatrix(new System.Numerics.Matrix4x4(System.Numerics.Matrix3x2.CreateSkew(skewX, skewY, center)));
	}

	internal TransformBuilder AppendSkewDegrees(float skewX, float skewY)
	{
		return AppendSkew(AngleConverter.ToRadians(skewX), AngleConverter.ToRadians(skewY));
	}

	public TransformBuilder AppendSkew(float skewX, float skewY)
	{
		return Append((BoxSize size) => new System.Numerics.Matrix4x4(MatrixMath.CreateBottomAlignMatrix(skewX, skewY, size)));
	}

	public TransformBuilder AppendSkewDegrees(float skewX, float skewY, System.Numerics.Vector2 center)
	{
		return AppendSkew(AngleConverter.ToRadians(skewX), AngleConverter.ToRadians(skewY), center);
	}

	public TransformBuilder AppendSkew(float skewX, float skewY, System.Numerics.Vector2 center)
	{
		return AppendMatrix(new System.Numerics.Matrix4x4(System.Numerics.Matrix3x2.CreateSkew(skewX, skewY, center)));
	}

	public TransformBuilder PrependTranslation(Metrics offset)
	{
		return PrependTranslation((System.Numerics.Vector2)offset);
	}

	public TransformBuilder PrependTranslation(System.Numerics.Vector2 offset)
	{
		return PrependMatrix(System.Numerics.Matrix4x4.CreateTranslation(new System.Numerics.Vector3(offset, 0)));
	}

	public TransformBuilder AppendTranslation(Metrics offset)
	{
		return AppendTranslation((System.Numerics.Vector2)offset);
	}

	public TransformBuilder AppendTranslation(System.Numerics.Vector2 offset)
	{
		return AppendMatrix(System.Numerics.Matrix4x4.CreateTranslation(new System.Numerics.Vector3(offset, 0)));
	}

	/// <summary>
	/// Fixed matrices are checked when they are added, so an invalid one throws here rather than
	/// later in Compile.
	/// </summary>
	public TransformBuilder PrependMatrix(System.Numerics.Matrix4x4 matrix)
	{
		ValidateMatrix(matrix);

		return Prepend(_ => matrix);
	}

	public TransformBuilder AppendMatrix(System.Numerics.Matrix4x4 matrix)
	{
		ValidateMatrix(matrix);

		return Append(_ => matrix);
	}

	public System.Numerics.Matrix4x4 Compile(BoxSize size)
	{
		return Compile(new BoxRect(Anchor2.Zero, size));
	}

	/// <summary>
	/// Width and height must each be at least 0. The rect's location is moved to the origin before
	/// any factory applies. Example: a rect at (10,20) sized 100x50 with AppendScale(2) maps
	/// (10,20) to (0,0) and (60,45) to (100,50).
	/// </summary>
	public System.Numerics.Matrix4x4 Compile(BoxRect rect)
	{
		Guard.AtLeast(rect.GetWidth(), 0, StringTable.GetString(-1060756601));
		Guard.AtLeast(rect.GetHeight(), 0, StringTable.GetString(-1060756601));

		System.Numerics.Matrix4x4 result = System.Numerics.Matrix4x4.CreateTranslation(new System.Numerics.Vector3((System.Numerics.Vector2)(-rect.GetLocation()), 0));
		BoxSize size = rect.GetSize();

		foreach (var factory in factories)
			result *= factory(size);

		// The product is checked too, because size-dependent factories are never validated on
		// their own.
		ValidateMatrix(result);

		return result;
	}

	private static void ValidateMatrix(System.Numerics.Matrix4x4 matrix)
	{
		if (MatrixMath.IsInvalidTransform(matrix))
			throw new InvalidMatrixException(StringTable.GetString(-1060756499));
	}

	private TransformBuilder Prepend(Func<BoxSize, System.Numerics.Matrix4x4> factory)
	{
		// Inserting at index 0 reverses the call order: Prepend(A) then Prepend(B) gives B, A, so
		// B applies first.
		factories.Insert(0, factory);

		return this;
	}

	private TransformBuilder Append(Func<BoxSize, System.Numerics.Matrix4x4> factory)
	{
		factories.Add(factory);

		return this;
	}
}

/// <summary>
/// The getters return the stored arrays themselves, so a caller that changes an element changes
/// this directory.
/// </summary>
internal sealed class TableDirectory
{
	private readonly ushort[] glyphIndices;
	private readonly Record[] records;

	private TableDirectory(ushort[] indices, Record[] entries)
	{
		glyphIndices = indices;
		records = entries;
	}

	public ushort[] GetGlyphIndices()
	{
		return glyphIndices;
	}

	public Record[] GetRecords()
	{
		return records;
	}

	/// <summary>
	/// Seeks to the absolute offset and reads two 16-bit counts, then the index array and the
	/// records. The reader is left positioned after the last record.
	/// </summary>
	public static TableDirectory Read(BinaryStreamReader reader, long offset)
	{
		reader.Seek(offset, System.IO.SeekOrigin.Begin);

		ushort glyphCount = reader.ReadUInt16();
		ushort recordCount = reader.ReadUInt16();

		// Reads one index fewer than the stored count: a count of 5 reads 4 values.
		ushort[] indices = reader.ReadUInt16Array(glyphCount - 1);
		Record[] entries = Record.ReadArray(reader, recordCount);

		return new TableDirectory(indices, entries);
	}
}
