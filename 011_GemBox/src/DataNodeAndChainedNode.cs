/*
 * Models a chain of cross-reference sections, each linked to an older one through `Next`, plus a
 * small base class for nodes that find ancestors through their parent collections. `Open` picks a
 * table or stream section by the first byte at an offset, and `Measure` records where that section
 * starts, how long it is and how many indices it covers. Following sections load lazily the first
 * time `Next` is read, and any that are still in the `Reading` state are then initialized, oldest
 * first. Lookups walk from this section to older ones, so a newer section's entry shadows an older
 * one's for the same index, and `Compact` and `GetBoundaries` use the chain's combined end offset.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
internal abstract class DataNode
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private NodeCursor cursor;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PdfObjectCache cache;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private DataNode next;
    private readonly ResourceWrapper resource;

    /// <summary>
    /// Starts as the mode given to the constructor and becomes `Initialized` after `Initialize` or
    /// `Read`; `Next` and `FinishPending` use it to decide which sections still need loading.
    /// </summary>
    private AccessMode state;
    private long offset;
    private int depth;
    /// <summary>
    /// Set once `next` has been resolved or attached, so `LoadNext` runs at most once per section
    /// and an attached successor is not overwritten.
    /// </summary>
    private bool expanding;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private long start = -1L;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private long size = -1L;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int maxIndex = -1;

    public abstract CrossRefKind CreateTypeDefinition();

    internal abstract ParseResult Parse(PdfDocument document, ResourceWrapper wrapper);

    public abstract XrefTable Header { get; }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    protected abstract NodeDescriptor Descriptor { get; }

    internal abstract ICollection<BinarySequence> GetChildren();

    protected abstract DataNode CreateChild();

    protected abstract void ReadFields();

    protected abstract long ComputeStart(PdfDocumentWriter writer);

    protected abstract IndexEntry GetEntryAt(int index);

    internal DataNode(ResourceWrapper a, AccessMode b)
    {
        resource = a;
        SetState(b);
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly Predicate<PdfValue> detachedFilter = a => a.IsIndirect() && ((IndirectObject)a).IsDetached();

    /// <summary>
    /// When recovery mode is on, whitespace before the section is skipped first. A digit means an
    /// object header, so the section is a stream; an 'x' means a table. Any other byte is reported
    /// and then peeked again.
    /// </summary>
    internal static DataNode Open(long a, ResourceWrapper b)
    {
        var c = b.GetXref();
        c.Seek(a);
        if (c.GetOptions().RecoveryMode)
            c.SkipWhitespace();
        while (true)
        {
            switch (c.PeekByte())
            {
                case '0' or '1' or '2' or '3' or '4' or '5' or '6' or '7' or '8' or '9':
                    return new StreamPart(b, AccessMode.Reading);
                case 'x':
                    return new HexNode(b, AccessMode.Reading, CrossRefKind.Table);
                default:
                    c.ReportUnexpected(StringTable.GetString(-1061118713), c.PeekByte(), StringTable.GetString(-1061118328), '0');
                    continue;
            }
        }
    }

    public NodeCursor GetCursor()
    {
        return cursor ??= new NodeCursor(this);
    }

    public PdfObjectCache GetStreamCursor()
    {
        return cache ??= new PdfObjectCache(this);
    }

    /// <summary>
    /// Returns the first following section whose start is at or before this one's, searching
    /// recursively along `Next`.
    /// </summary>
    internal virtual DataNode FindPlacement()
    {
        if (Next.Start() <= Start())
            return Next;
        return Next.FindPlacement();
    }

    /// <summary>
    /// Reads the object number at absolute offset `a`, opens its entry in `b` at the offset
    /// relative to the base, and builds a view over that stream's dictionary. The document is
    /// handed to the view only when `c` is true.
    /// </summary>
    protected RecordView CreateView(long a, Document4 b, bool c)
    {
        var d = Context().GetXref().ReadObjectIdAt(a);
        var e = b[d];
        using (b.OpenView(e, a - Context().GetDictionary().GetBaseOffset()))
        {
            Context().GetXref().WriteObjectAtConditional(a, e, c);
            var h = new RecordView(((PdfStream)e.GetValue()).GetDictionary(), c ? b : null);
            h.SetRecoveryMode(Context().GetXref().GetOptions().RecoveryMode);
            return h;
        }
    }

    /// <summary>
    /// Table entries are written at base offset plus the entry's stored offset. Stream entries go
    /// into the owning object stream, whose table is loaded first if it has one. If that stream is
    /// missing, a null object is written in its place.
    /// </summary>
    internal void WriteItem(IndirectObject a)
    {
        var b = a.Container;
        if (b == null)
            throw new InvalidOperationException(MessageFormatter2.Format(StringTable.GetString(-1061097374), StringTable.GetString(-1061118310)));
        switch (b.GetKind())
        {
            case EntryKind.Table:
                Context().GetXref().WriteObjectAt(Context().GetDictionary().GetBaseOffset() + b.GetOffset(), a);
                break;
            case EntryKind.Stream:
                var c = GetStreamCursor()[b.GetStreamIndex()];
                if (c != null)
                {
                    if (c.HasXrefTable())
                        c.LoadXrefTable(Context().GetXref().GetOptions());
                    c.AddEntry(a);
                }
                else
                    Context().GetXref().WriteObject(a, PdfValue.GetNull());
                break;
            default:
                throw new InvalidOperationException();
        }
    }

    /// <summary>
    /// Sections starting at or past the chain's end are reset and marked with depth -1. This
    /// section becomes the head at depth 0, the depths after it are renumbered, and the base stream
    /// is cut at that end.
    /// </summary>
    internal DataNode Compact()
    {
        var a = GetEnd();
        for (var b = Context().GetReadStream(); b != null; b = b.Next)
        {
            if (b.Start() >= a)
            {
                b.GetCursor().Reset();
                b.SetDepth(-1);
            }
        }
        SetDepth(0);
        UpdateDepths();
        Context().GetBaseStream().SetLength(a);
        return this;
    }

    public ResourceWrapper Context()
    {
        return resource;
    }

    public AccessMode State()
    {
        return state;
    }

    private void SetState(AccessMode a)
    {
        state = a;
    }

    public NodeDescriptor DescriptorView => Descriptor;

    public long Offset()
    {
        return offset;
    }

    protected void SetOffset(long a)
    {
        offset = a;
    }

    internal int Depth()
    {
        return depth;
    }

    private void SetDepth(int a)
    {
        depth = a;
    }

    public bool HasMaxIndex()
    {
        return maxIndex >= 0;
    }

    public int MaxIndex()
    {
        return maxIndex;
    }

    public bool IsExpanding()
    {
        return expanding;
    }

    private void SetExpanding(bool a)
    {
        expanding = a;
    }

    /// <summary>
    /// Resolves the successor at most once and, unlike `Next`, does not initialize it, so
    /// `FindEntry` can walk the chain without loading descriptors.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private DataNode RawNext
    {
        get
        {
            if (DescriptorView != null && !IsExpanding())
            {
                SetExpanding(true);
                next = LoadNext();
            }
            return next;
        }
    }

    public DataNode Next
    {
        get
        {
            var a = RawNext;
            if (a?.State() == AccessMode.Reading)
                a.FinishPending();
            return a;
        }
    }

    public long Start()
    {
        return start;
    }

    protected void SetStart(long a)
    {
        start = a;
    }

    public long Size()
    {
        return size;
    }

    protected void SetSize(long a)
    {
        size = a;
    }

    /// <summary>
    /// The furthest `Start() + Size()` over this section and all later ones. Reading `Next` here
    /// loads each of them.
    /// </summary>
    internal long GetEnd()
    {
        long a = 0;
        for (var b = this; b != null; b = b.Next)
            a = Math.Max(a, b.Start() + b.Size());
        return a;
    }

    /// <summary>
    /// Counts whitespace on both sides of the chain end. `ReadByte` moves one byte forward, so the
    /// backward scan steps back two. For example, with end 100, whitespace at 99 and 98 and not at
    /// 97, `a` becomes 98, and whitespace at 100 only makes `b` 101.
    /// </summary>
    internal void GetBoundaries(out long a, out long b)
    {
        var c = GetEnd();
        var d = Context().GetBaseStream();
        var e = d.Position;
        try
        {
            var f = 0;
            d.Position = c - 1L;
            while (ByteClassifier.IsWhitespace(d.ReadByte()))
            {
                f++;
                d.Position -= 2L;
            }
            a = c - f;
            f = 0;
            d.Position = c;
            while (ByteClassifier.IsWhitespace(d.ReadByte()))
                f++;
            b = c + f;
        }
        finally
        {
            d.Position = e;
        }
    }

    protected virtual PdfDictionary Extension => null;

    /// <summary>
    /// Must be called with the reader at the section's first byte. Size covers the fields and the
    /// optional trailing offset, which is read with a flag that is true only for sections at depth
    /// above 0.
    /// </summary>
    public void Measure()
    {
        var a = Context().GetXref();
        SetStart(a.GetPosition());
        ReadFields();
        SetOffset(a.ReadOptionalOffset(Depth() > 0).GetValueOrDefault());
        SetSize(a.GetPosition() - Start());
        // The index bound is the larger of the header's entry count and the descriptor's declared
        // size.
        SetMaxIndex(Math.Max(Header.GetCount(), DescriptorView.GetSize()));
    }

    private void Initialize()
    {
        PurgeDetached();
        using (Context().GetXref().EnterRawMode())
        {
            using (Context().GetXref().EnterTokenMode())
            {
                DescriptorView.Load();
            }
        }
        SetState(AccessMode.Initialized);
    }

    /// <summary>
    /// Walks the raw `next` links without loading anything new and pushes each section still in
    /// `Reading`. Popping initializes the deepest section first and this one last.
    /// </summary>
    internal void FinishPending()
    {
        var a = new Stack<DataNode>();
        var b = this;
        do
        {
            if (b.State() == AccessMode.Reading)
                a.Push(b);
            b = b.next;
        }
        while (b != null);
        while (a.Count > 0) a.Pop().Initialize();
    }

    /// <summary>
    /// Places the section for writing and emits its startxref value relative to the base offset;
    /// size is whatever the writer advanced past the start.
    /// </summary>
    public void Read(PdfDocumentWriter a)
    {
        SetStart(ComputeStart(a));
        var c = a;
        var b = Start() - Context().GetDictionary().GetBaseOffset();
        SetOffset(b);
        c.WriteStartXref(b);
        SetSize(a.GetPosition() - Start());
        SetState(AccessMode.Initialized);
    }

    /// <summary>
    /// Checks sections from newest to oldest, skipping any whose index bound is not above `a`, and
    /// returns the first non-null entry.
    /// </summary>
    internal IndexEntry FindEntry(int a)
    {
        for (var b = this; b != null; b = b.RawNext)
        {
            if (a < b.maxIndex)
            {
                var c = b.GetEntryAt(a);
                if (c != null)
                    return c;
            }
        }
        return null;
    }

    /// <summary>
    /// Follows the free list that begins at entry 0. It stops at a next-free value of 0 or less, or
    /// at an index with no entry, and leaves out entries whose generation is 65535.
    /// </summary>
    internal IEnumerable<IndexEntry> EnumerateEntries()
    {
        var a = FindEntry(0);
        if (a == null)
            yield break;
        var b = a.GetNextFree();
        while (b > 0)
        {
            var c = FindEntry(b);
            if (c != null)
            {
                b = c.GetNextFree();
                if (c.GetGeneration() < 65535)
                    yield return c;
            }
            else
                b = -1;
        }
    }

    /// <summary>
    /// Yields each index from 1 up to this section's bound that no section in the chain has an
    /// entry for.
    /// </summary>
    internal IEnumerable<int> EnumerateIndices()
    {
        for (var a = 1; a < maxIndex; a++)
        {
            if (FindEntry(a) == null)
                yield return a;
        }
    }

    /// <summary>
    /// Marking the section as expanding first keeps `RawNext` from replacing the attached successor
    /// with one loaded from the descriptor.
    /// </summary>
    internal void Attach(DataNode a)
    {
        SetExpanding(true);
        next = a;
        UpdateDepths();
    }

    /// <summary>
    /// Numbers each successor one deeper than its predecessor; after the first step it reads
    /// `Next`, which may load further sections.
    /// </summary>
    private void UpdateDepths()
    {
        var a = this;
        var b = a.next;
        while (b != null)
        {
            b.SetDepth(a.Depth() + 1);
            a = b;
            b = a.Next;
        }
    }

    /// <summary>
    /// The previous-section offset is relative to the base offset. In recovery mode the byte there
    /// decides the section type; otherwise the subclass's own child type is used.
    /// </summary>
    private DataNode LoadNext()
    {
        var a = DescriptorView.GetPrevious();
        if (!a.HasValue)
            return null;
        using (Context().GetXref().Seek(Context().GetDictionary().GetBaseOffset() + a.Value))
        {
            var c = Context().GetXref().GetOptions().RecoveryMode ? Open(Context().GetXref().GetPosition(), Context()) : CreateChild();
            c.SetDepth(Depth() + 1);
            c.Measure();
            return c;
        }
    }

    protected void SetMaxIndex(int a)
    {
        maxIndex = a;
    }

    /// <summary>
    /// Only runs when the descriptor lists objects; indirect values that are detached are removed
    /// from both the descriptor dictionary and the optional extension dictionary.
    /// </summary>
    private void PurgeDetached()
    {
        if (DescriptorView.GetObjects().GetCount() > 0)
        {
            DescriptorView.GetDictionary().RemoveWhere(detachedFilter);
            Extension?.RemoveWhere(detachedFilter);
        }
    }
}
internal abstract class ChainedNode
{
    private Border2 owner;
    private protected abstract CollectionRoot GetParentCore();

    protected ChainedNode()
    {
    }

    public CollectionRoot Parent()
    {
        return GetParentCore();
    }

    public Border2 Owner()
    {
        return owner;
    }

    public void SetOwner(Border2 a)
    {
        owner = a;
    }

    /// <summary>
    /// Starts at the parent, so this node itself is never returned, and climbs through each
    /// collection's node until one is a `T`; otherwise it returns null.
    /// </summary>
    public T? FindAncestor<T>()
        where T : ChainedNode
    {
        for (var a = Parent(); a != null; a = a.GetNode().Parent())
        {
            var b = a.GetNode() as T;
            if (b is not null)
                return b;
        }
        return null;
    }
}
