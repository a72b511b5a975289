/*
 * Holds independent internal helpers: plain settings holders, a parent-linked tree whose weights
 * sum over subtrees, font metadata loaded from one file or from a collection in one stream, and
 * buffer sniffers that return a handler when the first eight bytes match. A variable-width code
 * decoder fills a caller's span from a stream and rebuilds its table on each reset code. A
 * process-wide limiter keeps a linked list of registered entries and throws once released entries
 * exceed MaxCount. The remaining types wrap a dictionary with its document, keep a subset of a
 * slide collection in step with removals, and hand options or an amount to rendering and
 * color-matrix bases.
 */
using System;
using System.Buffers.Binary;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using GemBox.Presentation;
/// <summary>
/// Plain mutable holder: each Get returns what its Set stored, with no checks, and GetFrames hands
/// back the stored array itself, so changes to its elements are seen by every caller holding it.
/// </summary>
internal sealed class FrameConfig
{
	public hra GetHeader()
	{
		return this.header;
	}

	public void SetHeader(hra value)
	{
		this.header = value;
	}

	public BackgroundType[] GetFrames()
	{
		return this.frames;
	}

	public void SetFrames(BackgroundType[] value)
	{
		this.frames = value;
	}

	public bool GetIsEnabled()
	{
		return this.isEnabled;
	}

	public void SetIsEnabled(bool value)
	{
		this.isEnabled = value;
	}

	public byte GetLevel()
	{
		return this.level;
	}

	public void SetLevel(byte value)
	{
		this.level = value;
	}

	public TimeSpan GetTimeout()
	{
		return this.timeout;
	}

	public void SetTimeout(TimeSpan value)
	{
		this.timeout = value;
	}

	public clu GetMode()
	{
		return this.mode;
	}

	public void SetMode(clu value)
	{
		this.mode = value;
	}

	public ushort GetWidth()
	{
		return this.width;
	}

	public void SetWidth(ushort value)
	{
		this.width = value;
	}

	public ushort GetHeight()
	{
		return this.height;
	}

	public void SetHeight(ushort value)
	{
		this.height = value;
	}

	private hra header;

	private BackgroundType[] frames;

	private bool isEnabled;

	private byte level;

	private TimeSpan timeout;

	private clu mode;

	private ushort width;

	private ushort height;
}
/// <summary>
/// Each child keeps a read-only link to its parent, so depth is found by walking upward; values are
/// set only through AddChild, so a root made with the constructor has a null value.
/// </summary>
internal class TreeNode : IEnumerable<TreeNode>, IEnumerable
{
	public TreeNode(TreeNode parent = null)
	{
		this.parent = parent;
	}

	public PointList2 GetValue()
	{
		return this.value;
	}

	private void SetValue(PointList2 value)
	{
		this.value = value;
	}

	/// <summary>
	/// Depth is recomputed on every call by walking parent links, so the cost grows with depth.
	/// </summary>
	public int GetDepth()
	{
		return this.ComputeDepth();
	}

	public bool IsEvenDepth()
	{
		return this.ComputeIsEvenDepth();
	}

	public int ChildCount()
	{
		return this.children.Count;
	}

	[IndexerName("Child")]
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public TreeNode this[int index]
	{
		get
		{
			return this.children[index];
		}
	}

	/// <summary>
	/// The child gets this node as parent, so its depth is one more than this node's, and it is
	/// appended last, so indexes of existing children do not shift.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public TreeNode AddChild(PointList2 value)
	{
		TreeNode node = new TreeNode(this);
		node.SetValue(value);
		TreeNode item = node;
		this.children.Add(item);
		return item;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public float GetTotalWeight()
	{
		// Sums dhw.amkw over this node and every descendant recursively; a node with a null value
		// adds 0, so a lone root totals 0.
		float total = (this.GetValue() == null) ? 0f : dhw.amkw(this.GetValue());

		for (int i = 0; i < this.children.Count; i++)
		{
			TreeNode child = this.children[i];
			total += child.GetTotalWeight();
		}
		return total;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void ClearChildren()
	{
		// Only the direct children list is emptied; the removed nodes keep their parent link.
		this.children.Clear();
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private bool ComputeIsEvenDepth()
	{
		// The root counts as not even: depth 2 gives true, depth 1 and 0 give false.
		int depth = this.GetDepth();
		return depth != 0 && (depth & 1) == 0;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private int ComputeDepth()
	{
		int depth = 0;

		for (TreeNode node = this.parent; node != null; node = node.parent)
		{
			depth++;
		}
		return depth;
	}

	public IEnumerator<TreeNode> GetEnumerator()
	{
		return this.children.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return this.children.GetEnumerator();
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly TreeNode parent;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly List<TreeNode> children = new List<TreeNode>();

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PointList2 value;
}
internal sealed partial class FontVariant
{
	/// <summary>
	/// Style and the three names are computed once here with the invariant culture; the Get methods
	/// return these cached values, while the Resolve methods query the name table again for any
	/// culture.
	/// </summary>
	internal FontVariant(NameTable nameTable, FontStyleTable styleTable, OffsetSizes offsetSizes)
	{
		this.nameTable = nameTable;
		this.style = FontVariant.GetStyleFlags(styleTable, offsetSizes);
		this.familyName = this.ResolveFamilyName(CultureInfo.InvariantCulture);
		this.fullName = this.ResolveFullName(CultureInfo.InvariantCulture);
		this.subfamilyName = this.ResolveSubfamilyName(CultureInfo.InvariantCulture);
	}

	public RegistryKey2 GetStyle()
	{
		return this.style;
	}

	public string GetFamilyName()
	{
		return this.familyName;
	}

	public string GetFullName()
	{
		return this.fullName;
	}

	public string GetSubfamilyName()
	{
		return this.subfamilyName;
	}

	public string ResolveFamilyName(CultureInfo culture)
	{
		return this.nameTable.GetFullName(culture);
	}

	public string ResolveFullName(CultureInfo culture)
	{
		return this.nameTable.GetFamilyName(culture);
	}

	public string ResolveSubfamilyName(CultureInfo culture)
	{
		return this.nameTable.GetSubfamilyName(culture);
	}

	public string ResolveName(CultureInfo culture, FontNameId nameId)
	{
		return this.nameTable.GetLocalizedName(culture, nameId);
	}

	/// <summary>
	/// The file stream is closed once loading finishes.
	/// </summary>
	public static FontVariant Load(string path)
	{
		Guard.AssertNotNullOrEmpty(path, StringTable.bvwc(-1060724560));
		using (FileStream fileStream = File.OpenRead(path))
		{
			return FontVariant.Load(new Archive(fileStream));
		}
	}

	/// <summary>
	/// The caller's stream is not disposed here.
	/// </summary>
	public static FontVariant Load(Stream stream)
	{
		Guard.NotNull<Stream>(stream, StringTable.bvwc(-1060723926));
		return FontVariant.Load(new Archive(stream));
	}

	public static FontVariant[] LoadAll(string path)
	{
		Guard.AssertNotNullOrEmpty(path, StringTable.bvwc(-1060724560));
		using (FileStream fileStream = File.OpenRead(path))
		{
			return FontVariant.LoadAll(fileStream);
		}
	}

	/// <summary>
	/// Reads a collection header at the current position, then loads one font per entry by seeking
	/// to that start plus the entry's offset; start 100 and offset 12 reads at 112. The stream must
	/// support seeking.
	/// </summary>
	public static FontVariant[] LoadAll(Stream stream)
	{
		long position = stream.Position;
		HeaderIndex header = HeaderIndex.auhn(new BinaryStreamReader(stream, true));
		FontVariant[] variants = new FontVariant[(int)header.auhi()];

		for (int i = 0; i < header.auhi(); i++)
		{
			stream.Position = position + header.auhj()[i];
			Archive archive = new Archive(stream);
			variants[i] = FontVariant.Load(archive);
		}
		return variants;
	}

	/// <summary>
	/// The style table wins: when present, offsetSizes is ignored; with both null the result is
	/// Regular. Each flag is tested separately, so bold and italic combine.
	/// </summary>
	private static RegistryKey2 GetStyleFlags(FontStyleTable styleTable, OffsetSizes offsetSizes)
	{
		RegistryKey2 style = RegistryKey2.Regular;
		if (styleTable != null)
		{
			if ((styleTable.Style() & FontStyleTable.FontSelectionFlags.BOLD) == FontStyleTable.FontSelectionFlags.BOLD)
			{
				style |= RegistryKey2.Bold;
			}
			if ((styleTable.Style() & FontStyleTable.FontSelectionFlags.ITALIC) == FontStyleTable.FontSelectionFlags.ITALIC)
			{
				style |= RegistryKey2.Italic;
			}
		}
		else if (offsetSizes != null)
		{
			if ((offsetSizes.tcz() & OffsetSizes.amk.Bold) == OffsetSizes.amk.Bold)
			{
				style |= RegistryKey2.Bold;
			}
			if ((offsetSizes.tcz() & OffsetSizes.amk.Italic) == OffsetSizes.amk.Italic)
			{
				style |= RegistryKey2.Italic;
			}
		}
		return style;
	}

	private readonly NameTable nameTable;

	private readonly RegistryKey2 style;

	private readonly string familyName;

	private readonly string fullName;

	private readonly string subfamilyName;
}
/// <summary>
/// Element name, namespace and label are fixed string-table values, the tag is empty, and 0 is
/// passed to the base constructor.
/// </summary>
internal sealed class LabelProvider : XmlNodeWriter
{
	public override string XmlElementName()
	{
		return StringTable.bvwc(-1060850863);
	}

	public override string XmlNamespace()
	{
		return StringTable.bvwc(-1060850461);
	}

	public override string GetLabel()
	{
		return StringTable.bvwc(-1060850674);
	}

	public override string GetTag()
	{
		return string.Empty;
	}

	internal LabelProvider(DefinitionContext context) : base(context, 0)
	{
	}
}
/// <summary>
/// Singleton with a private constructor, tracking registered cdc entries in a singly linked list
/// threaded through their aehy field, with aehx marking membership.
/// </summary>
internal sealed class PoolLimiter
{
	/// <summary>
	/// Order: optionally require the current entry to be active, do nothing while MaxCount is
	/// negative, fail if released entries already exceed the limit, then under the lock prune when
	/// registered plus released exceed MaxCount, and finally push the current entry at the head
	/// unless it is marked.
	/// </summary>
	public void Trim(bool skipIfRegistered, bool requireActive)
	{
		cdc current = cdc.cfgl;
		if (requireActive && !current.aeib())
		{
			throw new InvalidOperationException(StringTable.bvwc(-1060898704));
		}
		if (this.MaxCount < 0)
		{
			return;
		}
		this.EnsureWithinLimit();
		// Exits before taking the lock when the entry is already marked.
		if (skipIfRegistered && current.aehx)
		{
			return;
		}
		lock (this.syncRoot)
		{
			if (this.registeredCount + this.releasedCount > this.MaxCount)
			{
				int freed = 0;
				// link refers to the field holding node (head first, then the previous node's
				// aehy), so writing to it unlinks node without a predecessor variable. For A->B->C
				// with B pruned, link is A.aehy, and link = C makes A point to C.
				ref cdc link = ref this.head;
				cdc node = this.head;
				while (node != null)
				{
					bool wasFreed;
					// Entries for which aeic returns true leave the list either way; only those
					// reporting wasFreed add to releasedCount.
					if (node.aeic(out wasFreed))
					{
						if (wasFreed)
						{
							freed++;
						}
						link = node.aehy;
						node.aehy = null;
						node = link;
						this.registeredCount--;
					}
					else
					{
						link = ref node.aehy;
						node = node.aehy;
					}
				}
				// Checked again after adding the freed entries, so pruning that pushes
				// releasedCount above MaxCount throws here.
				if (freed > 0)
				{
					this.releasedCount += freed;
					this.EnsureWithinLimit();
				}
			}
			// Re-checked under the lock so an entry already marked by aehx is not pushed again.
			if (current.aehx)
			{
				return;
			}
			current.aehx = true;
			current.aehy = this.head;
			this.head = current;
			this.registeredCount++;
		}
	}

	private void EnsureWithinLimit()
	{
		// With MaxCount 3, releasedCount 4 throws while 3 does not.
		if (this.releasedCount > this.MaxCount)
		{
			throw new OutOfMemoryException(StringTable.bvwc(-1060898407))
			{
				HelpLink = StringTable.bvwc(-1060898122)
			};
		}
	}

	private cdc head;

	private int registeredCount;

	/// <summary>
	/// Volatile because EnsureWithinLimit reads it before the lock is taken.
	/// </summary>
	private volatile int releasedCount;

	private readonly object syncRoot = new object();

	/// <summary>
	/// A negative value, the default, makes Trim return early.
	/// </summary>
	public volatile int MaxCount = -1;

	private PoolLimiter()
	{
	}

	public static readonly PoolLimiter Instance = new PoolLimiter();
}
/// <summary>
/// Keeps a chosen subset of a source collection: only items the source contains can be added, and
/// an item removed from the source is dropped here by the handler registered in the constructor.
/// </summary>
internal abstract class TrackedCollection<T> : ICollection<T>, IEnumerable<T>, IEnumerable where T : SlideObject
{
	internal TrackedCollection(SlideObjectCollection<T> source)
	{
		this.source = source;
		this.source.cdwn(new EventHandler<CollectionChangeEventArgs>(this.OnSourceChanged));
	}

	public int Count
	{
		get
		{
			return this.items.Count;
		}
	}

	public bool IsReadOnly
	{
		get
		{
			return false;
		}
	}

	public void Add(T item)
	{
		// Validation runs before the insert, so a null item or one absent from the source leaves
		// the list unchanged; duplicates are accepted.
		this.Validate(item);
		this.items.Add(item);
	}

	public bool Remove(T item)
	{
		// Removes only the first match and does not touch the source.
		return this.items.Remove(item);
	}

	public void Clear()
	{
		this.items.Clear();
	}

	public bool Contains(T item)
	{
		return this.items.Contains(item);
	}

	public void CopyTo(T[] array, int arrayIndex)
	{
		this.items.CopyTo(array, arrayIndex);
	}

	public IEnumerator<T> GetEnumerator()
	{
		return this.items.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return this.GetEnumerator();
	}

	private void OnSourceChanged(object sender, CollectionChangeEventArgs args)
	{
		if (args.Action == CollectionChangeAction.Remove)
		{
			// Matches by reference and removes every occurrence, so an item added twice goes in
			// one step; other actions are ignored.
			this.items.RemoveAll(item => object.ReferenceEquals(item, args.Element));
		}
	}

	private void Validate(T item)
	{
		Guard2.NotNull(item, StringTable.bvwc(-1060848248));
		if (!this.source.Contains(item))
		{
			throw new InvalidOperationException(StringTable.bvwc(-1061154534));
		}
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly SlideObjectCollection<T> source;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly List<T> items = new List<T>();
}
/// <summary>
/// Accepts a buffer when its first eight bytes fit one of four header patterns and then returns
/// BmpEncoder.vtk(); otherwise null.
/// </summary>
internal sealed class TiffDetector : IBufferParser
{
	public int Length()
	{
		return 8;
	}

	public IDocumentNode ParseRecord(ReadOnlySpan<byte> data)
	{
		if (this.IsTiff(data))
		{
			return BmpEncoder.vtk();
		}
		return null;
	}

	private bool IsTiff(ReadOnlySpan<byte> data)
	{
		// Shorter buffers are rejected even though the first pattern inspects only four bytes.
		if (data.Length >= this.Length())
		{
			// The first two bytes must be equal markers; the 77,77 branch checks the same 16-bit
			// values (42 or 43, then 8) with each value's two bytes swapped.
			if (data[0] == 73 && data[1] == 73)
			{
				if (data[2] == 42 && data[3] == 0)
				{
					return true;
				}
				// The 43 form also requires bytes 4 to 7 to be 8,0,0,0 in this order.
				if (data[2] == 43 && data[3] == 0 && data[4] == 8 && data[5] == 0 && data[6] == 0 && data[7] == 0)
				{
					return true;
				}
			}
			else if (data[0] == 77 && data[1] == 77)
			{
				if (data[2] == 0 && data[3] == 42)
				{
					return true;
				}
				if (data[2] == 0 && data[3] == 43 && data[4] == 0 && data[5] == 8 && data[6] == 0 && data[7] == 0)
				{
					return true;
				}
			}
		}
		return false;
	}
}
/// <summary>
/// Reads codes of 9 to 12 bits, most significant bit first; codes 0-255 are single bytes, 256
/// resets the table, 257 (also returned at end of stream) stops decoding, and new entries start at
/// 258.
/// </summary>
internal sealed class LzwDecoder
{
	public LzwDecoder(Stream stream)
	{
		Guard.NotNull<Stream>(stream, StringTable.bvwc(-1060723926));
		this.stream = stream;
		// 4096 slots cover every 12-bit code; slots 256 and 257 are never filled.
		this.table = new ByteChain[4096];
		for (int code = 0; code < 256; code++)
		{
			this.table[code] = new ByteChain((byte)code);
		}
		this.ResetTable();
	}

	/// <summary>
	/// Only counters are reset; entries at 258 and above stay in the array but count as unknown
	/// once nextCode is back at 258.
	/// </summary>
	private void ResetTable()
	{
		this.nextCode = 258;
		this.codeLength = 9;
		this.codeMask = LzwDecoder.GetMask(this.codeLength);
		this.codeLimit = this.GetCodeLimit();
		this.maxChainLength = 1;
	}

	/// <summary>
	/// Each code writes its chain at offset written; decoding ends on 257, at end of stream, or
	/// once written reaches output.Length.
	/// </summary>
	public void Decode(Span<byte> output)
	{
		int written = 0;
		int code;
		while ((code = this.ReadCode()) != 257)
		{
			if (code == 256)
			{
				this.ResetTable();
				// The code right after a reset is written directly and adds no entry, as there is
				// no previous code to extend.
				code = this.ReadCode();
				if (code == 257)
				{
					break;
				}
				if (this.table[code] == null)
				{
					ErrorHelper.byou(StringTable.bvwc(-1060736127) + code.ToString() + StringTable.bvwc(-1060736031) + this.nextCode.ToString() + StringTable.bvwc(-1060702148));
				}
				written += this.table[code].WriteTo(output, written);
			}
			else
			{
				// previousCode starts at 256, whose slot stays empty, so a stream whose first code
				// is not 256 reaches this ErrorHelper.byou call.
				if (this.table[this.previousCode] == null)
				{
					ErrorHelper.byou(StringTable.bvwc(-1060736127) + this.previousCode.ToString() + StringTable.bvwc(-1060736031) + this.nextCode.ToString() + StringTable.bvwc(-1060702148));
				}
				// For a known code the new entry is the previous chain extended by a value from
				// the current chain; for a code not yet in the table the output is the previous
				// chain extended by its own GetLastValue(), and that chain becomes the entry.
				if (this.IsKnownCode(code))
				{
					written += this.table[code].WriteTo(output, written);
					this.AddEntry(this.table[this.previousCode].Append(this.table[code].GetLastValue()));
				}
				else
				{
					ByteChain chain = this.table[this.previousCode].Append(this.table[this.previousCode].GetLastValue());
					written += chain.WriteTo(output, written);
					this.AddEntry(chain);
				}
			}
			this.previousCode = code;
			if (written >= output.Length)
			{
				return;
			}
		}
	}

	private void AddEntry(ByteChain chain)
	{
		if (this.nextCode >= this.table.Length)
		{
			ErrorHelper.byou(StringTable.bvwc(-1060736050) + 12.ToString() + StringTable.bvwc(-1060736211));
		}
		this.table[this.nextCode++] = chain;
		// Width grows one step before a width fills: at 9 bits the mask is 511 and the limit 510,
		// so the entry that makes nextCode 511 switches to 10 bits; at 12 bits it stays.
		if (this.nextCode > this.codeLimit)
		{
			this.codeLength++;
			if (this.codeLength > 12)
			{
				this.codeLength = 12;
			}
			this.codeMask = LzwDecoder.GetMask(this.codeLength);
			this.codeLimit = this.GetCodeLimit();
		}
		if (chain.GetLength() > this.maxChainLength)
		{
			this.maxChainLength = chain.GetLength();
		}
	}

	/// <summary>
	/// Reads one byte and, if still short of a code, a second; leftover bits stay in bitBuffer.
	/// From empty at 9 bits, two bytes give 16 bits, the code is bits 15..7, leaving 7; the next
	/// call has 15 and returns bits 14..6, leaving 6.
	/// </summary>
	private int ReadCode()
	{
		// Once end of stream is seen, each later call returns 257 without reading.
		if (this.endOfStream)
		{
			return 257;
		}
		int value = this.stream.ReadByte();
		if (value < 0)
		{
			this.endOfStream = true;
			return 257;
		}
		this.bitBuffer = (this.bitBuffer << 8 | value);
		this.bitCount += 8;
		if (this.bitCount < this.codeLength)
		{
			value = this.stream.ReadByte();
			if (value < 0)
			{
				this.endOfStream = true;
				return 257;
			}
			this.bitBuffer = (this.bitBuffer << 8 | value);
			this.bitCount += 8;
		}
		// Bits shifted out of the int are lost and the mask drops the rest, so only the newest
		// codeLength bits form the code.
		int result = this.bitBuffer >> this.bitCount - this.codeLength & this.codeMask;
		this.bitCount -= this.codeLength;
		return result;
	}

	private bool IsKnownCode(int code)
	{
		return code < this.nextCode;
	}

	private int GetCodeLimit()
	{
		return this.codeMask - 1;
	}

	private static int GetMask(int bits)
	{
		return (1 << bits) - 1;
	}

	private readonly Stream stream;

	private readonly ByteChain[] table;

	private int nextCode;

	private int codeLength;

	private int previousCode = 256;

	private int codeLimit;

	private int codeMask;

	private int maxChainLength;

	private bool endOfStream;

	private int bitBuffer;

	private int bitCount;
}
/// <summary>
/// Reads the first eight bytes as one big-endian 64-bit value and compares it to a fixed constant;
/// on a match it returns SignatureProviderFactory.GetInstance(), otherwise null, and shorter
/// buffers never match.
/// </summary>
internal sealed class PngDetector : IBufferParser
{
	public int Length()
	{
		return 8;
	}

	public IDocumentNode ParseRecord(ReadOnlySpan<byte> data)
	{
		if (!this.IsPng(data))
		{
			return null;
		}
		return SignatureProviderFactory.GetInstance();
	}

	private bool IsPng(ReadOnlySpan<byte> data)
	{
		return data.Length >= this.Length() && BinaryPrimitives.ReadUInt64BigEndian(data) == 9894494448401390090UL;
	}
}
internal sealed partial class PdfPageWrapper : PendingOperation2, NodeDescriptor
{
	/// <summary>
	/// Reads the entry under linkKey and casts it, so a value of another type throws
	/// InvalidCastException; SetObjectLink writes the same key.
	/// </summary>
	public PdfDictionary GetLinkedSource()
	{
		return (PdfDictionary)this.agct.biky(PdfPageWrapper.linkKey);
	}

	internal void SetObjectLink(PdfDictionary value)
	{
		this.agct.bikz(PdfPageWrapper.linkKey, value);
	}

	internal void SetIndex(int value)
	{
		this.index = value;
	}

	/// <summary>
	/// Points the dictionary's cfcv back at this wrapper and passes it to document.pgt; index stays
	/// -1 until SetIndex.
	/// </summary>
	internal PdfPageWrapper(PdfDictionary dictionary, Document4 document)
	{
		this.index = -1;
		this.agct = dictionary;
		this.agct.cfcv = this;
		this.document = document;
		this.document.pgt(this.agct);
	}

	/// <summary>
	/// Creates a fresh dictionary and builds a new Document4 from the reader around it.
	/// </summary>
	internal PdfPageWrapper(TableReader reader)
	{
		this.index = -1;
		this.agct = PdfDictionary.bika();
		this.agct.cfcv = this;
		this.document = new Document4(reader, this.agct, false);
	}

	internal override ObjectSource Source
	{
		get
		{
			return this.agct;
		}
	}

	[SpecialName]
	internal override PdfDictionary GetSourceHandle()
	{
		return this.agct;
	}

	[SpecialName]
	private protected override bool IsPersisted()
	{
		return true;
	}

	[SpecialName]
	internal override Document4 GetContext()
	{
		return this.document;
	}

	internal override void __n4e8699a0dfbe73540fa270f3()
	{
		this.agct.blgn();
	}

	public override string ToString()
	{
		return RangeFormatter.bqkn(StringTable.bvwc(-1061105380), new object[]
		{
			this.GetLinkedSource().blfy().oao()
		});
	}

	/// <summary>
	/// Returns the value from SetIndex, or -1 if it was never called.
	/// </summary>
	int NodeDescriptor.__nbaf4282cbf1f4735f7606ee7()
	{
		return this.index;
	}

	/// <summary>
	/// These explicit members return null, except those handing back the wrapped dictionary, the
	/// document and the index.
	/// </summary>
	long? NodeDescriptor.__n47c31fef0a8f66346a993658()
	{
		return null;
	}

	PdfDictionary NodeDescriptor.__nad9bbb4e9be50058566b3754()
	{
		return null;
	}

	PdfDictionary NodeDescriptor.__nc60cfa71675b30eeb726f1ed()
	{
		return null;
	}

	PdfArray NodeDescriptor.__n984461288d84f0c1ba4b05d4()
	{
		return null;
	}

	PdfDictionary NodeDescriptor.__n0d8e5e3c3b12b1168780a410()
	{
		return this.agct;
	}

	Document4 NodeDescriptor.__n71698b74ab4dbf1f2525fb35()
	{
		return this.document;
	}

	/// <summary>
	/// Forwards to the class's override of the same name.
	/// </summary>
	void NodeDescriptor.__n4e8699a0dfbe73540fa270f3()
	{
		this.__n4e8699a0dfbe73540fa270f3();
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly VersionedName linkKey = new VersionedName(StringTable.bvwc(-1061105399), PdfObjectType.Dictionary, 466, PdfVersion.PDF_1_0, (ReferenceFlags)5, null);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Document4 document;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int index;
}
/// <summary>
/// Passes ColorMatrices.CreateSepia(amount) to the base and keeps the amount so GetValue can return
/// it.
/// </summary>
internal sealed class FloatValueNode : MatrixEffect
{
	public FloatValueNode(float amount) : base(ColorMatrices.CreateSepia(amount))
	{
		this.value = amount;
	}

	public float GetValue()
	{
		return this.value;
	}

	private readonly float value;
}
/// <summary>
/// Keeps the options and builds a new fru&lt;TPixel&gt; from them, the context, canvas and bounds
/// on each CreateRenderer call.
/// </summary>
internal sealed class RendererFactory : ExpressionArg
{
	public RendererFactory(DefaultSettings options)
	{
		this.options = options;
	}

	public DefaultSettings GetOptions()
	{
		return this.options;
	}

	public ImageProcessor<TPixel> CreateRenderer<TPixel>(RenderContext2 context, Canvas3<TPixel> canvas, BoxRect bounds) where TPixel : unmanaged, IPixel<TPixel>
	{
		return new fru<TPixel>(context, this.GetOptions(), canvas, bounds);
	}

	private readonly DefaultSettings options;
}
