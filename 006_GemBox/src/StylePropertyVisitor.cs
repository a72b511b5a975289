/*
 * Resolves one formatting value, picked from a TextStyle by valueSelector, by visiting document
 * elements and the styles behind them: direct character formatting and character style, paragraph
 * style, table style for the current cell, and document defaults. For ordinary types, a value
 * found at one of these levels is stored and the visit returns false. When T1 is
 * Nullable<ToggleState>, each style layer that defines the value is folded into an XOR parity with
 * a count and a first value. The final value then combines that parity with the document default,
 * either in Visit(DocumentModel) or in Finish. Reset clears every field so an instance can be
 * reused.
 */
using System;
using GemBox.Document;
using GemBox.Document.CustomMarkups;
using GemBox.Document.Tables;
using GemBox.Document.Tracking;

internal abstract partial class StylePropertyVisitor<T0, T1> : VisitorBase<T0> where T0 : StylePropertyVisitor<T0, T1>
{
    /// <summary>
    /// True only when T1 is Nullable&lt;ToggleState&gt;; it is computed once per closed generic
    /// type and switches the methods onto the XOR path.
    /// </summary>
    private static readonly bool isNullableValue;

    private Func<TextStyle, T1> valueSelector;
    private TableCell currentCell;
    /// <summary>
    /// parityAccumulator is the XOR of every toggle layer seen, toggleCount counts them and
    /// firstToggleValue keeps the first one; SetBooleanFormattingValues updates all three.
    /// </summary>
    private bool parityAccumulator;
    private int toggleCount;
    private bool firstToggleValue;
    /// <summary>
    /// Recorded only for the toggle type, so Finish can read the document defaults.
    /// </summary>
    private DocumentModel document;
    private T1 currentValue;
    /// <summary>
    /// Separates a resolved default(T1) from no value at all.
    /// </summary>
    private bool hasValue;

    protected StylePropertyVisitor(Func<TextStyle, T1> source)
    {
        this.valueSelector = source;
    }

    static StylePropertyVisitor()
    {
        StylePropertyVisitor<T0, T1>.isNullableValue = typeof(T1) == typeof(Nullable<ToggleState>);
    }

    protected T1 GetValue()
    {
        return this.currentValue;
    }

    protected void SetValue(T1 value)
    {
        this.currentValue = value;
    }

    protected bool HasValue()
    {
        return this.hasValue;
    }

    protected void SetHasValue(bool value)
    {
        this.hasValue = value;
    }

    /// <summary>
    /// Gets the function that retrieves a value of type <typeparamref name="T1"/> from a <see cref="TextStyle"/> object.
    /// </summary>
    protected Func<TextStyle, T1> GetValueSelector()
    {
        return this.valueSelector;
    }

    protected override bool Visit(DocumentModel documentModel)
    {
        T1 documentDefaultValue;
        bool wasResolved = StylePropertyVisitor<T0, T1>.AsStyleSource<DocumentModel>(documentModel).__na66ab98c497f131c39aa3b0e().TryMap<T1>(this.valueSelector, out documentDefaultValue);

        // Once toggles have been counted, the defaults are combined with their parity, and an
        // unresolved default counts as false; otherwise the defaults, or default(T1) when
        // unresolved, become the value.
        if (StylePropertyVisitor<T0, T1>.isNullableValue && this.toggleCount != 0)
        {
            this.SetXorBooleanTargetValue(wasResolved && StylePropertyVisitor<T0, T1>.GetXorBooleanValue(documentDefaultValue));
        }
        else
        {
            this.FormattingVisiting(wasResolved ? documentDefaultValue : default);
        }

        return false;
    }

    protected override bool Visit(Section section)
    {
        return true;
    }

    protected override bool Visit(HeaderFooter headerFooter)
    {
        return true;
    }

    protected override bool Visit(Paragraph paragraph)
    {
        // A styleFilter whose ckqu rejects the paragraph's inlines makes the paragraph's own
        // formatting be checked first; a final value found there stops the visit here.
        if (this.styleFilter != null && !this.styleFilter.ckqu(paragraph.Inlines) && !this.TryResolveCharacterStyle(StylePropertyVisitor<T0, T1>.AsStyleSource<Paragraph>(paragraph).__na66ab98c497f131c39aa3b0e()))
        {
            return false;
        }

        this.SetDocumentIfMissing(paragraph.Document);
        ParagraphStyle paragraphStyle = ((IFormatHolder<ParagraphProperties>)paragraph).__na66ab98c497f131c39aa3b0e().GetParagraphStyle();

        if (paragraphStyle != null && ((ITryConverter<TextStyle>)StylePropertyVisitor<T0, T1>.AsStyleSource<ParagraphStyle>(paragraphStyle)).TryMap<T1>(this.GetValueSelector(), out T1 value))
        {
            // A toggle layer is folded in and true is returned, so later layers can still flip it;
            // a plain value is final and returns false.
            if (StylePropertyVisitor<T0, T1>.isNullableValue)
            {
                this.SetBooleanFormattingValues(value);
                return true;
            }
            
            this.FormattingVisiting(value);
            return false;
        }

        return true;
    }

    protected override bool Visit(Table table)
    {
        this.SetDocumentIfMissing(table.Document);
        TableProperties tableProperties = ((IFormatHolder<TableProperties>)table).__na66ab98c497f131c39aa3b0e();

        // The table style is asked with awle() and the cell recorded by the last Visit(TableCell),
        // which is null after Reset.
        if (tableProperties.awlc() != null && StylePropertyVisitor<T0, T1>.AsTableStyleSource<TableStyle>(tableProperties.awlc()).TryResolve<T1>(tableProperties.awle(), this.currentCell, this.valueSelector, out T1 value))
        {
            if (StylePropertyVisitor<T0, T1>.isNullableValue)
            {
                this.SetBooleanFormattingValues(value);
            }
            else
            {
                this.FormattingVisiting(value);
            }

            return false;
        }

        // Returns false whether or not the table style supplied a value.
        return false;
    }

    protected override bool Visit(TableRow tableRow)
    {
        return true;
    }

    protected override bool Visit(TableCell tableCell)
    {
        // Remembered for the table style lookup in Visit(Table).
        this.currentCell = tableCell;
        return true;
    }

    protected override bool Visit(Field field)
    {
        return true;
    }

    protected override bool Visit(Hyperlink hyperlink)
    {
        return true;
    }

    protected override bool Visit(GemBox.Document.Drawing.PreservedDrawingElement preservedDrawingElement)
    {
        return true;
    }

    protected override bool Visit(GemBox.Document.Drawing.Shape shape)
    {
        return true;
    }

    protected override bool Visit(OleObject oleObject)
    {
        return true;
    }

    protected override bool Visit(GemBox.Document.Drawing.Group group)
    {
        return true;
    }

    protected override bool Visit(TextBox textBox)
    {
        // TextBox is the only element here that returns false without any lookup.
        return false;
    }

    protected override bool Visit(Picture picture)
    {
        return true;
    }

    protected override bool Visit(Run run)
    {
        return true;
    }

    protected override bool Visit(BookmarkStart bookmarkStart)
    {
        return true;
    }

    protected override bool Visit(BookmarkEnd bookmarkEnd)
    {
        return true;
    }

    protected override bool Visit(SpecialCharacter specialCharacter)
    {
        return true;
    }

    protected override bool Visit(PreservedInline preservedInline)
    {
        return true;
    }

    protected override bool Visit(TableOfEntries tableOfEntries)
    {
        return true;
    }

    protected override bool Visit(Note note)
    {
        return true;
    }

    protected override bool Visit(BlockContentControl contentControl)
    {
        return true;
    }

    protected override bool Visit(InlineContentControl contentControl)
    {
        return true;
    }

    protected override bool Visit(Chart chart)
    {
        return true;
    }

    protected override bool Visit(CommentStart commentStart)
    {
        return true;
    }

    protected override bool Visit(CommentEnd commentEnd)
    {
        return true;
    }

    protected override bool Visit(Comment comment)
    {
        return true;
    }

    protected override bool Visit(MoveRangeSeparator moveRangeSeparator)
    {
        return true;
    }

    protected override bool Visit(AlignmentTab alignmentTab)
    {
        return true;
    }

    protected override bool Visit(EditableRangeStart editableRangeStart)
    {
        return true;
    }

    protected override bool Visit(EditableRangeEnd editableRangeEnd)
    {
        return true;
    }

    protected bool TryResolveCharacterStyle(TextStyle characterFormattingBase)
    {
        // Direct formatting wins: its value is stored and false is returned even for the toggle
        // type, without counting as a toggle layer.
        if (characterFormattingBase.TryMap<T1>(this.valueSelector, out T1 value))
        {
            this.SetValue(value);
            this.SetHasValue(true);
            return false;
        }
        else if (characterFormattingBase.GetCharacterStyle() != null && ((ITryConverter<TextStyle>)StylePropertyVisitor<T0, T1>.AsStyleSource<CharacterStyle>(characterFormattingBase.GetCharacterStyle())).TryMap<T1>(this.valueSelector, out value))
        {
            // A value from the character style is folded in as a toggle layer (returning true) or
            // stored as final (returning false).
            if (StylePropertyVisitor<T0, T1>.isNullableValue)
            {
                this.SetBooleanFormattingValues(value);
                return true;
            }
            else
            {
                this.FormattingVisiting(value);
                return false;
            }
        }

        // True means nothing final was found at this level.
        return true;
    }

    private void FormattingVisiting(T1 value)
    {
        this.SetValue(value);
        this.SetHasValue(true);
    }

    private static bool GetXorBooleanValue(T1 value)
    {
        // Valid only when T1 is Nullable<ToggleState>; the cast goes through object, and null
        // reads as default(ToggleState) before amtd().
        return ((ToggleState?) (object) value).GetValueOrDefault().amtd();
    }

    private void SetBooleanFormattingValues(T1 value)
    {
        bool inheritedValue = StylePropertyVisitor<T0, T1>.GetXorBooleanValue(value);

        // Layers reading true, true, false leave parity false, toggleCount 3 and firstToggleValue
        // true.
        this.parityAccumulator ^= inheritedValue;

        if (this.toggleCount == 0)
        {
            this.firstToggleValue = inheritedValue;
        }

        ++this.toggleCount;
    }

    /// <summary>
    /// Sets the document property of this visitor.
    /// </summary>
    private protected void SetDocument(DocumentModel document)
    {
        this.document = document;
    }

    private void SetDocumentIfMissing(DocumentModel document)
    {
        // Only the first non-null document is kept, and only for the toggle type.
        if (StylePropertyVisitor<T0, T1>.isNullableValue && this.document == null && document != null)
        {
            this.document = document;
        }
    }

    private void SetXorBooleanTargetValue(bool targetValue)
    {
        // An odd count uses the parity alone; an even count uses the parity XOR targetValue.
        // Parity false, count 2 and target true give true, while count 3 with parity false gives
        // false whatever the target.
        bool xoredValue = (this.toggleCount & 1) == 1 ? this.parityAccumulator : this.parityAccumulator ^ targetValue;
        // The second ToggleState argument is targetValue when no toggle was seen, else the first
        // toggle layer's value.
        bool targetValueWasSet = this.toggleCount == 0 ? targetValue : this.firstToggleValue;

        this.SetValue((T1) (object) new ToggleState(xoredValue, targetValueWasSet));
        this.SetHasValue(true);
    }

    protected void Finish()
    {
        // Acts only for the toggle type when at least one toggle was counted but no value was
        // stored, as happens when Visit(DocumentModel) did not run.
        if (!StylePropertyVisitor<T0, T1>.isNullableValue || this.HasValue() || this.toggleCount == 0)
        {
            return;
        }

        // Without a recorded document, or when the defaults don't define the value, the target is
        // false.
        bool returnValue = false;

        if (this.document != null && StylePropertyVisitor<T0, T1>.AsStyleSource<DocumentModel>(this.document).__na66ab98c497f131c39aa3b0e().TryMap<T1>(this.valueSelector, out T1 documentDefaultValue))
        {
            returnValue = StylePropertyVisitor<T0, T1>.GetXorBooleanValue(documentDefaultValue);
        }

        this.SetXorBooleanTargetValue(returnValue);
    }

    protected static IFormatSource<TextStyle> AsStyleSource<U>(U model) where U : IFormatSource<TextStyle>
    {
        // Upcasts to the interface so the lookups go through IFormatSource<TextStyle>.
        return model;
    }

    private static ITableStyleSource<TextStyle> AsTableStyleSource<U>(U model) where U : ITableStyleSource<TextStyle>
    {
        return model;
    }

    /// <summary>
    /// Sets the function that retrieves a value of type <typeparamref name="T1"/> from a <see cref="TextStyle"/> object.
    /// </summary>
    private protected void SetValueSelector(Func<TextStyle, T1> source)
    {
        this.valueSelector = source;
    }

    private protected override void Reset()
    {
        // The selector is cleared too, so SetValueSelector must be called again before reuse.
        this.valueSelector = null;
        this.styleFilter = null;
        this.currentCell = null;
        this.parityAccumulator = false;
        this.toggleCount = 0;
        this.firstToggleValue = false;
        this.document = null;
        this.SetValue(default);
        this.SetHasValue(false);
    }
}
