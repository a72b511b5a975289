/*
 * Climbs from a document element toward the root, one ancestor at a time, while a type-specific
 * ShouldDetach predicate keeps answering true. Each Process overload asks ShouldDetach about its
 * own element type and passes the answer to ProcessParent. ProcessParent hands this visitor to the
 * parent's Accept, so the overload for the parent's type runs next. Subclasses supply the
 * predicates, and the climb stops at the first element that answers false or has no parent.
 */
using GemBox.Document;
using GemBox.Document.CustomMarkups;
using GemBox.Document.Drawing;
using GemBox.Document.Tables;
using GemBox.Document.Tracking;

internal abstract partial class ElementDetacher : ElementVisitor {
  /// <summary>
  /// Per-type predicates a subclass must implement; answering true for an element lets the climb go
  /// on to that element's parent.
  /// </summary>
  protected abstract bool ShouldDetach(Section element);
  protected abstract bool ShouldDetach(HeaderFooter element);
  protected abstract bool ShouldDetach(OleObject element);
  protected abstract bool ShouldDetach(TableOfEntries element);
  protected abstract bool ShouldDetach(Comment element);
  protected abstract bool ShouldDetach(MoveRangeSeparator element);
  
  protected ElementDetacher()
      : base() {}

  /// <summary>
  /// Shared step for every Process overload: when detach is false nothing happens, and a null
  /// parent ends the climb at the top. For example, take a Run inside a Paragraph inside a Section.
  /// If ShouldDetach(Run) is true, the Paragraph is visited next; if ShouldDetach(Paragraph) is
  /// then false, the walk stops there and never reaches the Section.
  /// </summary>
  private void ProcessParent(Element element, bool detach) {
    if (detach) {
      Element parent = element.Parent;
      if (parent != null) {
        parent.Accept(this);
      }
    }
  }
  
  /// <summary>
  /// Every overload below has this same body; only the static type picked for the ShouldDetach call
  /// differs. A new element type therefore needs both an overload here and a matching predicate.
  /// </summary>
  public void Process(DocumentModel element) {
    this.ProcessParent(element, this.ShouldDetach(element));
  }
  
  public void Process(Section element) {
    this.ProcessParent(element, this.ShouldDetach(element));
  }
  
  public void Process(HeaderFooter element) {
    this.ProcessParent(element, this.ShouldDetach(element));
  }
  
  public void Process(Paragraph element) {
    this.ProcessParent(element, this.ShouldDetach(element));
  }
  
  public void Process(Table element) {
    this.ProcessParent(element, this.ShouldDetach(element));
  }
  
  public void Process(TableRow element) {
    this.ProcessParent(element, this.ShouldDetach(element));
  }
  
  public void Process(TableCell element) {
    this.ProcessParent(element, this.ShouldDetach(element));
  }
  
  public void Process(Field element) {
    this.ProcessParent(element, this.ShouldDetach(element));
  }
  
  public void Process(Hyperlink element) {
    this.ProcessParent(element, this.ShouldDetach(element));
  }
  
  public void Process(PreservedDrawingElement element) {
    this.ProcessParent(element, this.ShouldDetach(element));
  }
  
  public void Process(Group element) {
    this.ProcessParent(element, this.ShouldDetach(element));
  }
  
  public void Process(Shape element) {
    this.ProcessParent(element, this.ShouldDetach(element));
  }
  
  public void Process(OleObject element) {
    this.ProcessParent(element, this.ShouldDetach(element));
  }
  
  public void Process(TextBox element) {
    this.ProcessParent(element, this.ShouldDetach(element));
  }
  
  public void Process(Picture element) {
    this.ProcessParent(element, this.ShouldDetach(element));
  }
  
  public void Process(Run element) {
    this.ProcessParent(element, this.ShouldDetach(element));
  }
  
  public void Process(BookmarkStart element) {
    this.ProcessParent(element, this.ShouldDetach(element));
  }
  
  public void Process(BookmarkEnd element) {
    this.ProcessParent(element, this.ShouldDetach(element));
  }
  
  public void Process(SpecialCharacter element) {
    this.ProcessParent(element, this.ShouldDetach(element));
  }
  
  public void Process(PreservedInline element) {
    this.ProcessParent(element, this.ShouldDetach(element));
  }
  
  public void Process(TableOfEntries element) {
    this.ProcessParent(element, this.ShouldDetach(element));
  }
  
  public void Process(Note element) {
    this.ProcessParent(element, this.ShouldDetach(element));
  }
  
  public void Process(BlockContentControl element) {
    this.ProcessParent(element, this.ShouldDetach(element));
  }
  
  public void Process(InlineContentControl element) {
    this.ProcessParent(element, this.ShouldDetach(element));
  }
  
  public void Process(Chart element) {
    this.ProcessParent(element, this.ShouldDetach(element));
  }
  
  public void Process(CommentStart element) {
    this.ProcessParent(element, this.ShouldDetach(element));
  }
  
  public void Process(CommentEnd element) {
    this.ProcessParent(element, this.ShouldDetach(element));
  }
  
  /// <summary>
  /// Comment and MoveRangeSeparator, like Section, HeaderFooter, OleObject and TableOfEntries,
  /// resolve to the abstract predicates declared above, so whether the climb continues is wholly
  /// the subclass's choice.
  /// </summary>
  public void Process(Comment element) {
    this.ProcessParent(element, this.ShouldDetach(element));
  }
  
  public void Process(MoveRangeSeparator element) {
    this.ProcessParent(element, this.ShouldDetach(element));
  }
  
  public void Process(AlignmentTab element) {
    this.ProcessParent(element, this.ShouldDetach(element));
  }
  
  /// <summary>
  /// Editable range markers are handled like any other element; the next step of the climb is the
  /// marker's parent, not its paired end marker.
  /// </summary>
  public void Process(EditableRangeStart element) {
    this.ProcessParent(element, this.ShouldDetach(element));
  }
  
  public void Process(EditableRangeEnd element) {
    this.ProcessParent(element, this.ShouldDetach(element));
  }
}
