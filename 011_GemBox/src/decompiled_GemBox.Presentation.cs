using System;
using System.Buffers;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using GemBox.Presentation;

internal sealed partial class OutlineItem3 : ObjectBase
{
	/// <summary>
	/// The ten static keys describe the entries of the wrapped dictionary. The static constructor
	/// fills them in, giving each one an expected PDF object type, the PDF 2.0 version, and a flag
	/// for required, optional or indirect.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly VersionedName LevelKey;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly VersionedName TitleKey;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly VersionedName ParentKey;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly VersionedName FirstChildKey;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly VersionedName NextSiblingKey;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly VersionedName NameKey;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly VersionedName CreatedKey;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly VersionedName ModifiedKey;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly VersionedName ContentKey;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly VersionedName FreeIdsKey;

	/// <summary>
	/// Created on the first call to GetChildren and reused afterwards; actions works the same way
	/// through GetActions.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ColorSet children;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private DirectoryNodeList actions;

	internal override ObjectSource Source => bolc;

	[SpecialName]
	internal override PdfDictionary GetCosObject()
	{
		return bolc;
	}

	/// <summary>
	/// Level and Title are the only entries flagged as required. Parent, FirstChild and NextSibling
	/// are flagged as indirect references to other item dictionaries. The last line registers with
	/// ObjectSource a factory that wraps a given dictionary in a new OutlineItem3.
	/// </summary>
	static OutlineItem3()
	{
		LevelKey = new VersionedName(StringTable.bvwc(-1061105768), PdfObjectType.Number, 0, PdfVersion.PDF_2_0, ReferenceFlags.Required);
		TitleKey = new VersionedName(StringTable.bvwc(-1060955568), PdfObjectType.String, 0, PdfVersion.PDF_2_0, ReferenceFlags.Required);
		ParentKey = new VersionedName(StringTable.bvwc(-1061105040), PdfObjectType.Dictionary, 0, PdfVersion.PDF_2_0, ReferenceFlags.Indirect);
		FirstChildKey = new VersionedName(StringTable.bvwc(-1061140205), PdfObjectType.Dictionary, 0, PdfVersion.PDF_2_0, ReferenceFlags.Indirect);
		NextSiblingKey = new VersionedName(StringTable.bvwc(-1060961875), PdfObjectType.Dictionary, 0, PdfVersion.PDF_2_0, ReferenceFlags.Indirect);
		NameKey = new VersionedName(StringTable.bvwc(-1061130016), PdfObjectType.String, 0, PdfVersion.PDF_2_0, ReferenceFlags.Optional);
		CreatedKey = new VersionedName(StringTable.bvwc(-1060962172), PdfObjectType.String, 0, PdfVersion.PDF_2_0, ReferenceFlags.Optional);
		ModifiedKey = new VersionedName(StringTable.bvwc(-1061127832), PdfObjectType.String, 0, PdfVersion.PDF_2_0, ReferenceFlags.Optional);
		ContentKey = new VersionedName(StringTable.bvwc(-1061129989), PdfObjectType.Stream, 0, PdfVersion.PDF_2_0, ReferenceFlags.Optional);
		FreeIdsKey = new VersionedName(StringTable.bvwc(-1061140121), PdfObjectType.Array, 0, PdfVersion.PDF_2_0, ReferenceFlags.Optional);
		ObjectSource.tnn(PdfObjectFactory.ForDictionary((PdfDictionary dictionary) => new OutlineItem3(dictionary)));
	}

	/// <summary>
	/// Stores the dictionary and sets its cfcv link back to this item. GetDictionary reads the same
	/// cfcv link from bolc.cftp to reach the owning PdfDocument.
	/// </summary>
	private OutlineItem3(PdfDictionary dictionary)
	{
		bolc = dictionary;
		bolc.cfcv = this;
	}

	/// <summary>
	/// The title goes through SetTitle, so a null or empty title throws ArgumentNullException
	/// before the item is returned.
	/// </summary>
	internal static OutlineItem3 CreateTitled(int level, string title)
	{
		OutlineItem3 item = new OutlineItem3(PdfDictionary.bikb(0));
		item.SetLevel(level);
		item.SetTitle(title);
		return item;
	}

	/// <summary>
	/// Writes PdfString.brew straight into the Title entry, which skips the null-or-empty check
	/// that SetTitle applies.
	/// </summary>
	internal static OutlineItem3 CreateUntitled()
	{
		OutlineItem3 obj = new OutlineItem3(PdfDictionary.bikb(0));
		obj.SetLevel(0);
		obj.bolc.bikz(TitleKey, PdfString.brew);
		return obj;
	}

	/// <summary>
	/// Returns null when bolc.cftp is null or its cfcv is null; any other linked object that is not
	/// a PdfDocument makes the cast throw InvalidCastException.
	/// </summary>
	internal PdfDocument GetDictionary()
	{
		return (PdfDocument)bolc.cftp?.cfcv;
	}

	internal PdfPageLayout GetDocumentInfo()
	{
		return GetDictionary()?.Structure;
	}

	/// <summary>
	/// Climbs RawParent links to the topmost item and compares it with the document's root item
	/// from bgql. Without a document the right side is null, and because the climb ends on a
	/// non-null item the result is then false.
	/// </summary>
	internal bool IsInDocumentRoot()
	{
		OutlineItem3 root = this;
		OutlineItem3 parent = root.RawParent;
		while (parent != null)
		{
			root = parent;
			parent = root.RawParent;
		}
		return root == GetDocumentInfo()?.bgql();
	}

	/// <summary>
	/// Items outside the document's tree throw NotSupportedException with a message built from the
	/// title; otherwise the work goes to ClearPendingLayout on the document's structure.
	/// </summary>
	internal void RemoveFromDocument()
	{
		if (!IsInDocumentRoot())
		{
			throw new NotSupportedException(RangeFormatter.bqkn(StringTable.bvwc(-1061140102), GetTitle()));
		}
		GetDocumentInfo().ClearPendingLayout();
	}

	/// <summary>
	/// True only for the item that bgql returns, and false when there is no document.
	/// </summary>
	internal bool IsDocumentRoot()
	{
		return GetDocumentInfo()?.bgql() == this;
	}

	/// <summary>
	/// The cast requires the Level entry to hold a PdfInteger.
	/// </summary>
	internal int GetLevel()
	{
		return ((PdfInteger)bolc.biky(LevelKey)).bqgd();
	}

	private void SetLevel(int level)
	{
		bolc.bikz(LevelKey, PdfInteger.bqgf(level));
	}

	public string GetTitle()
	{
		return bolc.biky(TitleKey).ToString();
	}

	/// <summary>
	/// A null or empty title throws ArgumentNullException, so this method never stores an empty
	/// title.
	/// </summary>
	public void SetTitle(string title)
	{
		if (string.IsNullOrEmpty(title))
		{
			throw new ArgumentNullException(StringTable.bvwc(-1061139782), StringTable.bvwc(-1060905054));
		}
		bolc.bikz(TitleKey, PdfString.brfa(title));
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal OutlineItem3 RawParent
	{
		set
		{
			bolc.bikz(ParentKey, value?.bolc.blgy(throwIfDisposed: false));
		}
	}

	/// <summary>
	/// The document's root item counts as no parent, so a top-level item reports null here even
	/// though RawParent points to the root.
	/// </summary>
	public OutlineItem3 Parent
	{
		get
		{
			OutlineItem3 parent = RawParent;
			if (parent != null && parent.IsDocumentRoot())
			{
				parent = null;
			}
			return parent;
		}
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal OutlineItem3 RawFirstChild
	{
		set
		{
			bolc.bikz(FirstChildKey, value?.bolc.blgy(throwIfDisposed: false));
		}
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal OutlineItem3 RawNextSibling
	{
		set
		{
			bolc.bikz(NextSiblingKey, value?.bolc.blgy(throwIfDisposed: false));
		}
	}

	/// <summary>
	/// Walks the parent's first-child chain through RawNextSibling until it finds the item whose
	/// next sibling is this one. Returns null when there is no parent, when this is the first
	/// child, or when this item is not in the chain. Example: for children A, B and C, a call on C
	/// visits A, then B, and returns B.
	/// </summary>
	internal OutlineItem3 GetPreviousSibling()
	{
		OutlineItem3 parent = RawParent;
		if (parent == null)
		{
			return null;
		}
		OutlineItem3 sibling = parent.RawFirstChild;
		if (sibling == this)
		{
			return null;
		}
		while (sibling != null)
		{
			OutlineItem3 next = sibling.RawNextSibling;
			if (next == this)
			{
				return sibling;
			}
			sibling = next;
		}
		return null;
	}

	/// <summary>
	/// The gzb wrapper is built over the same dictionary on the first call and cached in bole.
	/// </summary>
	public gzb GetDestination()
	{
		return bole ?? (bole = new gzb(bolc));
	}

	public string Name
	{
		get
		{
			return bolc.biky(NameKey)?.ToString();
		}
		set
		{
			bolc.bikz(NameKey, PdfString.brfb(value));
		}
	}

	/// <summary>
	/// The Created entry must be a PdfString, or the cast throws InvalidCastException;
	/// GetModifiedDate has the same rule for its entry.
	/// </summary>
	public DateTimeOffset? GetCreatedDate()
	{
		return PdfExtensions.ParseDateOrNull((PdfString)bolc.biky(CreatedKey));
	}

	public void SetCreatedDate(DateTimeOffset? date)
	{
		bolc.bikz(CreatedKey, PdfExtensions.FromNullableDate(date));
	}

	public DateTimeOffset? GetModifiedDate()
	{
		return PdfExtensions.ParseDateOrNull((PdfString)bolc.biky(ModifiedKey));
	}

	public void SetModifiedDate(DateTimeOffset? date)
	{
		bolc.bikz(ModifiedKey, PdfExtensions.FromNullableDate(date));
	}

	public PdfImage Content
	{
		set
		{
			bolc.bikz(ContentKey, value?.__n134d211ec1f5141df25a11ca().cfsb);
		}
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private IntegerNodeSet FreeIds
	{
		set
		{
			bolc.bikz(FreeIdsKey, value?.GetSourceSet().blgy(true));
		}
	}

	/// <summary>
	/// Both collections are created lazily with this item as owner and reused on later calls.
	/// </summary>
	public ColorSet GetChildren()
	{
		return children ?? (children = new ColorSet(this));
	}

	public DirectoryNodeList GetActions()
	{
		return actions ?? (actions = new DirectoryNodeList(this));
	}

	public override string ToString()
	{
		return GetTitle() + StringTable.bvwc(-1061139827) + GetLevel() + StringTable.bvwc(-1060702148);
	}

	/// <summary>
	/// Breadth-first search: each queued item starts a sibling chain that is walked in full, and
	/// every first child met along the way is queued as the head of a later chain. The first chain
	/// starts at this item, so its own following siblings are searched too. Example: for this item
	/// A with sibling B and child C, a search for C's level checks A, then B, then C, and returns
	/// the first match or null.
	/// </summary>
	internal OutlineItem3 FindByLevel(int level)
	{
		Queue<OutlineItem3> queue = new Queue<OutlineItem3>();
		queue.Enqueue(this);
		while (queue.Count > 0)
		{
			for (OutlineItem3 item = queue.Dequeue(); item != null; item = item.RawNextSibling)
			{
				if (item.GetLevel() == level)
				{
					return item;
				}
				if (item.RawFirstChild is OutlineItem3 child)
				{
					queue.Enqueue(child);
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Gathers this item's level and the levels of all its descendants. The walk starts at the
	/// first child, so this item's own siblings are left out. It then removes every page-list entry
	/// whose key maps through bqwp to one of those levels, and clears ColorSpaceReference when it
	/// maps to one of them.
	/// </summary>
	internal void PruneDestinations(bool includeSelf)
	{
		List<int> levels = new List<int>();
		Queue<OutlineItem3> queue = new Queue<OutlineItem3>();
		levels.Add(GetLevel());
		if (RawFirstChild is OutlineItem3 firstChild)
		{
			queue.Enqueue(firstChild);
		}
		while (queue.Count > 0)
		{
			for (OutlineItem3 item = queue.Dequeue(); item != null; item = item.RawNextSibling)
			{
				levels.Add(item.GetLevel());
				if (item.RawFirstChild is OutlineItem3 child)
				{
					queue.Enqueue(child);
				}
			}
		}
		// Index 0 is this item's own level, because it is added first. It must be dropped
		// before the sort changes the order.
		if (!includeSelf)
		{
			levels.RemoveAt(0);
		}
		// BinarySearch below needs ascending order; duplicate levels do no harm because only a
		// result of at least 0 is tested.
		levels.Sort();
		// Matching keys are collected first and removed only after the enumerator is disposed, so
		// the page list is not changed while it is being enumerated.
		List<PdfString> keys = new List<PdfString>();
		EntryCollection entries = GetDictionary().GetPageList();
		using (SortedPairCollection<PdfString, FileSpecification>.PairEnumerator enumerator = entries.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				PdfString key = enumerator.Current.Key;
				if (levels.BinarySearch(EntryCollection.bqwp(key)) >= 0)
				{
					keys.Add(key);
				}
			}
		}
		for (int i = 0; i < keys.Count; i++)
		{
			entries.RemoveKey(keys[i]);
		}
		PdfPageLayout layout = GetDocumentInfo();
		PdfString reference = layout.ColorSpaceReference;
		if (reference != null && levels.BinarySearch(EntryCollection.bqwp(reference)) >= 0)
		{
			layout.ColorSpaceReference = null;
		}
	}

	/// <summary>
	/// The code reads FreeIds as pairs of first and last values of a free run and takes IDs from
	/// the low end of the first pair. Example: with [5,7] it returns 5 and leaves [6,7]. With [7,7]
	/// it returns 7 and drops the pair; if no pairs remain it adds [8, int.MaxValue - 1], so the
	/// next call gives 8.
	/// </summary>
	internal int NextId()
	{
		IntegerNodeSet freeIds = FreeIds;
		if (freeIds != null && freeIds.Count > 0)
		{
			int next = freeIds[0];
			int last = freeIds[1];
			int result = next++;
			if (next <= last)
			{
				freeIds[0] = next;
			}
			else
			{
				freeIds.RemoveAt(1);
				freeIds.RemoveAt(0);
				if (freeIds.Count == 0)
				{
					freeIds.Add(next);
					freeIds.Add(int.MaxValue - 1);
				}
			}
			return result;
		}
		// With no free list, or an empty one, the result is 1 and the list becomes [2,
		// int.MaxValue - 1]. It is then stored through the FreeIds setter so the dictionary holds
		// it.
		if (freeIds == null)
		{
			freeIds = new IntegerNodeSet(PdfArray.bbxq(2));
		}
		freeIds.Add(2);
		freeIds.Add(int.MaxValue - 1);
		FreeIds = freeIds;
		return 1;
	}
}
/// <summary>
/// Holds image properties copied from another BitmapInfo and returns them on request. Subclasses
/// supply the pixel bytes through CreateBuffer, and ReadPixels converts those bytes for a caller.
/// </summary>
internal abstract class CachedImageSource : BitmapInfo
{
	/// <summary>
	/// Both resolutions stay NaN until CopyFrom sets them.
	/// </summary>
	protected double horizontalResolution = double.NaN;

	protected double verticalResolution = double.NaN;

	protected ArrayPool<byte> pool;

	protected BackgroundType[] components;

	protected byte[] rawData;

	protected ImageMetadata2 colorSpace;

	protected PixelFormat2 pixelFormat;

	public override ImageMetadata2 ColorSpace => colorSpace;

	/// <summary>
	/// Always null at this level, so these images report no soft mask unless a subclass overrides
	/// it.
	/// </summary>
	[SpecialName]
	public override AlphaDetector GetSoftMask()
	{
		return null;
	}

	[SpecialName]
	public override double GetHorizontalResolution()
	{
		return horizontalResolution;
	}

	[SpecialName]
	public override double GetVerticalResolution()
	{
		return verticalResolution;
	}

	[SpecialName]
	public override PixelFormat2 GetRenderingIntent()
	{
		return pixelFormat;
	}

	[SpecialName]
	public override BackgroundType[] GetComponents()
	{
		return components;
	}

	[SpecialName]
	public override byte[] GetRawData()
	{
		return rawData;
	}

	/// <summary>
	/// Uses the pool given to CopyFrom and falls back to the shared pool when none was given.
	/// </summary>
	internal ArrayPool<byte> GetPool()
	{
		return pool ?? ArrayPool<byte>.Shared;
	}

	/// <summary>
	/// Assigns the source's values directly. components and rawData are arrays, so this object
	/// shares them with the source instead of holding copies.
	/// </summary>
	public virtual bool CopyFrom(BitmapInfo source, ArrayPool<byte> bufferPool)
	{
		horizontalResolution = source.GetHorizontalResolution();
		verticalResolution = source.GetVerticalResolution();
		pixelFormat = source.GetRenderingIntent();
		components = source.GetComponents();
		rawData = source.GetRawData();
		colorSpace = source.ColorSpace;
		pool = bufferPool;
		return true;
	}

	protected abstract BufferLease<byte> CreateBuffer(ArrayPool<byte> bufferPool);

	/// <summary>
	/// Gets the pixel bytes from CreateBuffer, builds the conversion to the requested format
	/// together with any adjustment, and passes the result to callback. The segment given to
	/// callback is valid only during that call, because the lease is disposed and the work buffer
	/// returned to its pool right afterwards.
	/// </summary>
	public override void ReadPixels(Action<ArraySegment<byte>> callback, PixelFormat2 format = PixelFormat2.Default, Adjustment adjustment = null, BlitOptions options = default(BlitOptions), ArrayPool<byte> bufferPool = null)
	{
		BufferLease<byte> lease = CreateBuffer(bufferPool ?? GetPool());
		try
		{
			ArraySegment<byte> source = lease.cfvi;
			if (format == PixelFormat2.Default)
			{
				format = GetRenderingIntent();
			}
			Adjustment conversion = Adjustment.aeql(Adjustment.aeqk(GetRenderingIntent(), format), adjustment);
			// With no conversion and boqa true, the lease's bytes go to callback unchanged and no
			// work buffer is rented.
			if (conversion == null && options.boqa())
			{
				callback(source);
				return;
			}
			// For palette formats the conversion is rebuilt with the image's components before it
			// runs.
			if (PixelFormatExtensions.HasPalette(GetRenderingIntent()) && conversion != null)
			{
				conversion = conversion.__nd1550a34c0095b8a19790e7c(GetComponents());
			}
			// The work buffer comes from the passed pool or the shared pool; the stored pool from
			// GetPool is used only for the lease.
			bufferPool = bufferPool ?? ArrayPool<byte>.Shared;
			bool unpack = false;
			// When boqa holds, options is replaced by a BlitOptions at origin 0,0 built from the
			// image's own two methods, and the source is copied as it is. Otherwise the bits are
			// unpacked for the region that options describes.
			if (options.boqa())
			{
				options = new BlitOptions(0, 0, __n5938d88a174279a64180e20d(), __ne32ca760cf7a20f2481cd73e());
			}
			else
			{
				unpack = true;
			}
			// The buffer must hold both the incoming bytes and the converted output, so each
			// branch takes the larger of the two sizes. Unpacking compares source row bytes with
			// conversion row bytes and multiplies by __ne32ca760cf7a20f2481cd73e(). Copying
			// compares source.Count with conversion row bytes times options.bopw().
			int size = ((!unpack) ? Math.Max(source.Count, ((conversion == null) ? 0 : conversion.__n4cbcabd0e78f596d36dae07e(options.bopu())) * options.bopw()) : (Math.Max(PixelFormatExtensions.GetRowBytes(GetRenderingIntent(), options.bopu()), (conversion == null) ? 0 : conversion.__n4cbcabd0e78f596d36dae07e(options.bopu())) * __ne32ca760cf7a20f2481cd73e()));
			// Rent can return a longer array than asked for, so callback gets a segment cut to the
			// output length rather than the whole array.
			byte[] buffer = bufferPool.Rent(size);
			try
			{
				if (source.Array != null)
				{
					if (unpack)
					{
						PackedSamples.UnpackBits(source.Array, source.Offset, buffer, 0, __n5938d88a174279a64180e20d(), options, PixelFormatExtensions.GetBitsPerPixel(GetRenderingIntent()));
					}
					else
					{
						Buffer.BlockCopy(source.Array, source.Offset, buffer, 0, source.Count);
					}
				}
				// The conversion works on the work buffer itself, and that same buffer is what
				// callback receives.
				conversion?.__nd2845ae1242f7ef45f787088(buffer, 0, options.bopu(), options.bopw());
				if (format == PixelFormat2.Default)
				{
					format = GetRenderingIntent();
				}
				callback(new ArraySegment<byte>(buffer, 0, PixelFormatExtensions.GetRowBytes(format, options.bopu()) * options.bopw()));
			}
			finally
			{
				bufferPool.Return(buffer);
			}
		}
		finally
		{
			if (lease != null)
			{
				lease.Dispose();
			}
		}
	}
}
internal struct TransformPair<T0>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public PixelFormat2 Format;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public T0 Value;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public PixelFormat2 TargetFormat;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public Adjustment Adjustment;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public Adjustment DerivedAdjustment;

	/// <summary>
	/// A missing target format means the source format. DerivedAdjustment is computed once here and
	/// stays null when there is no adjustment.
	/// </summary>
	public TransformPair(PixelFormat2 format, T0 value, PixelFormat2? targetFormat = null, Adjustment adjustment = null)
	{
		Format = format;
		Value = value;
		TargetFormat = targetFormat ?? format;
		Adjustment = adjustment;
		DerivedAdjustment = adjustment?.__n16b4a68faf43ee8212d4a17c();
	}
}
internal static class ColorConstants
{
	/// <summary>
	/// Black takes its value from GrayColorSpace.Instance.GetComponents() rather than from an
	/// explicit GrayColor like Gray and White.
	/// </summary>
	public static readonly ColorSpecification2 Black = new ColorSpecification2(GrayColorSpace.Instance, GrayColorSpace.Instance.GetComponents());

	public static readonly ColorSpecification2 Gray = new ColorSpecification2(GrayColorSpace.Instance, new GrayColor(0.5));

	public static readonly ColorSpecification2 White = new ColorSpecification2(GrayColorSpace.Instance, new GrayColor(1.0));

	public static readonly ColorSpecification2 Red = new ColorSpecification2(DeviceRgbColorSpace.Instance, new RgbColor3(1.0, 0.0, 0.0));

	public static readonly ColorSpecification2 Green = new ColorSpecification2(DeviceRgbColorSpace.Instance, new RgbColor3(0.0, 1.0, 0.0));

	public static readonly ColorSpecification2 Blue = new ColorSpecification2(DeviceRgbColorSpace.Instance, new RgbColor3(0.0, 0.0, 1.0));

	public static readonly ColorSpecification2 Cyan = new ColorSpecification2(DeviceCmykColorSpace.Instance, new CmykColor(1.0, 0.0, 0.0, 0.0));

	public static readonly ColorSpecification2 Magenta = new ColorSpecification2(DeviceCmykColorSpace.Instance, new CmykColor(0.0, 1.0, 0.0, 0.0));

	public static readonly ColorSpecification2 Yellow = new ColorSpecification2(DeviceCmykColorSpace.Instance, new CmykColor(0.0, 0.0, 1.0, 0.0));

	/// <summary>
	/// GetName finds a color only when ColorSpecification2's equality and hash match it to one of
	/// these nine instances; any other color gives null.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly Dictionary<ColorSpecification2, string> names = new Dictionary<ColorSpecification2, string>
	{
		{ Black, StringTable.bvwc(-1060714608) },
		{ Gray, StringTable.bvwc(-1060709749) },
		{ White, StringTable.bvwc(-1060708536) },
		{ Red, StringTable.bvwc(-1060708656) },
		{ Green, StringTable.bvwc(-1060709730) },
		{ Blue, StringTable.bvwc(-1060714511) },
		{ Cyan, StringTable.bvwc(-1060710232) },
		{ Magenta, StringTable.bvwc(-1060709219) },
		{ Yellow, StringTable.bvwc(-1060712275) }
	};

	internal static string GetName(ColorSpecification2 color)
	{
		if (!names.TryGetValue(color, out string value))
		{
			return null;
		}
		return value;
	}
}
internal sealed class ColorantOrderTag : DataBase, IEquatable<ColorantOrderTag>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly byte[] bytes;

	public ColorantOrderTag(byte[] order)
		: this(order, ColorSpaceKind2.Unknown)
	{
	}

	/// <summary>
	/// Guard checks the array for null and checks its length against 1 and 15. The array is stored,
	/// not copied, so later changes to it by the caller change what Equals and GetHashCode return.
	/// </summary>
	public ColorantOrderTag(byte[] order, ColorSpaceKind2 kind)
		: base(DataKind.ColorantOrder, kind)
	{
		Guard.NotNull(order, StringTable.bvwc(-1060744579));
		Guard.InRange(order.Length, 1, 15, StringTable.bvwc(-1060744579));
		bytes = order;
	}

	public byte[] GetBytes()
	{
		return bytes;
	}

	public override bool Equals(DataBase other)
	{
		if (other is ColorantOrderTag other2)
		{
			return this.Equals(other2);
		}
		return false;
	}

	/// <summary>
	/// The same instance is equal at once. Otherwise the base data must match and then the bytes
	/// are compared one by one, so two tags with equal content in different arrays are equal.
	/// </summary>
	public bool Equals(ColorantOrderTag other)
	{
		if (other == null)
		{
			return false;
		}
		if (this == other)
		{
			return true;
		}
		if (base.Equals(other))
		{
			return GetBytes().AsSpan().SequenceEqual(other.GetBytes());
		}
		return false;
	}

	public override bool Equals(object obj)
	{
		if (obj is ColorantOrderTag other)
		{
			return this.Equals(other);
		}
		return false;
	}

	public override int GetHashCode()
	{
		// The bytes are hashed by content, so two tags that Equals treats as equal hash the same.
		HashCode hash = new HashCode();
		hash.Add(base.bbzg());
		foreach (byte b in GetBytes())
		{
			hash.Add(b);
		}
		return hash.ToHashCode();
	}
}
/// <summary>
/// Keeps two separate stores: string values set through the indexer, and parts keyed by arwo in a
/// dictionary created on the first Add8.
/// </summary>
internal sealed class EntryIndex
{
	private IDictionary<string, EmbeddedPart> entries;

	private readonly Dictionary<string, string> values = new Dictionary<string, string>();

	[IndexerName("Item")]
	public string this[string key]
	{
		get
		{
			if (!values.TryGetValue(key, out var value))
			{
				return null;
			}
			return value;
		}
		// Dictionary.Add throws ArgumentException when the key is already present, so each key can
		// be set only once; a null key throws ArgumentNullException.
		set
		{
			values.Add(key, value);
		}
	}

	public IDictionary<string, EmbeddedPart> GetEntries()
	{
		return entries;
	}

	private void SetEntries(IDictionary<string, EmbeddedPart> entries)
	{
		this.entries = entries;
	}

	/// <summary>
	/// Returns null, not an empty sequence, until Add8 has run. The Where filter is lazy, so it
	/// also sees parts added later.
	/// </summary>
	public IEnumerable<EmbeddedPart> FindAllByName(string name)
	{
		return GetEntries()?.Values.Where((EmbeddedPart part) => part.arwp() == name);
	}

	/// <summary>
	/// SingleOrDefault throws InvalidOperationException when more than one part has the name; the
	/// result is null when none matches or nothing was added.
	/// </summary>
	public EmbeddedPart FindByName(string name)
	{
		return GetEntries()?.Values.SingleOrDefault((EmbeddedPart part) => part.arwp() == name);
	}

	/// <summary>
	/// A part whose arwo key is already present is ignored, so the first part added for a key is
	/// the one kept.
	/// </summary>
	public void Add8(EmbeddedPart part)
	{
		if (GetEntries() == null)
		{
			SetEntries(new Dictionary<string, EmbeddedPart>());
		}
		if (!GetEntries().ContainsKey(part.arwo()))
		{
			GetEntries().Add(part.arwo(), part);
		}
	}

	/// <summary>
	/// Once Add8 has run this stays true even when no values are set; before that it depends only
	/// on the indexer values.
	/// </summary>
	public bool HasEntries()
	{
		if (GetEntries() == null)
		{
			return values.Count > 0;
		}
		return true;
	}

	public IEnumerable<string> GetValues()
	{
		return values.Values;
	}
}
/// <summary>
/// Four-byte record of red, green, blue and a padding byte. The padding is skipped on read, and
/// GetPadding returns 0, so it is always written as 0.
/// </summary>
[SizeAttribute(Size = 4)]
internal sealed class RgbColor2 : WmfRecordBase2
{
	private byte red;

	private byte green;

	private byte blue;

	public byte GetRed()
	{
		return red;
	}

	public void SetRed(byte value)
	{
		red = value;
	}

	public byte GetGreen()
	{
		return green;
	}

	public void SetGreen(byte value)
	{
		green = value;
	}

	public byte GetBlue()
	{
		return blue;
	}

	public void SetBlue(byte value)
	{
		blue = value;
	}

	public byte GetPadding()
	{
		return 0;
	}

	/// <summary>
	/// Reads red, green and blue, then one byte that is discarded, so the reader advances four
	/// bytes in all.
	/// </summary>
	public override void __n3feeae33f01038b13b820d0b(BinaryReader reader)
	{
		SetRed(reader.ReadByte());
		SetGreen(reader.ReadByte());
		SetBlue(reader.ReadByte());
		reader.ReadByte();
	}

	public override void __n4566adbcecd4dc6d93a4fb75(BinaryWriter writer)
	{
		writer.Write(GetRed());
		writer.Write(GetGreen());
		writer.Write(GetBlue());
		writer.Write(GetPadding());
	}

	public override void AppendDetails(StringBuilder sb)
	{
		base.AppendDetails(sb);
		sb.AppendLine(StringTable.bvwc(-1060893101) + GetRed());
		sb.AppendLine(StringTable.bvwc(-1060892768) + GetGreen());
		sb.AppendLine(StringTable.bvwc(-1060892745) + GetBlue());
		sb.AppendLine(StringTable.bvwc(-1060892974) + GetPadding());
	}

	/// <summary>
	/// Color.FromArgb with three arguments gives full alpha, 255.
	/// </summary>
	public static implicit operator System.Drawing.Color(RgbColor2 color)
	{
		return System.Drawing.Color.FromArgb(color.GetRed(), color.GetGreen(), color.GetBlue());
	}

	/// <summary>
	/// The alpha of the incoming color is dropped; only R, G and B are kept.
	/// </summary>
	public static implicit operator RgbColor2(System.Drawing.Color color)
	{
		RgbColor2 result = new RgbColor2();
		result.SetRed(color.R);
		result.SetGreen(color.G);
		result.SetBlue(color.B);
		return result;
	}
}
internal static class ObjectTypeMapper
{
	/// <summary>
	/// Chooses a property type from the value's TypeCode. A null value gives a null type, which
	/// GetTypeCode reports as Empty, hence Null. An enum reports the code of its underlying type,
	/// so an int-based enum maps to _4ByteSignedInteger. Char maps like string, and codes not
	/// listed, such as DBNull, fall to LPSTR.
	/// </summary>
	public static ContentStream GetValueType(object value)
	{
		System.Type type = value?.GetType();
		switch (System.Type.GetTypeCode(type))
		{
		case System.TypeCode.Empty:
			return ContentStream.Null;
		case System.TypeCode.Boolean:
			return ContentStream.Boolean;
		case System.TypeCode.Char:
		case System.TypeCode.String:
			return ContentStream.LPSTR;
		case System.TypeCode.SByte:
			return ContentStream._1ByteSignedInteger;
		case System.TypeCode.Byte:
			return ContentStream._1ByteUnsignedInteger;
		case System.TypeCode.Int16:
			return ContentStream._2ByteSignedInteger;
		case System.TypeCode.UInt16:
			return ContentStream._2ByteUnsignedInteger;
		case System.TypeCode.Int32:
			return ContentStream._4ByteSignedInteger;
		case System.TypeCode.UInt32:
			return ContentStream._4ByteUnsignedInteger;
		case System.TypeCode.Int64:
			return ContentStream._8ByteSignedInteger;
		case System.TypeCode.UInt64:
			return ContentStream._8ByteUnsignedInteger;
		case System.TypeCode.Single:
			return ContentStream._4ByteRealNumber;
		case System.TypeCode.Double:
			return ContentStream._8ByteRealNumber;
		case System.TypeCode.Decimal:
			return ContentStream.Decimal;
		case System.TypeCode.DateTime:
			return ContentStream.DateTime;
		case System.TypeCode.Object:
			return GetValueType(value, type);
		default:
			return ContentStream.LPSTR;
		}
	}

	/// <summary>
	/// Checks run in this order and the first match wins: exactly object, DateTimeOffset, iid, any
	/// array, a generic IList&lt;&gt; type, then IContentProvider. Example: int[] gives Array, and
	/// List&lt;int&gt; gives Vector even if it were also a provider. Types that match none of these
	/// fall back to LPSTR.
	/// </summary>
	private static ContentStream GetValueType(object value, System.Type type)
	{
		if (type == typeof(object))
		{
			return ContentStream.Variant;
		}
		if (type == typeof(System.DateTimeOffset))
		{
			return ContentStream.DateTime;
		}
		if (type == typeof(iid))
		{
			return ContentStream.ClassID;
		}
		if (typeof(Array).IsAssignableFrom(type))
		{
			return ContentStream.Array;
		}
		// A generic type that is IList<> or implements it, such as List<T>, is a vector.
		if (type.IsGenericType && (type.GetGenericTypeDefinition() == typeof(System.Collections.Generic.IList<>) || type.GetInterfaces().Any((System.Type i) => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(System.Collections.Generic.IList<>))))
		{
			return ContentStream.Vector;
		}
		if (value is IContentProvider provider)
		{
			return provider.GetContent();
		}
		return ContentStream.LPSTR;
	}
}
/// <summary>
/// Both fields are readonly and set only in the constructor.
/// </summary>
internal sealed class ContentHolder
{
	private readonly GemBox.Presentation.Content content;

	private readonly EmbeddedContentType context;

	internal ContentHolder(GemBox.Presentation.Content content, EmbeddedContentType context)
	{
		this.content = content;
		this.context = context;
	}

	public GemBox.Presentation.Content GetContent()
	{
		return content;
	}

	public EmbeddedContentType GetContext()
	{
		return context;
	}
}
internal static class NameRegistry
{
	/// <summary>
	/// Initialized once from this type and seven table strings through AsNames.
	/// </summary>
	public static readonly System.Collections.Generic.IEnumerable<string> Names = XmlNameTableExtensions.AsNames(typeof(NameRegistry), StringTable.bvwc(-1060855445), StringTable.bvwc(-1060841603), StringTable.bvwc(-1060841655), StringTable.bvwc(-1060855130), StringTable.bvwc(-1060855105), StringTable.bvwc(-1060853508), StringTable.bvwc(-1060855167));
}
