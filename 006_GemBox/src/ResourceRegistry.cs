/*
 * Several independent helpers live here. ResourceRegistry collects resource entries,
 * case-insensitive name sets, font keys and text lists, and guards most of its setters with an
 * inherited completion check. ContentRenderer runs four abstract passes and shifts a start offset
 * by however many entries each pass added. EntryTable2 and RecordTable3 seek to an absolute
 * offset, read a 16-bit count and build that many entries from the same reader.
 * BufferedStreamAccessor keeps a fixed-size window of a Stream for random-access byte reads and
 * writes, and BlockStream presents a list of fixed-size blocks as one seekable Stream that grows
 * by appending blocks.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using GemBox.Document;

/// <summary>
/// Getters return read-only wrappers over the live collections, so later additions show through a
/// view already handed out. Most mutators call the inherited ThrowIfCompleted first; RemoveItem,
/// SetElementMap and AddElementNode do not.
/// </summary>
internal sealed class ResourceRegistry : FinishableBase
{
	/// <summary>
	/// The three lists below stay null until their Add method first runs, and their getters stand
	/// in an empty list meanwhile.
	/// </summary>
	private List<FontKey4> firstItems;
	private List<FontKey4> secondItems;
	private List<FontKey4> thirdItems;
	private string label;
	private readonly List<ResourceEntry2> items = new List<ResourceEntry2>();
	/// <summary>
	/// These three dictionaries act as sets: every value stored is null and only the keys matter.
	/// Keys compare ignoring case, so "Ab" and "AB" collide, and Dictionary.Add throws on such a
	/// duplicate.
	/// </summary>
	private readonly Dictionary<string, object> exclusiveNames = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
	private readonly Dictionary<string, object> inclusiveNames = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
	private readonly Dictionary<string, object> specialNames = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
	private readonly List<FontKey4> nodes = new List<FontKey4>();
	private readonly List<string> tags = new List<string>();
	private readonly List<string> keywords = new List<string>();
	private readonly List<string> aliases = new List<string>();
	private readonly List<string> categories = new List<string>();
	private readonly List<FontKey4> attachments = new List<FontKey4>();
	private string description = string.Empty;
	/// <summary>
	/// Not readonly: SetElementMap can swap in another dictionary, and GetElementMap returns the
	/// live instance rather than a view.
	/// </summary>
	private Dictionary<Element, List<FontKey4>> elementMap = new Dictionary<Element, List<FontKey4>>();

	public ResourceRegistry()
	{
	}

	public ReadOnlyCollection<ResourceEntry2> GetItems()
	{
		return new ReadOnlyCollection<ResourceEntry2>(this.items);
	}

	public ReadOnlyDictionary<string, object> GetExclusiveNames()
	{
		return new ReadOnlyDictionary<string, object>(this.exclusiveNames);
	}

	public ReadOnlyDictionary<string, object> GetInclusiveNames()
	{
		return new ReadOnlyDictionary<string, object>(this.inclusiveNames);
	}

	public ReadOnlyDictionary<string, object> GetSpecialNames()
	{
		return new ReadOnlyDictionary<string, object>(this.specialNames);
	}

	public ReadOnlyCollection<FontKey4> GetNodes()
	{
		return new ReadOnlyCollection<FontKey4>(this.nodes);
	}

	public ReadOnlyCollection<string> GetTags()
	{
		return new ReadOnlyCollection<string>(this.tags);
	}

	public ReadOnlyCollection<string> GetKeywords()
	{
		return new ReadOnlyCollection<string>(this.keywords);
	}

	public ReadOnlyCollection<string> GetAliases()
	{
		return new ReadOnlyCollection<string>(this.aliases);
	}

	public ReadOnlyCollection<string> GetCategories()
	{
		return new ReadOnlyCollection<string>(this.categories);
	}

	public ReadOnlyCollection<FontKey4> GetAttachments()
	{
		return new ReadOnlyCollection<FontKey4>(this.attachments);
	}

	public ReadOnlyCollection<FontKey4> GetFirstItems()
	{
		// While the list is still null, each call wraps a fresh empty list, so that view never
		// reflects items added later.
		return new ReadOnlyCollection<FontKey4>(this.firstItems ?? new List<FontKey4>());
	}

	public ReadOnlyCollection<FontKey4> GetSecondItems()
	{
		return new ReadOnlyCollection<FontKey4>(this.secondItems ?? new List<FontKey4>());
	}

	public ReadOnlyCollection<FontKey4> GetThirdItems()
	{
		return new ReadOnlyCollection<FontKey4>(this.thirdItems ?? new List<FontKey4>());
	}

	internal Dictionary<Element, List<FontKey4>> GetElementMap()
	{
		return this.elementMap;
	}

	internal void SetElementMap(Dictionary<Element, List<FontKey4>> a)
	{
		this.elementMap = a;
	}

	/// <summary>
	/// Goes through GetElementMap, so it updates whatever map SetElementMap last installed. The
	/// element's list is created on its first node and appended to afterwards.
	/// </summary>
	internal void AddElementNode(Element a, FontKey4 b)
	{
		List<FontKey4> c = null;
		if(!this.GetElementMap().TryGetValue(a, out c))
			this.GetElementMap()[a] = c = new List<FontKey4>();

		c.Add(b);
	}

	public string GetDescription()
	{
		return this.description;
	}

	public void SetDescription(string a)
	{
		this.ThrowIfCompleted();

		this.description = a;
	}

	public string GetLabel()
	{
		return this.label;
	}

	public void SetLabel(string a)
	{
		this.ThrowIfCompleted();

		this.label = a;
	}

	/// <summary>
	/// Passing true for b skips the completion check, letting entries still be registered after the
	/// registry is finished.
	/// </summary>
	public void RegisterItem(ResourceEntry2 a, bool b)
	{
		if(!b)
			this.ThrowIfCompleted();

		ArgumentValidator.NotNull(a, ResourceStrings.GetString(-1865023446));

		// The entry is appended before classification, so if a name set already holds its key
		// (ignoring case) the Add below throws with the entry already in items.
		this.items.Add(a);

		// At most one set receives the key, tested in order: a label containing the first marker
		// goes to exclusiveNames; otherwise one containing the second marker, or equal to a third
		// string, goes to inclusiveNames; otherwise one equal to a fourth string goes to
		// specialNames. A null label or any other label is recorded only in items.
		if(a.GetLabel() != null)
		{
			if(a.GetLabel().Contains(ResourceStrings.GetString(-1865274991)))
				this.exclusiveNames.Add(a.GetKey(), null);

			else if(a.GetLabel().Contains(ResourceStrings.GetString(-1864977082)) || a.GetLabel() == ResourceStrings.GetString(-1865023457))
				this.inclusiveNames.Add(a.GetKey(), null);

			else if(a.GetLabel() == ResourceStrings.GetString(-1865388171))
				this.specialNames.Add(a.GetKey(), null);
		}
	}

	/// <summary>
	/// Removes only the first equal entry and does nothing if none is found. The name sets are left
	/// untouched.
	/// </summary>
	public void RemoveItem(ResourceEntry2 a)
	{
		this.items.Remove(a);
	}

	/// <summary>
	/// An entry matches when its key equals the given name and its label equals the given
	/// description, both compared by ordinal string equality.
	/// </summary>
	public bool ContainsItemFor(ResourceEntry a)
	{
		return this.items.Any(delegate(ResourceEntry2 b) { 
		       		return b.GetKey() == a.GetName() && b.GetLabel() == a.GetDescription(); 
		       	});
	}

	/// <summary>
	/// Only the first node sharing the base name is compared. If that node is not IsSameAs the new
	/// one, the new key is appended even when a later node with the same base name would match.
	/// </summary>
	public void AddNodeUnique(FontKey4 a, bool b)
	{
		if(!b)
			this.ThrowIfCompleted();

		if(this.nodes.FirstOrDefault(delegate(FontKey4 c) { return c.GetBaseName() == a.GetBaseName(); }) is var d && d != null && d.IsSameAs(a))
			return;

		this.nodes.Add(a);
	}

	public void AddTag(string a)
	{
		this.ThrowIfCompleted();

		this.tags.Add(a);
	}

	public void AddKeyword(string a)
	{
		this.ThrowIfCompleted();

		this.keywords.Add(a);
	}

	public void AddAlias(string a)
	{
		this.ThrowIfCompleted();

		this.aliases.Add(a);
	}

	public void AddCategory(string a)
	{
		this.ThrowIfCompleted();

		this.categories.Add(a);
	}

	public void AddAttachment(FontKey4 a)
	{
		this.ThrowIfCompleted();

		this.attachments.Add(a);
	}

	public void AddFirstItem(FontKey4 a)
	{
		this.ThrowIfCompleted();

		if(this.firstItems == null)
			this.firstItems = new List<FontKey4>();

		this.firstItems.Add(a);
	}

	public void AddSecondItem(FontKey4 a)
	{
		this.ThrowIfCompleted();

		if(this.secondItems == null)
			this.secondItems = new List<FontKey4>();

		this.secondItems.Add(a);
	}

	public void AddThirdItem(FontKey4 a)
	{
		this.ThrowIfCompleted();

		if(this.thirdItems == null)
			this.thirdItems = new List<FontKey4>();

		this.thirdItems.Add(a);
	}
}

/// <summary>
/// Subclasses implement the four passes and segment enumeration, and store the owner and context
/// through the protected setters.
/// </summary>
internal abstract class ContentRenderer
{
	private LayoutOwner owner;
	private LayoutContext2 context;

	protected abstract void RenderSecondPass(IEntryCollection a, int b, int c);
	protected abstract void RenderFirstPass(IEntryCollection a, int b, int c);
	protected abstract void RenderThirdPass(IEntryCollection a, int b, int c);
	protected abstract void RenderFourthPass(IEntryCollection a, int b, int c);
	public abstract IEnumerable<LayoutSegment> EnumerateSegments();

	public LayoutOwner GetOwner()
	{
		return this.owner;
	}

	protected void SetOwner(LayoutOwner a)
	{
		this.owner = a;
	}

	public LayoutContext2 GetContext()
	{
		return this.context;
	}

	protected void SetContext(LayoutContext2 a)
	{
		this.context = a;
	}

	/// <summary>
	/// b goes to every pass unchanged, while c moves by the change in entry count after each pass.
	/// Example: 10 entries and c = 10; the first pass adds 3, so the second pass sees c = 13; the
	/// second adds none, so the third still sees 13. A pass that removes entries lowers c by the
	/// same amount.
	/// </summary>
	public void RenderPasses(IEntryCollection a, int b, int c)
	{
		int d = a.Count();

		this.RenderFirstPass(a, b, c);

		AdvanceOffsets(a, ref d, ref c);

		this.RenderSecondPass(a, b, c);

		AdvanceOffsets(a, ref d, ref c);

		this.RenderThirdPass(a, b, c);

		AdvanceOffsets(a, ref d, ref c);

		this.RenderFourthPass(a, b, c);
	}

	/// <summary>
	/// b holds the count seen last time. Both b and c move by the difference, so the next call
	/// measures only what the following pass changed.
	/// </summary>
	private static void AdvanceOffsets(IEntryCollection a, ref int b, ref int c)
	{
		int d = a.Count() - b;
		
		c += d;
		b += d;
	}
}

internal sealed class EntryTable2
{
	private readonly ItemOffsetTable[] entries;

	/// <summary>
	/// c is the table's absolute start. It is used for the initial seek and also passed to every
	/// entry, presumably so entries can resolve offsets relative to it. Each entry constructor
	/// reads on from wherever the previous one left the reader. A count of 0 gives an empty array.
	/// </summary>
	public EntryTable2(BigEndianReader a, ushort b, long c)
	{
		a.SeekTo(c, SeekOrigin.Begin);

		ushort d = a.ReadEnumUInt16();
		this.entries = new ItemOffsetTable[d];

		for(int e = 0; e < d; e++)
			this.GetEntries()[e] = new ItemOffsetTable(a, b, c);
	}

	public ItemOffsetTable[] GetEntries()
	{
		return this.entries;
	}
}

internal sealed class SignedLongType : ArrayValue<long>
{
	public SignedLongType(ByteSource a) : base(a)
	{
	}

	/// <summary>
	/// Used only by CreateCopy. What the copy shares with this instance depends on the base
	/// constructor.
	/// </summary>
	private SignedLongType(SignedLongType a) : base(a)
	{
	}

	[SpecialName]
	public override DataTypeCode GetSchema()
	{
		return DataTypeCode.SignedLong8;
	}

	public override ElementRef CreateCopy()
	{
		return new SignedLongType(this);
	}
}

/// <summary>
/// The window holds up to buffer.Length bytes of the stream starting at bufferStart. Writes only
/// touch the window and set bufferDirty, and the window goes back to the stream before it moves
/// (FillBuffer) or on FlushBuffer and Reset.
/// </summary>
internal abstract class BufferedStreamAccessor : IBufferedStream, IRandomAccess, IDisposableBuffer, IWritable
{
	protected internal Byte[] buffer;

	#region Private fields

	private Boolean readOnly = true;
	private String name;
	private Stream stream;
	private Boolean ownsStream;

	#endregion

	#region Protected fields

	/// <summary>
	/// bufferStart is the absolute stream offset of buffer[0], bufferLength the count of valid
	/// bytes in the window, and bufferPos the cursor within it. endReached records that the last
	/// fill read less than a full buffer.
	/// </summary>
	protected internal Boolean bufferDirty;
	protected internal Int32 bufferLength;
	protected internal Int32 bufferStart;
	protected internal Int32 bufferPos;
	protected internal Boolean endReached;
	protected internal Int32 totalSize;

	#endregion

	public abstract Int32 ReadInt32();
	public abstract void WriteInt64(Int64 a);
	public abstract void WriteInt32(Int32 a);
	public abstract Single ReadSingle();
	public abstract Int16 ReadInt16();
	public abstract Double ReadDouble();
	public abstract Int32 ReadPackedInt();
	public abstract Int64 ReadInt64();
	public abstract Int64 ReadSignedLong();
	public abstract void WriteDouble(Double a);
	public abstract void WriteSingle(Single a);
	public abstract void WritePackedInt(Int32 a);

	/// <summary>
	/// b is stored directly as the read-only flag. ownsStream stays false, so Reset leaves the
	/// caller's stream open.
	/// </summary>
	protected internal BufferedStreamAccessor(Stream a, Boolean b, Int32 c)
	{
		this.name = String.Empty;
		this.stream = a;
		this.readOnly = b;
		this.buffer = new Byte[c];

		// Loads the first window. For a read-only accessor over an empty stream, this makes the
		// constructor throw EndOfStreamException.
		this.FillBuffer(0);
	}

	protected internal BufferedStreamAccessor(Stream a, Boolean b) : this(a, b, 512)
	{
	}

	/// <summary>
	/// Two mode strings make the accessor writable, and both are rewritten to the first before the
	/// stream opens. The first mode fails with IOException when the source exists but is not
	/// writable. Any other mode leaves readOnly at its default of true.
	/// </summary>
	protected internal BufferedStreamAccessor(StreamSource2 a, String b, Int32 c)
	{
		this.name = a.GetName();

		if(b.Equals(ResourceStrings.GetString(-1865207094)) || b.Equals(ResourceStrings.GetString(-1865207720)))
		{
			this.readOnly = false;

			if(b.Equals(ResourceStrings.GetString(-1865207094)) && a.Exists() && !a.IsWritable())
				throw new IOException(ResourceStrings.GetString(-1865207730));

			b = ResourceStrings.GetString(-1865207094);
		}

		this.stream = ByteText.StreamFactory.Open(a, b);
		this.ownsStream = true;

		this.buffer = new Byte[c];

		this.FillBuffer(0);
	}

	protected internal BufferedStreamAccessor(StreamSource2 a, String b) : this(a, b, 512)
	{
	}

	/// <summary>
	/// The path string is resolved through ResourceProvider.GetSource before delegating.
	/// </summary>
	protected internal BufferedStreamAccessor(String a, String b, Int32 c) : this(ResourceProvider.GetSource(a), b, c)
	{
	}

	protected internal BufferedStreamAccessor(String a, String b) : this(a, b, 512)
	{
	}

	[SpecialName]
	public virtual Int32 GetCapacity()
	{
		// Absolute cursor position, e.g. bufferStart 512 with bufferPos 10 gives 522.
		return this.bufferStart + this.bufferPos;
	}

	[SpecialName]
	public virtual Int32 GetTotalSize()
	{
		return this.totalSize;
	}

	/// <summary>
	/// A dirty window is flushed first so its writes are not lost when the buffer is refilled.
	/// Read-only access rejects a start at or past the stream end. Writable access allows it; the
	/// read then returns 0 bytes and later writes extend the data.
	/// </summary>
	protected internal void FillBuffer(Int32 a)
	{
		if(this.bufferDirty)
			this.FlushBuffer();

		if(this.readOnly)
			if(a >= this.stream.Length)
				throw new EndOfStreamException();

		this.bufferStart = a;

		this.stream.Seek(this.bufferStart, SeekOrigin.Begin);
		this.bufferLength = this.stream.Read(this.buffer, 0, this.buffer.Length);
		this.bufferPos = 0;

		if(this.bufferLength < this.buffer.Length)
		{
			this.endReached = true;

			if(this.bufferLength == -1)
				this.bufferLength++;
		}
		else
			this.endReached = false;
	}

	public virtual void Reset()
	{
		this.FlushBuffer();
		if(this.ownsStream)
			this.stream.Close();
		this.buffer = null;
	}

	/// <summary>
	/// Unflushed writes can reach past the stream's length, so this returns whichever end is
	/// larger. Example: Length 1000, bufferStart 1024, bufferLength 10 gives 1034.
	/// </summary>
	public virtual Int32 GetOffset()
	{
		Int32 a = (Int32)this.stream.Length;

		return this.bufferStart + this.bufferLength <= a ? a : this.bufferStart + this.bufferLength;
	}

	/// <summary>
	/// A target inside the window's capacity only moves the cursor; anything else refills at that
	/// offset. Capacity is buffer.Length, so a writable accessor may park past the valid bytes.
	/// Once read-only reading has hit the end, targets beyond bufferLength throw: with start 0 and
	/// bufferLength 100, offset 100 is accepted and 101 is not.
	/// </summary>
	public virtual void SetOffset(Int32 a)
	{
		if(a >= this.bufferStart && a < this.bufferStart + this.buffer.Length)
		{
			if(this.readOnly)
				if(this.endReached)
					if(a > this.bufferStart + this.bufferLength)
						throw new EndOfStreamException();

			this.bufferPos = a - this.bufferStart;
		}
		else
			this.FillBuffer(a);
	}

	public Byte ReadByte2()
	{
		return this.ReadByte();
	}

	public Byte ReadNextByte()
	{
		return this.ReadByte();
	}

	/// <summary>
	/// When the window is used up but the end has not been seen, the window is refilled at the
	/// current absolute position and the read retried.
	/// </summary>
	public Byte ReadByte()
	{
		if(this.bufferPos < this.bufferLength)
			return this.buffer[this.bufferPos++];

		if(this.endReached)
		{
			this.bufferPos = this.bufferLength + 1;

			throw new EndOfStreamException();
		}

		this.FillBuffer(this.bufferStart + this.bufferPos);

		return this.ReadByte();
	}

	public void Write(Byte[] a, Int32 b, Int32 c)
	{
		while(c > 0)
			if(this.bufferPos < this.bufferLength)
			{
				Int32 d = this.bufferLength - this.bufferPos;
				if(d > c)
					d = c;

				Array.Copy(this.buffer, this.bufferPos, a, b, d);

				this.bufferPos += d;
				b += d;
				c -= d;
			}
			else
			{
				if(this.endReached)
				{
					this.bufferPos = this.bufferLength + 1;

					throw new EndOfStreamException();
				}

				this.FillBuffer(this.bufferStart + this.bufferPos);
			}
	}

	/// <summary>
	/// Only the low 8 bits of a are stored. Writing at or past bufferLength extends the valid data.
	/// When the window is full, it is flushed and reloaded at the current position, and the write
	/// retried there. The read-only check runs only when the window has room.
	/// </summary>
	public void WriteByteValue(Int32 a)
	{
		if(this.bufferPos < this.buffer.Length)
		{
			if(this.readOnly)
				throw new IOException(ResourceStrings.GetString(-1865207639));

			this.buffer[this.bufferPos] = (Byte)a;

			if(this.bufferPos >= this.bufferLength)
				this.bufferLength = this.bufferPos + 1;

			this.bufferPos++;
			this.bufferDirty = true;

			return;
		}

		this.FillBuffer(this.bufferStart + this.bufferPos);
		this.WriteByteValue(a);
	}

	public void WriteByte(Byte a)
	{
		if(this.bufferPos < this.buffer.Length)
		{
			if(this.readOnly)
				throw new IOException(ResourceStrings.GetString(-1865207639));

			this.buffer[this.bufferPos] = a;

			if(this.bufferPos >= this.bufferLength)
				this.bufferLength = this.bufferPos + 1;

			this.bufferPos++;
			this.bufferDirty = true;
			
			return;
		}

		this.FillBuffer(this.bufferStart + this.bufferPos);
		this.WriteByte(a);
	}

	/// <summary>
	/// The end index is checked against the array length before any byte is written, and bytes are
	/// then written one at a time.
	/// </summary>
	public void WriteBytes(Byte[] a, Int32 b, Int32 c)
	{
		Int32 d;
		Int32 e = b + c;

		if(e > a.Length)
			throw new IndexOutOfRangeException(ResourceStrings.GetString(-1865207679) + a.Length);

		for(d = b; d < e; d++)
			this.WriteByte(a[d]);
	}

	public void WriteIntByte(Int32 a)
	{
		this.WriteByteValue(a);
	}

	/// <summary>
	/// Writes the whole valid window back at bufferStart, not only the changed bytes.
	/// </summary>
	public void FlushBuffer()
	{
		if(this.bufferDirty)
		{
			this.stream.Seek(this.bufferStart, SeekOrigin.Begin);
			this.stream.Write(this.buffer, 0, this.bufferLength);

			this.bufferDirty = false;
		}
	}

	/// <summary>
	/// Negative counts are rejected. Skips within the valid data just advance the cursor. Longer
	/// skips go through SetOffset, which may refill or throw at the end, and the requested count is
	/// returned either way.
	/// </summary>
	public virtual Int32 SkipBytes(Int32 a)
	{
		if(a < 0)
			throw new ArgumentException(ResourceStrings.GetString(-1865207557));

		if(a <= this.bufferLength - this.bufferPos)
		{
			this.bufferPos += a;

			return a;
		}

		this.SetOffset(this.bufferStart + this.bufferPos + a);

		return a;
	}

	public override String ToString()
	{
		return ResourceStrings.GetString(-1865207601) + this.name + ResourceStrings.GetString(-1865205970) + (this.readOnly ? ResourceStrings.GetString(-1865206012) : ResourceStrings.GetString(-1865205995)) + ResourceStrings.GetString(-1865221033);
	}
}

/// <summary>
/// Position p lives in block p / blockSize at offset p % blockSize; with blockSize 512, position
/// 1300 is block 2, offset 276. The length only grows, by appending blocks.
/// </summary>
internal sealed class BlockStream : Stream
{
	#region Fields

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private Int32 blockSize;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private Int64 position;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private List<DataBlock> blocks;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private Stream baseStream;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private Boolean prepareBlocks;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private Int64 length;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private List<DataBlock> pendingBlocks = new List<DataBlock>();

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private Byte[] intBuffer = new Byte[4];

	#endregion

	/// <summary>
	/// A null block list or a block size of zero or less is rejected with DecodeException2.
	/// </summary>
	public BlockStream(List<DataBlock> a, Int32 b, Stream c)
	{
		if(a == null)
			throw new DecodeException2(ResourceStrings.GetString(-1865241490));

		if(b <= 0)
			throw new DecodeException2(ResourceStrings.GetString(-1865241524));

		this.blocks = a;
		this.blockSize = b;
		this.baseStream = c;
	}

	/// <summary>
	/// c sets the starting length. Blocks needed to cover it are taken from queue d first, and f
	/// makes every added block call Prepare.
	/// </summary>
	public BlockStream(List<DataBlock> a, Int32 b, Int64 c, Queue<DataBlock> d, Stream e, Boolean f = false) : this(a, b, e)
	{
		this.prepareBlocks = f;

		this.SetLengthCore(c, d);
	}

	#region Properties and methods

	public IEnumerable<DataBlock> GetPendingBlocks()
	{
		return this.pendingBlocks;
	}

	public List<DataBlock> GetBlocks()
	{
		return this.blocks;
	}

	#endregion

	#region Public overrides

	public override Boolean CanRead
	{
		get
		{
			return true;
		}
	}

	public override Boolean CanSeek
	{
		get
		{
			return true;
		}
	}

	public override Boolean CanWrite
	{
		get
		{
			return true;
		}
	}

	public override void Flush()
	{
	}

	public override Int64 Length
	{
		get
		{
			return this.length;
		}
	}

	/// <summary>
	/// The setter rejects positions past the length, while Seek instead extends the stream.
	/// </summary>
	public override Int64 Position
	{
		get
		{
			return this.position;
		}
		set
		{
			if(value > this.length)
				throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1865241456));

			this.position = value;
		}
	}

	public override void Close()
	{
		base.Close();
	}

	/// <summary>
	/// Assembles the four bytes little-endian, with byte 0 as the least significant.
	/// </summary>
	public Int32 ReadInt32()
	{
		this.Read(this.intBuffer, 0, 4);
		return this.intBuffer[0] | this.intBuffer[1] << 8 | this.intBuffer[2] << 16 | this.intBuffer[3] << 24;
	}

	/// <summary>
	/// The count is first clamped to the bytes left before Length. Copying then runs in three
	/// phases: the rest of the current block, whole blocks while more than one block size remains,
	/// and a final partial block. It throws BufferUnderrun if the list runs out of blocks.
	/// </summary>
	public override Int32 Read(Byte[] a, Int32 b, Int32 c)
	{
		Int32 d = 0;
		Int32 e = 0;

		c = (Int32)Math.Min(Math.Max(0L, this.length - this.position), c);

		if(this.blocks != null && this.blocks.Count > 0)
		{
			Int32 f = (Int32)(this.position / this.blockSize);

			e = Math.Min(this.blocks[0].GetLength() - (Int32)this.position % this.blockSize, c);
			
			if(f < this.blocks.Count)
				Buffer.BlockCopy(this.blocks[f].GetData(), (Int32)(this.position % this.blockSize), a, b, e);

			d += e;
			f++;

			while(d < c - this.blockSize)
			{
				e = this.blockSize;

				if(f >= this.blocks.Count)
					throw new BufferUnderrun(ResourceStrings.GetString(-1865241467));

				Buffer.BlockCopy(this.blocks[f].GetData(), 0, a, b + d, e);

				d += e;
				f++;
			}

			e = c - d;
			
			if(e != 0)
			{
				if(f >= this.blocks.Count)
					throw new BufferUnderrun(ResourceStrings.GetString(-1865241467));

				Buffer.BlockCopy(this.blocks[f].GetData(), 0, a, b + d, e);

				d += e;
			}

			this.position += d;

			return d;
		}

		// With no blocks, nothing is copied and the position stays put.
		return 0;
	}

	/// <summary>
	/// SeekOrigin.End subtracts a from Length, so a positive offset moves back from the end.
	/// </summary>
	public override Int64 Seek(Int64 a, SeekOrigin b)
	{
		switch(b)
		{
			case SeekOrigin.Begin:
				this.position = a; break;

			case SeekOrigin.Current:
				this.position += a; break;

			case SeekOrigin.End:
				this.position = this.Length - a; break;
		}

		// A target at or past the current length becomes the new length, appending blocks as
		// needed.
		if(this.length <= this.position)
			this.SetLengthCore(this.position);

		return this.position;
	}

	#endregion

	void SetLengthCore(Int64 a)
	{
		this.SetLengthCore(a, null);
	}

	/// <summary>
	/// Blocks are only appended, never removed, so shrinking just lowers length. Example: blockSize
	/// 512 with 2 blocks and a new length of 1300 gives 276 bytes uncovered, so ceil(276 / 512) = 1
	/// block is added. Blocks come from b while it has any, else new ones sharing baseStream,
	/// marked Mini when the size equals DataBlock.MiniSize.
	/// </summary>
	void SetLengthCore(Int64 a, Queue<DataBlock> b)
	{
		this.length = a;

		Int64 c = a - (Int64)this.blocks.Count * this.blockSize;

		if(c > 0)
		{
			Int32 d;

			d = (Int32)Math.Ceiling(c / (Double)this.blockSize);

			for(; d > 0; d--)
			{
				DataBlock e = null;

				if(b == null || b.Count == 0)
				{
					e = new DataBlock(this.blockSize, this.baseStream);

					if(this.blockSize == DataBlock.MiniSize)
						e.SetKind(BlockKind.Mini);
				}
				else
					e = b.Dequeue();

				if(this.prepareBlocks)
					e.Prepare();

				this.blocks.Add(e);
			}
		}
	}

	public override void SetLength(Int64 a)
	{
		this.SetLengthCore(a);
	}

	/// <summary>
	/// Low byte first, matching ReadInt32.
	/// </summary>
	public void WriteInt32(Int32 a)
	{
		Byte[] b = new Byte[4];

		b[0] = (Byte)a;
		b[1] = (Byte)(a >> 8);
		b[2] = (Byte)(a >> 16);
		b[3] = (Byte)(a >> 24);

		this.Write(b, 0, 4);
	}

	/// <summary>
	/// Length is extended before copying so every target block exists. The three-phase copy mirrors
	/// Read, marks each touched block modified, and then advances the position by c.
	/// </summary>
	public override void Write(Byte[] a, Int32 b, Int32 c)
	{
		Int32 d = 0;
		Int32 e = 0;

		if(this.position + c > this.length)
			this.SetLengthCore(this.position + c);

		if(this.blocks != null)
		{
			Int32 f = (Int32)(this.position / this.blockSize);
			Int32 g = (Int32)(this.position % this.blockSize);

			e = Math.Min(this.blockSize - (Int32)(this.position % this.blockSize), c);

			if(f < this.blocks.Count)
			{
				Buffer.BlockCopy(a, b, this.blocks[f].GetData(), g, e);
				this.blocks[f].SetModified(true);
			}

			d += e;
			b += e;
			f++;

			while(d < c - this.blockSize)
			{
				e = this.blockSize;

				Buffer.BlockCopy(a, b, this.blocks[f].GetData(), 0, e);
				this.blocks[f].SetModified(true);

				d += e;
				b += e;
				f++;
			}

			e = c - d;

			if(e != 0)
			{
				Buffer.BlockCopy(a, b, this.blocks[f].GetData(), 0, e);
				this.blocks[f].SetModified(true);

				b += e;
				d += e;
			}

			this.position += c;
		}
	}
}

internal sealed class RecordTable3
{
	private readonly RecordEntry[] records;

	/// <summary>
	/// Unlike EntryTable2, the offset comes second and the extra value third, and both are passed
	/// to each RecordEntry in swapped order.
	/// </summary>
	public RecordTable3(BigEndianReader a, Int64 b, ushort c)
	{
		a.SeekTo(b, SeekOrigin.Begin);

		ushort d = a.ReadEnumUInt16();
		this.records = new RecordEntry[d];

		for(ushort e = 0; e < d; e++)
			this.GetRecords()[e] = new RecordEntry(a, c, b);
	}

	public RecordEntry[] GetRecords()
	{
		return this.records;
	}
}
