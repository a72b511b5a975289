/*
 * Accumulates one paragraph's text with a list of formatted runs and inline objects, and Build
 * packages them into a TextSource2. The setters change two mutable settings objects,
 * paragraphProps and runStyle. ParagraphProperties and RunProperties hand out a cached oxt result
 * for each and rebuild it only after a setter has dropped that cache. A run takes the style
 * instance that is current when it is appended, so a style change must come before the append it
 * should affect. Reset clears the content but keeps the paragraph settings.
 */
using System.Diagnostics;
using System.Text;

internal sealed class ParagraphBuilder
{
    private readonly PropsFactory propsFactory = new();
    private readonly StringBuilder text = new();
    /// <summary>
    /// Each append adds or extends exactly one run starting at the old text length, so the runs
    /// cover the text from 0 to its end with no gaps.
    /// </summary>
    private readonly ItemList<TextRun2> runs = new();
    /// <summary>
    /// objectPositions and inlineObjects grow together, so the n-th position is the text index of
    /// the placeholder for the n-th object.
    /// </summary>
    private readonly ItemList<int> objectPositions = new();
    private readonly ItemList<InlineObject> inlineObjects = new();

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ParagraphProps paragraphProps = new();

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private TextRunStyle runStyle = new();

    /// <summary>
    /// A null cache means the matching settings changed since the last oxt call, and the getter
    /// must rebuild it.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ParagraphProps cachedParagraphProps;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private TextRunStyle cachedRunStyle;

    public bool IsEmpty() => this.text.Length == 0;

    public ParagraphProps ParagraphProperties()
    {
        if (this.cachedParagraphProps == null)
            this.cachedParagraphProps = this.propsFactory.oxt(this.paragraphProps);
        return this.cachedParagraphProps;
    }

    public TextRunStyle RunProperties()
    {
        if (this.cachedRunStyle == null)
            this.cachedRunStyle = this.propsFactory.oxt(this.runStyle);
        return this.cachedRunStyle;
    }

    /// <summary>
    /// Writes the same font settings into both the paragraph settings and the run style, so both
    /// caches are dropped.
    /// </summary>
    public ParagraphBuilder SetAllProperties(FontFamily2 fontFamily, double fontSize, ColorSpec culture, PaletteEntry foreground, FontStyle typography, LineStyle textDecorations, LineStyle textEffects,
        Paint shading, TabStop tab, double spacingBefore, double spacingAfter)
    {
        this.paragraphProps.goi(fontFamily, fontSize, culture, foreground, typography, textDecorations, textEffects, shading, tab, spacingBefore, spacingAfter);
        this.runStyle.Update(fontFamily, fontSize, culture, foreground, typography, textDecorations, textEffects);
        this.cachedParagraphProps = null;
        this.cachedRunStyle = null;
        return this;
    }

    public ParagraphBuilder SetRunProperties(FontFamily2 fontFamily, double fontSize, ColorSpec culture, PaletteEntry foreground, FontStyle typography, LineStyle textDecorations, LineStyle textEffects)
    {
        this.runStyle.Update(fontFamily, fontSize, culture, foreground, typography, textDecorations, textEffects);
        this.cachedRunStyle = null;
        return this;
    }

    /// <summary>
    /// The cache is dropped only when goj reports true; otherwise the ParagraphProperties instance
    /// returned earlier stays current. The next three methods follow the same rule.
    /// </summary>
    public ParagraphBuilder RemoveParagraphShading(Paint value)
    {
        if (this.paragraphProps.goj(value))
            this.cachedParagraphProps = null;
        return this;
    }

    public ParagraphBuilder RemoveParagraphTab(TabStop value)
    {
        if (this.paragraphProps.gok(value))
            this.cachedParagraphProps = null;
        return this;
    }

    public ParagraphBuilder RemoveParagraphSpacingBefore(double value)
    {
        if (this.paragraphProps.gol(value))
            this.cachedParagraphProps = null;
        return this;
    }

    public ParagraphBuilder RemoveParagraphSpacingAfter(double value)
    {
        if (this.paragraphProps.gom(value))
            this.cachedParagraphProps = null;
        return this;
    }

    /// <summary>
    /// The run style always takes the value. The paragraph's own run style, from gnz, takes it only
    /// when applyToParagraph is set and no text exists yet, so formatting set before the first
    /// character also becomes the paragraph default. Each cache is dropped only when its Change
    /// call returns true, and the methods below repeat this pattern.
    /// </summary>
    public ParagraphBuilder ClearRunFont(FontFamily2 value, bool applyToParagraph)
    {
        if (this.runStyle.ChangeFontFamily(value))
            this.cachedRunStyle = null;
        if (applyToParagraph && this.IsEmpty() && this.paragraphProps.gnz().ChangeFontFamily(value))
            this.cachedParagraphProps = null;
        return this;
    }

    public ParagraphBuilder ClearRunSize(double value, bool applyToParagraph)
    {
        if (this.runStyle.ChangeFontSize(value))
            this.cachedRunStyle = null;
        if (applyToParagraph && this.IsEmpty() && this.paragraphProps.gnz().ChangeFontSize(value))
            this.cachedParagraphProps = null;
        return this;
    }

    public ParagraphBuilder ClearRunColor(ColorSpec value, bool applyToParagraph)
    {
        if (this.runStyle.ChangeCulture(value))
            this.cachedRunStyle = null;
        if (applyToParagraph && this.IsEmpty() && this.paragraphProps.gnz().ChangeCulture(value))
            this.cachedParagraphProps = null;
        return this;
    }

    public ParagraphBuilder ClearRunWeight(PaletteEntry value, bool applyToParagraph)
    {
        if (this.runStyle.ChangeForeground(value))
            this.cachedRunStyle = null;
        if (applyToParagraph && this.IsEmpty() && this.paragraphProps.gnz().ChangeForeground(value))
            this.cachedParagraphProps = null;
        return this;
    }

    public ParagraphBuilder ClearRunStyle(FontStyle value, bool applyToParagraph)
    {
        if (this.runStyle.ChangeTypography(value))
            this.cachedRunStyle = null;
        if (applyToParagraph && this.IsEmpty() && this.paragraphProps.gnz().ChangeTypography(value))
            this.cachedParagraphProps = null;
        return this;
    }

    public ParagraphBuilder ClearRunUnderline(LineStyle value, bool applyToParagraph)
    {
        if (this.runStyle.ChangeTextDecorations(value))
            this.cachedRunStyle = null;
        if (applyToParagraph && this.IsEmpty() && this.paragraphProps.gnz().ChangeTextDecorations(value))
            this.cachedParagraphProps = null;
        return this;
    }

    public ParagraphBuilder ClearRunStrike(LineStyle value, bool applyToParagraph)
    {
        if (this.runStyle.ChangeTextEffects(value))
            this.cachedRunStyle = null;
        if (applyToParagraph && this.IsEmpty() && this.paragraphProps.gnz().ChangeTextEffects(value))
            this.cachedParagraphProps = null;
        return this;
    }

    /// <summary>
    /// When the last run is a Characters run whose style is the very instance RunProperties returns
    /// now, that run is extended instead of a new one being added; the test compares references,
    /// not values. AppendText("abc") then AppendText("de") gives one run covering 0 to 5. A
    /// SetRunProperties call between the two clears the cache, so the second call gets a freshly
    /// built style and a second run starts at 3, unless oxt returns the same instance.
    /// </summary>
    public ParagraphBuilder AppendText(string value)
    {
        int index = this.runs.Count - 1;
        if (index >= 0)
        {
            TextRun2 run = this.runs[index];
            if (run.GetFormat() == FontFace2.Characters && ReferenceEquals(run.GetStyle(), this.RunProperties()))
            {
                this.runs[index] = new TextRun2(run.GetStartIndex(), run.GetLength() + value.Length,
                    run.GetFormat(), run.GetStyle(), run.GetSource());
                this.text.Append(value);
                return this;
            }
        }
        this.runs.odb(new TextRun2(this.text.Length, value.Length, FontFace2.Characters,
            this.RunProperties(), null));
        this.text.Append(value);
        return this;
    }

    public ParagraphBuilder AppendInlineObject(InlineObject value)
    {
        // The position is recorded before the placeholder is appended, so it is the placeholder's
        // own index.
        this.objectPositions.odb(this.text.Length);
        this.inlineObjects.odb(value);
        this.runs.odb(new TextRun2(this.text.Length, 1, FontFace2.EmbeddedObject,
            this.RunProperties(), null));
        // U+FFFC, the object replacement character, holds the object's place as one character,
        // matching the run length of 1.
        this.text.Append('￼');
        return this;
    }

    public ParagraphBuilder AppendLineBreak()
    {
        this.runs.odb(new TextRun2(this.text.Length, 1, FontFace2.EndOfLine,
            this.RunProperties(), null));
        // U+2028, the Unicode line separator, breaks the line without ending the paragraph.
        this.text.Append('\u2028');
        return this;
    }

    /// <summary>
    /// Copies the paragraph's own run style back into runStyle through SetRunProperties, which also
    /// drops the run-style cache; paragraphProps and its cache are left unchanged.
    /// </summary>
    public ParagraphBuilder Reset()
    {
        TextRunStyle style = this.paragraphProps.gnz();
        this.SetRunProperties(style.GetFontFamily(), style.GetFontSize(), style.GetCulture(), style.GetForeground(), style.GetTypography(),
            style.GetTextDecorations(), style.GetTextEffects());
        this.text.Length = 0;
        this.runs.odg();
        this.objectPositions.odg();
        this.inlineObjects.odg();
        return this;
    }

    public TextSource2 Build()
    {
        string content = this.text.Append('\u2029').ToString();
        this.text.Length--;
        var builtRuns = new TextRun2[this.runs.Count + 1];
        var source = new TextSource2(content, this.ParagraphProperties(), builtRuns, this.objectPositions.odj(),
            this.inlineObjects.odj());
        // Each copy references source, so the copies are made after source exists; the builder's
        // own runs keep a null source.
        for (int index = 0; index < this.runs.Count; ++index)
        {
            TextRun2 run = this.runs[index];
            builtRuns[index] = new TextRun2(run.GetStartIndex(), run.GetLength(), run.GetFormat(),
                run.GetStyle(), source);
        }
        // The extra last slot holds a run covering the separator at index text.Length, which is 2
        // for "ab".
        builtRuns[this.runs.Count] = new TextRun2(this.text.Length, 1,
            FontFace2.EndOfParagraph, this.RunProperties(), source);
        return source;
    }

    public override string ToString() => this.text.ToString();
}
