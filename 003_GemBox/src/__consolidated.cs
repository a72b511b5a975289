/*
 * Wraps a PDF text form field dictionary in typed accessors, splits paragraph text into word,
 * space and break elements, and lays text out as vertical columns of cells. The text field keeps
 * its current and stored values in base-class slots and its options as bits in one flag word.
 * Maximum length and comb count share a single dictionary entry, and the Comb flag decides which
 * getter reports it. The splitter keeps its buffer and word-start state on the converter between
 * calls, so successive calls carry on from each other.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

internal sealed class FieldSequenceHost : BaseElement
{
}

internal sealed class TextFormField : FormFieldBase
{
    private static readonly ValueDescriptor MaxLengthDescriptor;

    static TextFormField()
    {
        // Builds the descriptor for the optional numeric maximum-length entry, then registers a
        // factory so collections can wrap a raw dictionary as a text field.
        MaxLengthDescriptor = new ValueDescriptor(StringTable.GetLabel(-535431867), ObjectType.Number, 443, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));
        ObjectCollectionBase.RegisterHelper(ControlFactories.shx<TextFormField>(dictionary => new TextFormField(dictionary)));
    }

    internal TextFormField(PdfDictionary2 dictionary)
        : base(dictionary)
    {
    }

    internal static TextFormField CreateFrom(BoundingRect2 rect)
    {
        // Starts from a new, empty dictionary; SetRectCore below also tags the field with
        // FieldKind.Text, so fields made here are typed as text.
        TextFormField field = new TextFormField(PdfDictionary2.araa());
        field.SetRectCore(rect);
        return field;
    }

    private protected override void SetRectCore(BoundingRect2 rect)
    {
        base.SetRectCore(rect);
        // The base rectangle logic runs first, and only then is the text kind applied.
        this.cyaz(FieldKind.Text);
    }

    public override FormFieldType GetFieldType()
    {
        return FormFieldType.Text;
    }

    private protected override object GetValueObject()
    {
        return this.GetText();
    }

    private protected override void SetValueObject(object value)
    {
        this.SetText((string)value);
    }

    public string GetText()
    {
        return TextFormField.ValueToString((Value2)base.detb);
    }

    public void SetText(string value)
    {
        // An unchanged value writes nothing and skips the bgpi call.
        if (value != this.GetText())
        {
            base.detb = GlyphKey.CreateOrNull(value);
            this.bgpi();
        }
    }

    private protected override object RawValue
    {
        get
        {
            return base.__ncaf0dd45b7c1d97de8e190b1();
        }
        set
        {
            base.__n81d96ee10e82d373021b5682(value);
        }
    }

    internal string GetStoredText()
    {
        // Reads the value behind RawValue rather than the base.detb value that GetText uses.
        return TextFormField.ValueToString((Value2)this.RawValue);
    }

    internal void SetStoredText(string value)
    {
        if (value != this.GetStoredText())
        {
            base.__n81d96ee10e82d373021b5682(GlyphKey.CreateOrNull(value));
            // bgpi runs here only when GetText returns null, so changing the stored text triggers
            // it only while there is no current text.
            if (this.GetText() == null)
            {
                this.bgpi();
            }
        }
    }

    public bool IsRequired()
    {
        return FieldFlagOps.asgm(this.cybc(), FieldFlag.Required);
    }

    public void SetRequired(bool value)
    {
        this.cybd(FieldFlagOps.asgn(this.cybc(), FieldFlag.Required, value));
    }

    internal override string DisplayText
    {
        get
        {
            return this.GetText();
        }
        set
        {
            // Unlike SetText, this setter does no equality check and never calls bgpi.
            base.detb = GlyphKey.CreateOrNull(value);
        }
    }

    private static string ValueToString(Value2 value)
    {
        // Type checks come before the null check; `is` and `as` both fail on null, so null input
        // still ends up returning null.
        if (value is GlyphKey)
        {
            return value.ToString();
        }

        ExpressionBase expression = value as ExpressionBase;
        if (expression != null)
        {
            // Expression values are read as a decoded stream, and the raw bytes are wrapped as a
            // literal GlyphKey so the text comes out through the same ToString path as a direct
            // GlyphKey.
            using (Stream stream = expression.ddbc(FileAccessMode.Read, ContentEncoding.Decoded, StreamOptions.Default))
            {
                return GlyphKey.Create(BinaryEncoding.Literal, new ByteSegment(StreamExtensions5.AsMemoryStream(stream, true).ToArray())).ToString();
            }
        }

        if (value == null)
        {
            return null;
        }

        return value.ToString();
    }

    public bool IsFileSelect()
    {
        return FieldFlagOps.asgm(this.cybc(), FieldFlag.FileSelect);
    }

    public void SetFileSelect(bool value)
    {
        if (this.IsFileSelect() != value)
        {
            this.cybd(FieldFlagOps.asgn(this.cybc(), FieldFlag.FileSelect, value));
        }
    }

    public bool IsPassword()
    {
        return FieldFlagOps.asgm(this.cybc(), FieldFlag.Password);
    }

    public void SetPassword(bool value)
    {
        if (this.IsPassword() != value)
        {
            this.cybd(FieldFlagOps.asgn(this.cybc(), FieldFlag.Password, value));
            this.bgoz().cjkv();
        }
    }

    public bool IsSpellCheckEnabled()
    {
        // This flag is stored inverted: a set DoNotSpellCheck bit means spell checking is off,
        // hence the negation here and the `!value` in the setter.
        return !FieldFlagOps.asgm(this.cybc(), FieldFlag.DoNotSpellCheck);
    }

    public void SetSpellCheckEnabled(bool value)
    {
        if (this.IsSpellCheckEnabled() != value)
        {
            this.cybd(FieldFlagOps.asgn(this.cybc(), FieldFlag.DoNotSpellCheck, !value));
        }
    }

    public bool IsMultiline()
    {
        return FieldFlagOps.asgm(this.cybc(), FieldFlag.Multiline);
    }

    public void SetMultiline(bool value)
    {
        if (this.IsMultiline() != value)
        {
            this.cybd(FieldFlagOps.asgn(this.cybc(), FieldFlag.Multiline, value));
            this.bgoz().cjkv();
        }
    }

    public bool IsScrollable()
    {
        // Also inverted: the stored DoNotScroll bit is the opposite of the returned value.
        return !FieldFlagOps.asgm(this.cybc(), FieldFlag.DoNotScroll);
    }

    public void SetScrollable(bool value)
    {
        if (this.IsScrollable() != value)
        {
            this.cybd(FieldFlagOps.asgn(this.cybc(), FieldFlag.DoNotScroll, !value));
            this.bgoz().cjkv();
        }
    }

    public bool IsRadiosInUnison()
    {
        return FieldFlagOps.asgm(this.cybc(), FieldFlag.RadiosInUnison);
    }

    public void SetRadiosInUnison(bool value)
    {
        if (this.IsRadiosInUnison() != value)
        {
            this.cybd(FieldFlagOps.asgn(this.cybc(), FieldFlag.RadiosInUnison, value));
            this.bgoz().cjkv();
        }
    }

    public int? GetMaxLength()
    {
        // Maximum length and comb count share one entry. For example, with Comb set and a stored
        // value of 5, this returns null and GetCombCount returns 5.
        if (!FieldFlagOps.asgm(this.cybc(), FieldFlag.Comb))
        {
            return this.ReadMaxLength();
        }

        return null;
    }

    public void SetMaxLength(int? value)
    {
        int? num = this.GetMaxLength();
        int? num2 = value;
        // Expanded nullable equality: the values count as equal when both are null or both hold
        // the same number, and then nothing is written.
        if (!(num.GetValueOrDefault() == num2.GetValueOrDefault() && num.HasValue == num2.HasValue))
        {
            if (value.HasValue)
            {
                // Setting a maximum length clears Comb before writing. For example,
                // SetMaxLength(10) on a comb field with count 5 leaves GetMaxLength at 10 and
                // GetCombCount at null.
                this.cybd(FieldFlagOps.asgn(this.cybc(), FieldFlag.Comb, false));
                this.WriteMaxLength(value);
            }
            else if (!FieldFlagOps.asgm(this.cybc(), FieldFlag.Comb))
            {
                this.WriteMaxLength(null);
            }

            this.bgoz().cjkv();
        }
    }

    /// <summary>
    /// Mirror of GetMaxLength: the shared entry is reported as a comb count only while the Comb
    /// flag is set.
    /// </summary>
    public int? GetCombCount()
    {
        if (!FieldFlagOps.asgm(this.cybc(), FieldFlag.Comb))
        {
            return null;
        }

        return this.ReadMaxLength();
    }

    public void SetCombCount(int? value)
    {
        int? num = this.GetCombCount();
        int? num2 = value;
        if (!(num.GetValueOrDefault() == num2.GetValueOrDefault() && num.HasValue == num2.HasValue))
        {
            if (value.HasValue)
            {
                // A comb count is refused with InvalidOperationException while the field is
                // multiline, password or file-select, and the check runs before any flag or value
                // is changed.
                if (this.IsMultiline() || this.IsPassword() || this.IsFileSelect())
                {
                    throw new InvalidOperationException(StringTable.GetLabel(-535431822));
                }

                this.cybd(FieldFlagOps.asgn(this.cybc(), FieldFlag.Comb, true));
                this.WriteMaxLength(value);
            }
            else if (FieldFlagOps.asgm(this.cybc(), FieldFlag.Comb))
            {
                // Clearing the count only touches storage when Comb was set; the shared entry is
                // then removed, along with the flag.
                this.cybd(FieldFlagOps.asgn(this.cybc(), FieldFlag.Comb, false));
                this.WriteMaxLength(null);
            }

            this.bgoz().cjkv();
        }
    }

    internal override int? ReadMaxLength()
    {
        // The null-conditional makes a missing entry come back as null rather than a number.
        return ((CachedNumber)this.cybm(MaxLengthDescriptor))?.GetInt();
    }

    internal override void WriteMaxLength(int? value)
    {
        // Passing null hands null to araz in place of a number object.
        this.cyad().araz(MaxLengthDescriptor, value.HasValue ? CachedNumber.ValueOf(value.Value) : null);
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private protected override IEnumerable<ValueDescriptor> Descriptors
    {
        get
        {
            // Yields the base descriptors first and appends the maximum-length descriptor last, so
            // it always comes after every inherited entry.
            foreach (ValueDescriptor descriptor in base.__nb7ff1b695984e884613b4aa2())
            {
                yield return descriptor;
            }

            yield return MaxLengthDescriptor;
        }
    }

    internal override AnnotationBase CloneWithRect(BoundingRect2 rect)
    {
        // The clone is a new, empty text field with only the given rectangle; no value, flags or
        // maximum length carry over.
        return TextFormField.CreateFrom(rect);
    }

    private void CopyMaxLengthFrom(TextFormField source)
    {
        this.WriteMaxLength(source.ReadMaxLength());
    }

    internal override void CopyFrom(FieldSnapshot source)
    {
        base.__n7ef819c43a0497eedb15f760(source);
        // The cast requires the source to be a TextFormField; the maximum length is copied after
        // the base copy.
        this.CopyMaxLengthFrom((TextFormField)source);
    }
}

internal sealed partial class ParagraphConverter
{
    private IEnumerable<Cell> SplitIntoElements(string text, bool isSymbolFont)
    {
        // Word-start state is taken from startOfLine, which the previous call left behind, so text
        // split over several calls keeps its word boundaries.
        bool isWordStart = this.startOfLine;
        // The buffer is a shared instance field, and because this is an iterator it is cleared on
        // the first MoveNext, not when the method is called.
        this.textBuffer.Length = 0;
        for (int i = 0; i < text.Length; i++)
        {
            char current = text[i];
            switch (current)
            {
                case ' ':
                    if (this.textBuffer.Length != 0)
                    {
                        yield return new CharsetDetector(this.textBuffer.ToString(), isWordStart, null);
                        this.textBuffer.Length = 0;
                    }

                    // Each space flushes the pending run and becomes its own element, marked as a
                    // word start.
                    yield return new CharsetDetector(StringTable.GetLabel(-535622646), true, null);
                    isWordStart = true;
                    break;
                case '\r':
                    // In a CR LF pair the CR is skipped, so the following LF emits the single line
                    // break.
                    if (i < text.Length - 1 && text[i + 1] == '\n')
                    {
                        break;
                    }

                    if (this.textBuffer.Length != 0)
                    {
                        yield return new CharsetDetector(this.textBuffer.ToString(), isWordStart, null);
                        this.textBuffer.Length = 0;
                    }

                    yield return new BreakElement(ControlCharKind.LineBreak, null);
                    isWordStart = true;
                    break;
                case '\n':
                case '\v':
                    if (this.textBuffer.Length != 0)
                    {
                        yield return new CharsetDetector(this.textBuffer.ToString(), isWordStart, null);
                        this.textBuffer.Length = 0;
                    }

                    yield return new BreakElement(ControlCharKind.LineBreak, null);
                    isWordStart = true;
                    break;
                case '\t':
                    if (this.textBuffer.Length != 0)
                    {
                        yield return new CharsetDetector(this.textBuffer.ToString(), isWordStart, null);
                        this.textBuffer.Length = 0;
                    }

                    yield return new BreakElement(ControlCharKind.Tab, null);
                    isWordStart = true;
                    break;
                case '-':
                    this.textBuffer.Append(current);
                    // A hyphen stays in the run when a digit follows. For example, "a-5" yields
                    // one element "a-5", while "a-b" yields "a-" and then "b" as a new word.
                    if (i != text.Length - 1 && char.IsDigit(text[i + 1]))
                    {
                        break;
                    }

                    yield return new CharsetDetector(this.textBuffer.ToString(), isWordStart, null);
                    this.textBuffer.Length = 0;
                    isWordStart = true;
                    break;
                case '\u00AD':
                    if (this.textBuffer.Length != 0)
                    {
                        yield return new CharsetDetector(this.textBuffer.ToString(), isWordStart, null);
                        this.textBuffer.Length = 0;
                    }

                    // Soft hyphen and non-breaking hyphen (below) each become their own element
                    // that is not a word start, and the text after them is not a word start
                    // either.
                    yield return new CharsetDetector(StringTable.GetLabel(-535805257), false, null);
                    isWordStart = false;
                    break;
                case '\u2011':
                    if (this.textBuffer.Length != 0)
                    {
                        yield return new CharsetDetector(this.textBuffer.ToString(), isWordStart, null);
                        this.textBuffer.Length = 0;
                    }

                    yield return new CharsetDetector(StringTable.GetLabel(-535805211), false, null);
                    isWordStart = false;
                    break;
                default:
                    // East Asian characters are emitted one per element, each as a word start, so
                    // every character can be a break point.
                    if (GetScriptType(current) == ParagraphConverter.CharWidthClass.EastAsian)
                    {
                        if (this.textBuffer.Length != 0)
                        {
                            yield return new CharsetDetector(this.textBuffer.ToString(), isWordStart, null);
                            this.textBuffer.Length = 0;
                        }

                        yield return new CharsetDetector(current.ToString(), true, null);
                        isWordStart = true;
                    }
                    else
                    {
                        // With a symbol font, characters below U+F000 are shifted up by 0xF000.
                        // For example, 'A' (0x41) becomes U+F041.
                        this.textBuffer.Append((isSymbolFont && current < '\uF000') ? (char)(current + 0xF000) : current);
                    }

                    break;
            }
        }

        if (this.textBuffer.Length != 0)
        {
            yield return new CharsetDetector(this.textBuffer.ToString(), isWordStart, null);
            this.textBuffer.Length = 0;
            isWordStart = false;
        }

        // Saved for the next call. A call ending in plain text leaves false here, while one ending
        // in a space or break leaves true.
        this.startOfLine = isWordStart;
    }
}

internal static partial class CellLayout2
{
    internal static IEnumerable<Cell> LayoutVertically(string text, eup page)
    {
        int position = 0;
        // Each cell's height is the value from cean plus a fixed 1.2. Dividing the value from anzp
        // by it, rounded down, gives the number of rows per column; for example, 100 / 10 gives
        // 10.
        double cellHeight = page.__n14e16075a6ac845e95ea7576().cean() + 1.2;
        ImageSize size = page.__nb2a6f13016f858561a3c255f();
        int cellsPerColumn = (int)Math.Floor(size.anzp() / cellHeight);
        // Rows are keyed by position within a column, so each list collects one row across all
        // columns.
        Dictionary<int, List<Cell>> lines = new Dictionary<int, List<Cell>>();
        List<string> words = SplitWords(text);
        for (int i = 0; i < words.Count; i++)
        {
            string word = words[i];
            // A word that would overrun the current column starts a new one. For example, with 4
            // rows, "ab" takes rows 0 and 1, and then "cde" (2 + 3 > 4) moves to a new column at
            // row 0.
            if (position > 0 && position + word.Length > cellsPerColumn)
            {
                FillCells(ref position, cellsPerColumn, lines);
                position = 0;
            }

            for (int j = 0; j < word.Length; j++)
            {
                // Words longer than a column wrap back to row 0 partway through.
                if (position >= cellsPerColumn)
                {
                    position = 0;
                }

                CharsetDetector cell;
                if (word[j] == ' ')
                {
                    cell = CreateBlankCell();
                }
                else
                {
                    cell = CreateCharCell(word[j]);
                }

                if (!lines.ContainsKey(position))
                {
                    lines[position] = new List<Cell>
                    {
                        cell
                    };
                }
                else
                {
                    // A row that already holds a cell gets a blank cell before the new one, which
                    // separates the columns. In the example above, row 0 becomes a, blank, c.
                    lines[position].Add(CreateBlankCell());
                    lines[position].Add(cell);
                }

                position++;
            }
        }

        // Runs the same FillCells step after the last word as at each column change; then blank
        // rows are trimmed and the cells aligned before output.
        FillCells(ref position, cellsPerColumn, lines);
        TrimTrailingBlankRows(lines);
        AlignCells(page, lines);
        // Indexing by lineIndex relies on the row keys running from 0 to Count-1. A line break
        // goes between rows, but none before the first.
        for (int lineIndex = 0; lineIndex < lines.Count; lineIndex++)
        {
            if (lineIndex > 0)
            {
                yield return new BreakElement(ControlCharKind.LineBreak, null);
            }

            foreach (Cell cell in lines[lineIndex])
            {
                yield return cell;
            }
        }
    }
}
