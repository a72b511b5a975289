/*
 * Wraps a cross-reference stream node around a RecordView. In writing mode the view exists from
 * construction; in reading mode ReadFields builds it from the parser. ComputeStart finalizes the
 * view and writes it as an indirect object, while AddPart and GetEntryAt add and look up entries
 * through that same view.
 */
using System.Collections.Generic;

internal sealed partial class StreamPart : DataNode
{
  internal StreamPart(ResourceWrapper story, AccessMode _in)
    : base(story, _in)
  {
    // Only writers get a view here. A reading part leaves writer null until ReadFields runs, so
    // Header returns null before then.
    if (_in != AccessMode.Writing)
      return;
    this.writer = new RecordView((DataNode) this);
  }

  public override CrossRefKind CreateTypeDefinition()
  {
    return CrossRefKind.Stream;
  }

  public override XrefTable Header
  {
    get
    {
      return this.writer?.vrs();
    }
  }

  protected override NodeDescriptor Descriptor
  {
    get
    {
      return (NodeDescriptor) this.Writer;
    }
  }

  public RecordView Writer
  {
    get
    {
      return this.writer;
    }
  }

  internal override ICollection<BinarySequence> GetChildren()
  {
    return (ICollection<BinarySequence>) RecordView.vrk;
  }

  protected override DataNode Clone()
  {
    return (DataNode) new StreamPart(this.Context(), AccessMode.Reading);
  }

  protected override void ReadFields()
  {
    Document4 diagnostics = new Document4((DataNode) this);
    // The view is built inside both the object-read span and raw mode; the two scopes close in
    // reverse order once it exists.
    using (RegionMapper.ReadSpan span = this.Context().GetXref().BeginObjectRead(diagnostics))
    {
      using (CrossReferenceParser.RawModeScope scope = this.Context().GetXref().EnterRawMode())
        this.writer = this.CreateView(this.Context().GetXref().bfar(), diagnostics, true);
    }
  }

  protected override long ComputeStart(PdfDocumentWriter documentWriter)
  {
    // When a part follows, the view receives that part's start minus the dictionary's bamp()
    // value; the last part skips this.
    if (this.Next != null)
      this.writer.vrw(new long?(this.Next.Start() - this.Context().GetDictionary().bamp()));
    this.writer.vse();
    using (CrossReferenceParser.RawModeScope scope = this.Context().GetXref().EnterRawMode())
      this.writer.__n4e8699a0dfbe73540fa270f3();
    using (PdfDocumentWriter.FilterScope filterScope = documentWriter.BeginFilterScope(true))
      return documentWriter.WriteIndirectObject(this.writer.__n134d211ec1f5141df25a11ca().cfsb.cfto);
  }

  internal void AddPart(XrefTable cursor, int cursorIndex)
  {
    // A negative index means cursor.aeaq() is used instead, and whichever index is chosen also
    // raises the part's maximum through SetMaxIndex.
    if (cursorIndex < 0)
      cursorIndex = cursor.aeaq();
    this.writer.vsf(cursor, cursorIndex);
    this.SetMaxIndex(cursorIndex);
  }

  protected override IndexEntry GetEntryAt(int startCharacterIndex)
  {
    XrefEntry contentType;
    if (!this.writer.vsg(startCharacterIndex, out contentType))
      return (IndexEntry) null;
    return new IndexEntry((DataNode) this, startCharacterIndex, contentType);
  }

  internal override ParseResult Parse(PdfDocument storyChain, ResourceWrapper story)
  {
    return (ParseResult) new jit(storyChain, story);
  }
}
