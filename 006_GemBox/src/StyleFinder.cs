internal abstract partial class StyleFinder<TSelf, TValue> : SelfReference<TSelf> where TSelf : StyleFinder<TSelf, TValue>
{
    /// <summary>
    /// rje is the selector handed to every lookup on a format or style; InitSelector can replace it
    /// later.
    /// </summary>
    protected StyleFinder(System.Func<jan, TValue> selector) => this.rje = selector;

    protected TValue GetValue() => this.rjh;

    protected void SetValue(TValue value) => this.rjh = value;

    protected bool HasValue() => this.rji;

    protected void SetHasValue(bool value) => this.rji = value;

    protected System.Func<jan, TValue> GetSelector() => this.rje;

    /// <summary>
    /// Document defaults are the last stop: the value is stored and HasValue is set even when the
    /// lookup fails, using default(TValue), and false is returned.
    /// </summary>
    protected override bool VisitDocumentModel(GemBox.Document.DocumentModel document)
    {
      jan format = StyleFinder<TSelf, TValue>.AsDocumentPart<GemBox.Document.DocumentModel>(document).__n29a22a76bd96ef50f618c39a();
      TValue value;
      if (!format.__n43c0f72cd9b3c58c20343b92<TValue>(this.rje, out value))
      {
        TValue fallback;
        fallback = default (TValue);
        value = fallback;
      }
      this.SetValue(value);
      this.SetHasValue(true);
      return false;
    }

    protected override bool VisitSection(GemBox.Document.Section section) => true;

    protected override bool VisitHeaderFooter(GemBox.Document.HeaderFooter headerFooter) => true;

    protected override bool VisitParagraph(GemBox.Document.Paragraph paragraph)
    {
      // When rjf is set and its cmky check on the paragraph's inlines fails, the paragraph's own
      // format is first tried as a character format; a hit stores the value and returns false.
      if (this.rjf != null && !this.rjf.cmky(paragraph.Inlines) && !this.TryResolveCharacter(StyleFinder<TSelf, TValue>.AsDocumentPart<GemBox.Document.Paragraph>(paragraph).__n29a22a76bd96ef50f618c39a()))
        return false;
      // Next comes the paragraph style from the format's ccai(); a null style or a failed lookup
      // returns true with nothing stored.
      GemBox.Document.ParagraphStyle paragraphStyle = ((fjx<iyj>) paragraph).__n29a22a76bd96ef50f618c39a().ccai();
      TValue value;
      if (paragraphStyle != null && ((inc<jan>) StyleFinder<TSelf, TValue>.AsDocumentPart<GemBox.Document.ParagraphStyle>(paragraphStyle)).__n43c0f72cd9b3c58c20343b92<TValue>(this.GetSelector(), out value))
      {
        this.SetValue(value);
        this.SetHasValue(true);
        return false;
      }
      return true;
    }

    protected override bool VisitTable(GemBox.Document.Tables.Table table)
    {
      cva format = ((fjx<cva>) table).__n29a22a76bd96ef50f618c39a();
      TValue value;
      // The table style lookup receives the format's alys(), the cell held in rjg and the
      // selector; false is returned whether or not it finds a value.
      if (format.alyq() != null && StyleFinder<TSelf, TValue>.AsStyleResolver<GemBox.Document.Tables.TableStyle>(format.alyq()).TryResolve<TValue>(format.alys(), this.rjg, this.rje, out value))
      {
        this.SetValue(value);
        this.SetHasValue(true);
        return false;
      }
      return false;
    }

    protected override bool VisitTableRow(GemBox.Document.Tables.TableRow row) => true;

    protected override bool VisitTableCell(GemBox.Document.Tables.TableCell cell)
    {
      // Remembers the most recently visited cell for VisitTable's style lookup; ResetState clears
      // it.
      this.rjg = cell;
      return true;
    }

    protected override bool VisitField(GemBox.Document.Field field) => true;

    protected override bool VisitHyperlink(GemBox.Document.Hyperlink hyperlink) => true;

    protected override bool VisitPreservedDrawingElement(GemBox.Document.Drawing.PreservedDrawingElement element) => true;

    protected override bool VisitShape(GemBox.Document.Drawing.Shape shape) => true;

    protected override bool VisitOleObject(GemBox.Document.OleObject oleObject) => true;

    protected override bool VisitGroup(GemBox.Document.Drawing.Group group) => true;

    /// <summary>
    /// Unlike the other element visits here, a text box returns false.
    /// </summary>
    protected override bool VisitTextBox(GemBox.Document.TextBox textBox) => false;

    protected override bool VisitPicture(GemBox.Document.Picture picture) => true;

    protected override bool VisitRun(GemBox.Document.Run run) => true;

    protected override bool VisitBookmarkStart(GemBox.Document.BookmarkStart bookmarkStart) => true;

    protected override bool VisitBookmarkEnd(GemBox.Document.BookmarkEnd bookmarkEnd) => true;

    protected override bool VisitSpecialCharacter(GemBox.Document.SpecialCharacter specialCharacter) => true;

    protected override bool VisitPreservedInline(GemBox.Document.PreservedInline preservedInline) => true;

    protected override bool VisitTableOfEntries(GemBox.Document.TableOfEntries tableOfEntries) => true;

    protected override bool VisitNote(GemBox.Document.Note note) => true;

    protected override bool VisitBlockContentControl(GemBox.Document.CustomMarkups.BlockContentControl contentControl) => true;

    protected override bool VisitInlineContentControl(GemBox.Document.CustomMarkups.InlineContentControl contentControl) => true;

    protected override bool VisitChart(GemBox.Document.Chart chart) => true;

    protected override bool VisitCommentStart(GemBox.Document.CommentStart commentStart) => true;

    protected override bool VisitCommentEnd(GemBox.Document.CommentEnd commentEnd) => true;

    protected override bool VisitComment(GemBox.Document.Comment comment) => true;

    protected override bool VisitMoveRangeSeparator(GemBox.Document.Tracking.MoveRangeSeparator separator) => true;

    protected override bool VisitAlignmentTab(GemBox.Document.AlignmentTab alignmentTab) => true;

    /// <summary>
    /// Returns false after storing a value, and true when neither the format itself nor its ccys()
    /// character style yields one. For example, a format with no own value but a style that has one
    /// stores the style's value and returns false.
    /// </summary>
    protected bool TryResolveCharacter(jan format)
    {
      TValue value;
      if (!format.__n43c0f72cd9b3c58c20343b92<TValue>(this.rje, out value) && (format.ccys() == null || !((inc<jan>) StyleFinder<TSelf, TValue>.AsDocumentPart<GemBox.Document.CharacterStyle>(format.ccys())).__n43c0f72cd9b3c58c20343b92<TValue>(this.rje, out value)))
        return true;
      this.SetValue(value);
      this.SetHasValue(true);
      return false;
    }

    /// <summary>
    /// Upcasts to dvf&lt;jan&gt; and iyo&lt;jan&gt; so the generic lookup methods can be called on
    /// these document types.
    /// </summary>
    protected static dvf<jan> AsDocumentPart<U>(U part) where U : dvf<jan> => (dvf<jan>) part;

    private static iyo<jan> AsStyleResolver<U>(U style) where U : iyo<jan> => (iyo<jan>) style;

    private protected void InitSelector(System.Func<jan, TValue> selector) => this.rje = selector;

    /// <summary>
    /// Clears the selector, rjf, the remembered cell, the value and the flag. A reused instance
    /// needs InitSelector before visiting again, or lookups receive a null selector.
    /// </summary>
    private protected override void ResetState()
    {
      this.rje = null;
      this.rjf = null;
      this.rjg = null;
      this.SetValue(default (TValue));
      this.SetHasValue(false);
    }
}
