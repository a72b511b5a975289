/*
 * Holds the text glyphs of one content stream as a circular doubly linked list, where each glyph's
 * abox links to the next and abow to the previous, so the head's abow is the last glyph. Glyphs
 * are loaded from the stream's current value and graphics state. Each change bumps a version
 * counter and notifies the stream through cydd(). CommitStorage turns pending edits back into an
 * encoded text value written to the stream, while Refresh and SyncState compare the stored source
 * and graphics state with the stream's to choose between reloading and clearing cached glyph
 * bounds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;

[DebuggerTypeProxy(typeof (GemBox.Pdf.Content.PdfTextGlyphCollectionDebugView))]
internal sealed class GlyphCollection2 : ICollection<TextGlyph>, IEnumerable<TextGlyph>, IEnumerable, ICollection
{
  /// <summary>
  /// The stream the glyphs come from. Commits write into it, and an emptied collection can remove
  /// it from its parent.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly ContentStream content;
  /// <summary>
  /// The stream value the list was built from. Refresh reloads when the stream's value differs, and
  /// CommitStorage updates it after writing.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private Value2 source;
  /// <summary>
  /// First glyph in the ring, or null when the list is empty.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal TextGlyph head;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private int count;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private object syncRoot;
  /// <summary>
  /// Counts changes since the last load or commit. OnChanged raises it, Load and CommitStorage
  /// reset it to 0, and a value above 0 means edits not yet written back.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private int version;
  /// <summary>
  /// Product of the stream's ddcx() and tml(), taken once per Load.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private AffineTransform textMatrix;
  /// <summary>
  /// Captured from the stream by Load and ResetBounds. Refresh and SyncState compare it with the
  /// stream's current state.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private GraphicsState graphicsState;

  internal GlyphCollection2(ContentStream content)
  {
    this.content = content;
    this.Load();
  }

  /// <summary>
  /// Gets the enumerator that can be used to enumerate items of this collection.
  /// </summary>
  public GlyphCollection2.GlyphEnumerator CreateCursor() => new GlyphCollection2.GlyphEnumerator(this);

  /// <summary>
  /// Gets the first item in the collection.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public TextGlyph First => this.head;

  /// <summary>
  /// Gets the last item in the collection.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public TextGlyph Last => this.head?.abow;

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  [IndexerName("deji")]
  internal TextGlyph this[int index]
  {
    get
    {
      if (index < 0 || index >= this.Count)
        throw new ArgumentOutOfRangeException(StringTable.GetLabel(-535442116));
      // Walks from the head counting glyphs, so cost grows with the index. Index 2 is returned on
      // the third glyph, after two increments.
      int num = 0;
      using (GlyphCollection2.GlyphEnumerator cursor = this.CreateCursor())
      {
        while (cursor.MoveNext())
        {
          TextGlyph current = cursor.Current;
          if (num == index)
            return current;
          ++num;
        }
      }
      return (TextGlyph) null;
    }
  }

  private void ResetVersion()
  {
    this.version = 0;
  }

  /// <summary>
  /// Glyphs only enter through Load, so adding through the interface is refused.
  /// </summary>
  void ICollection<TextGlyph>.Add(TextGlyph item) => throw new NotSupportedException();

  /// <inheritdoc />
  public bool Remove(TextGlyph item)
  {
    // abov is the owning collection, so a glyph from another collection returns false instead of
    // being unlinked from the wrong ring.
    if (item == null || item.abov != this)
      return false;
    this.RemoveNode(item);
    return true;
  }

  /// <summary>
  /// Removes the last item in the collection.
  /// </summary>
  /// <exception cref="T:System.InvalidOperationException"><para>The collection is empty.</para></exception>
  public void RemoveLast()
  {
    if (this.head == null)
      throw new InvalidOperationException(MessageFormatter.bmmj(StringTable.GetLabel(-535442121)));
    // In the ring, the head's abow is the last glyph.
    this.RemoveNode(this.head.abow);
  }

  /// <summary>
  /// Removes the first item in the collection.
  /// </summary>
  /// <exception cref="T:System.InvalidOperationException"><para>The collection is empty.</para></exception>
  public void RemoveFirst()
  {
    if (this.head == null)
      throw new InvalidOperationException(MessageFormatter.bmmj(StringTable.GetLabel(-535442121)));
    this.RemoveNode(this.head);
  }

  /// <inheritdoc />
  public void Clear()
  {
    // An empty list returns without calling OnChanged, so clearing it neither bumps the version
    // nor notifies the stream.
    if (this.count <= 0)
      return;
    TextGlyph glyph = this.head;
    // The walk follows abpm(), not the abox ring link, and ends when abpm() returns null. The
    // successor is read before abpn() is called on the glyph left behind.
    while (glyph != null)
    {
      TextGlyph removed = glyph;
      glyph = glyph.abpm();
      removed.abpn();
    }
    this.head = (TextGlyph) null;
    this.count = 0;
    this.OnChanged();
  }

  /// <exception cref="T:System.ArgumentNullException"><para><paramref name="match" /> is <see langword="null" />.</para></exception>
  public int RemoveWhere(Func<TextGlyph, bool> match, bool removeIfEmpty)
  {
    ArgumentGuard.ThrowIfNull(match, StringTable.GetLabel(-535446789));
    int num = 0;
    // Removing through the cursor's RemoveCurrent lets the cursor take the new version after each
    // removal. Calling Remove directly would make the next MoveNext throw.
    GlyphCollection2.GlyphEnumerator cursor = new GlyphCollection2.GlyphEnumerator(this);
    while (cursor.MoveNext())
    {
      if (match(cursor.Current))
      {
        cursor.RemoveCurrent();
        ++num;
      }
    }
    // The stream is detached from its cycw() parent only when nothing is left and the caller asked
    // for it. A null parent is skipped.
    if (this.count == 0 & removeIfEmpty)
      this.content.cycw()?.Remove(this.content);
    return num;
  }

  /// <exception cref="T:System.ArgumentNullException">
  /// <para><paramref name="startIndex" /> cannot be negative.</para>
  /// <para>-or-</para>
  /// <para><paramref name="startIndex" /> plus <paramref name="count" /> must not exceed the collection's length.</para>
  /// </exception>
  public void RemoveRange(int startIndex, int count, bool removeIfEmpty)
  {
    if (startIndex < 0)
      throw new ArgumentNullException(StringTable.GetLabel(-535442092));
    // With 5 glyphs, startIndex 3 and count 2 reach exactly 5 and pass, while count 3 throws.
    if (startIndex + count > this.Count)
      throw new ArgumentNullException(StringTable.GetLabel(-535442097));
    GlyphCollection2.GlyphEnumerator cursor = new GlyphCollection2.GlyphEnumerator(this);
    int index = 0;
    // First skips startIndex glyphs. For startIndex 1 and count 2, this advances once; the second
    // loop then removes the glyphs at positions 1 and 2 and stops when index reaches 3.
    while (index < startIndex && cursor.MoveNext())
      ++index;
    while (index++ < startIndex + count && cursor.MoveNext())
      cursor.RemoveCurrent();
    if (this.count == 0 & removeIfEmpty)
      this.content.cycw()?.Remove(this.content);
  }

  /// <inheritdoc />
  public bool Contains(TextGlyph item) => item?.abov == this;

  /// <exception cref="T:System.ArgumentNullException"><paramref name="array" /> is <see langword="null" />.</exception>
  /// <exception cref="T:System.ArgumentOutOfRangeException"><paramref name="arrayIndex" /> is less than <c>0</c>.</exception>
  /// <exception cref="T:System.ArgumentException"><paramref name="arrayIndex" /> plus the collection's length exceeds the size of <paramref name="array" />.</exception>
  public void CopyTo(TextGlyph[] array, int arrayIndex)
  {
    // Checks the array, the start index and room for Count items before anything is written.
    ArrayValidator.brsa(array, arrayIndex, this.Count);
    TextGlyph glyph = this.head;
    if (glyph == null)
      return;
    // Makes one pass around the ring from the head, stopping when the walk returns to it.
    do
    {
      array[arrayIndex++] = glyph;
      glyph = glyph.abox;
    }
    while (glyph != this.head);
  }

  /// <inheritdoc />
  IEnumerator<TextGlyph> IEnumerable<TextGlyph>.GetEnumerator() => (IEnumerator<TextGlyph>) this.CreateCursor();

  /// <inheritdoc />
  IEnumerator IEnumerable.GetEnumerator() => (IEnumerator) this.CreateCursor();

  /// <inheritdoc />
  public override string ToString()
  {
    StringBuilder sb = StringBuilderPool.clfk(16);
    using (GlyphCollection2.GlyphEnumerator cursor = this.CreateCursor())
    {
      while (cursor.MoveNext())
      {
        TextGlyph current = cursor.Current;
        sb.Append(current.ddtk);
      }
    }
    return StringBuilderPool.clfm(sb);
  }

  /// <summary>
  /// Inserts at the tail, between the current last glyph and the head, so the head is unchanged. A
  /// lone glyph links to itself both ways.
  /// </summary>
  private void Append(TextGlyph glyph)
  {
    if (this.head == null)
    {
      glyph.abox = glyph;
      glyph.abow = glyph;
      this.head = glyph;
    }
    else
    {
      glyph.abox = this.head;
      glyph.abow = this.head.abow;
      this.head.abow.abox = glyph;
      this.head.abow = glyph;
    }
    ++this.count;
    this.OnChanged();
  }

  private void RemoveNode(TextGlyph glyph)
  {
    // A glyph that links to itself is the only one left, so the list becomes empty.
    if (glyph.abox == glyph)
    {
      this.head = (TextGlyph) null;
    }
    else
    {
      // When abpm() is not null, the successor's abpg grows by the removed glyph's abpp().xiy()
      // plus its abpg. For example, a successor abpg of 1, a removed xiy of 4 and a removed abpg
      // of 2 give 7.
      if (glyph.abpm() != null)
      {
        TextGlyph next = glyph.abox;
        next.abph(next.abpg() + (glyph.abpp().xiy() + glyph.abpg()));
      }
      glyph.abox.abow = glyph.abow;
      glyph.abow.abox = glyph.abox;
      // Removing the head promotes its successor, so the ring keeps a valid entry point.
      if (this.head == glyph)
        this.head = glyph.abox;
    }
    glyph.abpn();
    --this.count;
    this.OnChanged();
  }

  private void OnChanged()
  {
    // Each change notifies the stream and bumps the version that enumerators and CommitStorage
    // check.
    this.content.cydd();
    ++this.version;
  }

  internal int GetVersion() => this.version;

  internal AffineTransform GetTextMatrix() => this.textMatrix;

  private void SetTextMatrix(AffineTransform matrix) => this.textMatrix = matrix;

  internal GraphicsState GetGraphicsState() => this.graphicsState;

  private void SetGraphicsState(GraphicsState state) => this.graphicsState = state;

  internal ContentStream GetContent() => this.content;

  private void Load()
  {
    // Remembers the parsed value so Refresh can later tell whether the stream's value was
    // replaced.
    this.source = this.content.ddcn.btrc();
    this.SetGraphicsState(EntryApplier.aafp(this.content));
    // The text matrix is the product ddcx() * tml(), kept in that order.
    this.SetTextMatrix(this.content.ddcx() * this.content.tml());
    // Glyphs are linked forward and back as they arrive, and the last is joined to the head
    // afterwards to close the ring. Building does not go through OnChanged.
    IEnumerator<TextGlyph> enumerator = GlyphSequenceBuilder.czoy(this, this.source).GetEnumerator();
    if (enumerator.MoveNext())
    {
      TextGlyph current = enumerator.Current;
      this.head = current;
      ++this.count;
      while (enumerator.MoveNext())
      {
        TextGlyph c = enumerator.Current;
        current.abox = c;
        c.abow = current;
        current = c;
        ++this.count;
      }
      current.abox = this.head;
      this.head.abow = current;
    }
    // During Rebuild, Clear bumps the version, so resetting here marks the freshly loaded list as
    // having nothing to commit.
    this.ResetVersion();
  }

  private void ResetBounds()
  {
    // Takes the stream's current graphics state and sets each glyph's cached aboy bounds to null.
    this.SetGraphicsState(EntryApplier.aafp(this.content));
    using (GlyphCollection2.GlyphEnumerator cursor = this.CreateCursor())
    {
      while (cursor.MoveNext())
        cursor.Current.aboy = new BoundingRect?();
    }
  }

  internal void Refresh()
  {
    // A different stream value means the list is stale. It is rebuilt from scratch, dropping any
    // uncommitted edits.
    if (this.source != this.content.ddcn.btrc())
    {
      this.Rebuild(true);
      return;
    }
    if (this.GetGraphicsState() == this.content.tmg.cmuo())
      return;
    // Pending edits are committed before any rebuild, because Rebuild clears and reloads the list.
    this.CommitStorage();
    // Only a change in wnx() forces a full rebuild; any other state change just clears cached
    // bounds.
    if (this.GetGraphicsState().wnx() != this.content.tmg.cmuo().wnx())
      this.Rebuild(true);
    else
      this.ResetBounds();
  }

  internal void SyncState()
  {
    // Works like Refresh but never rebuilds: when the graphics state differs, it commits pending
    // edits and clears cached bounds.
    if (this.GetGraphicsState() == this.content.tmg.cmuo())
      return;
    this.CommitStorage();
    this.ResetBounds();
  }

  internal void CommitStorage()
  {
    // Version 0 means no edits since the last load or commit.
    if (this.version <= 0)
      return;
    // Resetting first means a later call commits again only after new edits.
    this.ResetVersion();
    if (this.count == 0)
    {
      // An emptied list removes its stream from the cycw() parent, if there is one, instead of
      // writing a value.
      this.content.cycw()?.Remove(this.content);
    }
    else
    {
      ImageRef composed = this.ComposeTextObject();
      this.content.ddcw(composed);
      // Storing the written value as the source keeps the next Refresh from treating this write as
      // an outside change and rebuilding.
      this.source = composed.btrc();
    }
  }

  internal void Rebuild(bool force)
  {
    // Without force, a list with no pending edits is kept as it is.
    if (this.version <= 0 && !force)
      return;
    this.Clear();
    this.Load();
  }

  internal ImageRef ComposeTextObject()
  {
    if (this.Count == 0)
      return default (ImageRef);
    FontMetrics metrics = this.GetGraphicsState().wno((BoundingRect?) null);
    List<Value2> parts = new List<Value2>();
    bool hasAdjustments = false;
    MemoryStream buffer = new MemoryStream();
    try
    {
      // offset is the expected horizontal position of the current glyph: the previous glyph's
      // xiw() plus spacing. Any gap between it and the glyph's real xiu(), measured from its
      // metrics origin, becomes an adjustment.
      double offset = 0.0;
      BinaryEncoding encoding = this[0].abpe();
      double fontScale = this.GetGraphicsState().wnx().__nb51a89de516373217b50ef52();
      using (GlyphCollection2.GlyphEnumerator cursor = this.CreateCursor())
      {
        while (cursor.MoveNext())
        {
          TextGlyph current = cursor.Current;
          BoundingRect origin = metrics.byam(current.abpi(), null);
          BoundingRect position = current.abpp();
          // Character spacing follows each glyph, so none applies before the first one.
          if (current != this.head)
            offset += this.GetGraphicsState().wnp();
          if (current.abpl()?.abpi() == 32)
            offset += this.GetGraphicsState().wnr();
          // Each byte segment carries a single encoding, so a change of encoding flushes the bytes
          // gathered so far.
          if (current.abpe() != encoding && buffer.Length > 0L)
          {
            parts.Add((Value2) GlyphKey.Create(encoding, new ByteSegment(buffer.ToArray())));
            buffer.SetLength(0L);
            encoding = current.abpe();
          }
          // For example, xiu() 10.5, origin 0 and offset 10 leave 0.5. With a fontScale of 0.01
          // that becomes 50, and it is stored as -50.
          double adjustment = position.xiu() - origin.xiu() - offset;
          adjustment /= fontScale;
          if (adjustment != 0.0)
          {
            // Rounding to 9 decimals keeps floating-point noise such as 1e-12 from emitting an
            // adjustment.
            double rounded = System.Math.Round(adjustment, 9);
            if (rounded != 0.0)
            {
              // An adjustment sits between segments, so pending bytes are flushed before it is
              // added.
              if (buffer.Length > 0L)
              {
                parts.Add((Value2) GlyphKey.Create(encoding, new ByteSegment(buffer.ToArray())));
                buffer.SetLength(0L);
                encoding = current.abpe();
              }
              parts.Add((Value2) NumericLiteral.Create(-rounded));
              hasAdjustments = true;
            }
          }
          // This glyph's xiw() becomes the base for the next glyph's expected position.
          offset = position.xiw();
          buffer.Write(current.abpf().zpz, current.abpf().zpx, current.abpf().zqb());
        }
      }
      if (buffer.Length > 0L)
        parts.Add((Value2) GlyphKey.Create(encoding, new ByteSegment(buffer.ToArray())));
      // A single segment without adjustments is returned as a plain GlyphKey. Any adjustment or
      // several segments give an array, and no bytes at all give an empty ImageRef.
      return hasAdjustments || parts.Count > 1 ? new ImageRef(PdfArray2.bxjh<Value2>((IEnumerable<Value2>) parts)) : (parts.Count > 0 ? new ImageRef((GlyphKey) parts[0]) : new ImageRef());
    }
    finally
    {
      // The buffer is disposed on every path, including an exception while composing.
      buffer.Dispose();
    }
  }

  /// <inheritdoc />
  public int Count
  {
    get => this.count;
  }

  bool ICollection<TextGlyph>.IsReadOnly => false;

  bool ICollection.IsSynchronized => false;

  /// <inheritdoc />
  object ICollection.SyncRoot
  {
    get
    {
      // CompareExchange makes concurrent first callers agree on one lock object; only the first
      // new object is kept.
      if (this.syncRoot == null)
        Interlocked.CompareExchange<object>(ref this.syncRoot, new object(), (object) null);
      return this.syncRoot;
    }
  }

  /// <inheritdoc />
  void ICollection.CopyTo(Array array, int arrayIndex)
  {
    ArrayValidator.brsb(array, arrayIndex, this.Count);
    if (array is TextGlyph[] glyphArray)
    {
      this.CopyTo(glyphArray, arrayIndex);
    }
    else
    {
      if (!(array is object[] objArray))
        throw new ArgumentException(StringTable.GetLabel(-535446042), StringTable.GetLabel(-535442054));
      TextGlyph glyph = this.head;
      try
      {
        if (glyph == null)
          return;
        do
        {
          objArray[arrayIndex++] = (object) glyph;
          glyph = glyph.abox;
        }
        while (glyph != this.head);
      }
      catch (ArrayTypeMismatchException)
      {
        // A covariant array such as a string[] passed as object[] throws
        // ArrayTypeMismatchException on store, which is reported as an ArgumentException.
        throw new ArgumentException(StringTable.GetLabel(-535446042), StringTable.GetLabel(-535442059));
      }
    }
  }

  /// <summary>
  /// Enumerates the items of the collection.
  /// </summary>
  public struct GlyphEnumerator : IEnumerator<TextGlyph>, IEnumerator, IDisposable
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly GlyphCollection2 collection;
    /// <summary>
    /// Snapshot of the collection's version, resynced by RemoveCurrent.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int version;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private TextGlyph next;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private TextGlyph current;
    /// <summary>
    /// 0 before the first MoveNext and Count + 1 after the end. IEnumerator.Current throws in both
    /// states.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int index;

    internal GlyphEnumerator(GlyphCollection2 collection)
    {
      this.collection = collection;
      this.version = collection.version;
      this.next = collection.head;
      this.current = (TextGlyph) null;
      this.index = 0;
    }

    /// <inheritdoc />
    public TextGlyph Current => this.current;

    /// <inheritdoc />
    public bool MoveNext()
    {
      // A version change throws, except when the collection's version has gone back to 0 after a
      // load or commit; the enumerator then adopts 0 and continues.
      if (this.version != this.collection.version)
      {
        if (this.collection.version != 0)
          throw new InvalidOperationException(StringTable.GetLabel(-535458515));
        this.version = 0;
      }
      if (this.next == null)
      {
        this.index = this.collection.Count + 1;
        return false;
      }
      ++this.index;
      this.current = this.next;
      // next is taken before current is handed out, so RemoveCurrent can unlink current without
      // losing the walk's place.
      this.next = this.next.abox;
      // Reaching the head again ends the pass. The head is read fresh each time, so the check
      // still holds after the old head is removed.
      if (this.next == this.collection.head)
        this.next = (TextGlyph) null;
      return true;
    }

    /// <summary>
    /// Returns false when current is null or not owned. On success the enumerator adopts the new
    /// version so MoveNext does not throw, and it steps index back.
    /// </summary>
    internal bool RemoveCurrent()
    {
      if (!this.collection.Remove(this.current))
        return false;
      this.version = this.collection.version;
      --this.index;
      this.current = (TextGlyph) null;
      return true;
    }

    /// <inheritdoc />
    public void Dispose()
    {
    }

    /// <inheritdoc />
    object IEnumerator.Current
    {
      get
      {
        if (this.index == 0 || this.index == this.collection.Count + 1)
          throw new InvalidOperationException(StringTable.GetLabel(-535458463));
        return (object) this.current;
      }
    }

    /// <inheritdoc />
    void IEnumerator.Reset()
    {
      // Reset is refused after an unsynced change, but unlike MoveNext it makes no exception for
      // version 0.
      if (this.version != this.collection.version)
        throw new InvalidOperationException(StringTable.GetLabel(-535458515));
      this.current = (TextGlyph) null;
      this.next = this.collection.head;
      this.index = 0;
    }
  }
}
