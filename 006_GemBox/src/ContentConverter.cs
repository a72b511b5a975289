/*
 * Reads a document part through a DocumentPartLoader and turns its content into a GroupWrapper,
 * while serving as the IDocumentPackage that the group conversion calls back into. Convert opens
 * the part, gives the converter the part's related parts as its block list, and hands each
 * top-level element to DrawingConverter. Text bodies become a TextBox through ToTextBox. There,
 * paragraph, run and character-format elements are read in document order, and the collected text
 * is pushed into the paragraph by RunBuffer. The package members forward to the loader, passing
 * this converter's block list for part lookups.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using GemBox.Document;

internal sealed class ContentConverter : IDocumentPackage
{
    private readonly DocumentPartLoader loader;
    /// <summary>
    /// Filled with related parts in Convert; every part lookup through the package members passes
    /// this list.
    /// </summary>
    private readonly IList<FontKey4> blocks;
    private GroupWrapper group;

    private ContentConverter(DocumentPartLoader loader)
    {
        this.loader = loader;
        blocks = new List<FontKey4>();
    }

    public IList<FontKey4> GetBlocks() => blocks;

    public DocumentPartLoader GetStyleCatalog() => loader;

    internal GroupWrapper GetGroup() => group;

    internal void SetGroup(GroupWrapper value)
    {
        group = value;
    }

    /// <summary>
    /// Returns null when no child element converts to a group.
    /// </summary>
    public static GroupWrapper Convert(DocumentPartLoader loader, FontKey4 key)
    {
        GroupWrapper result = null;
        // Every occurrence of one resource string in the resolved name is replaced by another
        // before the part is read.
        var partName = DocumentPartLoader.ResolvePartName(key).Replace(ResourceStrings.GetString(-1865021511), ResourceStrings.GetString(-1865021523));
        // The converter lives only inside the read callback; result carries the group out.
        loader.ReadPart(partName, stream =>
        {
            var converter = new ContentConverter(loader);
            loader.AppendRelatedParts(partName, converter.GetBlocks());
            ElementReader2.ReadWith(stream, converter.ReadGroups);
            result = converter.GetGroup();
        }, false);
        return result;
    }

    private void ReadGroups(ElementReader2 reader)
    {
        foreach (var child in reader.ReadNext())
        {
            var converted = DrawingConverter.ConvertGroup(child, this);
            // Each successful conversion replaces the previous one, so the last convertible child
            // wins.
            if (converted != null)
                SetGroup(new GroupWrapper(converted));
        }
    }

    /// <summary>
    /// Paragraphs are appended after any blocks a passed-in text box already holds. The
    /// blank-paragraph sweep below also removes blank paragraphs among those.
    /// </summary>
    public TextBox ToTextBox(ElementReader2 reader, TextBox textBox = null)
    {
        var result = textBox ?? new TextBox(loader.GetDocumentModel());
        ReadParagraphs(reader, result.Blocks);
        for (var i = 0; i < result.Blocks.Count; i++)
        {
            if (result.Blocks[i] is Paragraph paragraph && string.IsNullOrWhiteSpace(paragraph.Content.ToString()))
            {
                result.Blocks.RemoveAt(i);
                // Steps back so the block that moved into slot i is checked next.
                i--;
            }
        }
        return result;
    }

    private void ReadParagraphs(ElementReader2 reader, BlockCollection target)
    {
        foreach (var child in reader.ReadNext())
        {
            if (child.GetName() == ResourceStrings.GetString(-1865225343))
                target.Add(ReadParagraph(child));
        }
    }

    private Paragraph ReadParagraph(ElementReader2 reader)
    {
        var paragraph = new Paragraph(loader.GetDocumentModel());
        // One buffer per paragraph. Its character format carries over between runs, so a run
        // without a format element reuses the previous run's format, or none for the first run.
        var buffer = new RunBuffer(paragraph, loader);
        var hasProperties = false;

        foreach (var child in reader.ReadNext())
        {
            var name = child.GetName();
            if (name == ResourceStrings.GetString(-1865405800))
            {
                ApplyParagraphProperties(child, paragraph, buffer);
                hasProperties = true;
            }
            else if (name == ResourceStrings.GetString(-1865225269))
            {
                ReadRun(child, buffer);
                // Flushing after each run makes every run its own set of inlines with its own
                // format.
                buffer.Flush();
            }
        }

        // ApplyParagraphProperties also assigns the default style, so this only covers paragraphs
        // without a properties element.
        if (!hasProperties)
            paragraph.ParagraphFormat.Style = loader.GetResourceStore().GetDefaultParagraphStyle();

        return paragraph;
    }

    private void ApplyParagraphProperties(ElementReader2 reader, Paragraph paragraph, RunBuffer buffer)
    {
        var format = paragraph.ParagraphFormat;
        HtmlStyleConverter.ApplyParagraphFormat(reader, format, loader.ImageIndexMap, out int? level, out string bullet);
        format.Style = loader.GetResourceStore().GetDefaultParagraphStyle();

        if (level.HasValue || bullet != null)
        {
            var listFormat = paragraph.ListFormat;
            // The bullet and separator stay in the buffer until the next run is flushed, so they
            // take that run's character format. With no later run they are never written.
            if (bullet != null)
                buffer.PrependText(bullet + ResourceStrings.GetString(-1865220374));
            // Levels outside 0–8 are ignored, leaving the list level unchanged.
            if (level.HasValue && level.Value >= 0 && level.Value <= 8)
                listFormat.ListLevelNumber = level.Value;
        }
    }

    private void ReadRun(ElementReader2 reader, RunBuffer buffer)
    {
        foreach (var child in reader.ReadNext())
        {
            var name = child.GetName();
            if (name == ResourceStrings.GetString(-1865397222))
                buffer.SetCharFormat(ReadCharacterFormat(child));
            else if (name == ResourceStrings.GetString(-1865225611))
                buffer.AppendText(child.ReadTextOrEmpty());
        }
    }

    /// <summary>
    /// Any style read with the format is replaced by the default character style.
    /// </summary>
    private CharacterFormat ReadCharacterFormat(ElementReader2 reader)
    {
        var format = HtmlStyleConverter.ReadCharacterFormat(reader, loader.ImageIndexMap);
        format.Style = loader.GetResourceStore().GetDefaultCharacterStyle();
        return format;
    }

    bool IDocumentPackage.IsFinalized() => loader.GetPreserveUnsupported();

    DocumentModel IDocumentPackage.GetDocumentModel() => loader.GetDocumentModel();

    IDictionary<string, Color> IDocumentPackage.GetColors() => loader.ImageIndexMap?.GetColors();

    IDictionary<string, StyleDefinition> IDocumentPackage.GetStyleDefinitions() => loader.GetRelationships();

    IDictionary<string, bool> IDocumentPackage.GetFeatureFlags() => loader.GetReferencedParts();

    void IDocumentPackage.ResetReferenceFlags(string partName) => loader.ResetReferenceFlags(partName, GetBlocks());

    Chart IDocumentPackage.LoadChart(string partName) => loader.LoadChart(partName, GetBlocks());

    Content IDocumentPackage.LoadContent(string partName) => loader.GetContent(partName, GetBlocks());

    void IDocumentPackage.ExportEntry(string partName, out MemoryStream stream, out string contentType) => loader.LoadStreamPart(partName, GetBlocks(), out stream, out contentType);

    public PropertyBag LoadPartProperties(string partName) => loader.LoadPartProperties(partName, GetBlocks());

    private sealed class RunBuffer
    {
        private readonly Paragraph paragraph;
        private readonly DocumentPartLoader loader;
        private readonly StringBuilder text;
        private CharacterFormat charFormat;

        public RunBuffer(Paragraph paragraph, DocumentPartLoader loader)
        {
            text = new StringBuilder();
            this.paragraph = paragraph;
            this.loader = loader;
        }

        public CharacterFormat GetCharFormat() => charFormat;

        public void SetCharFormat(CharacterFormat value)
        {
            charFormat = value;
        }

        public void AppendText(string value)
        {
            text.Append(value);
        }

        public void PrependText(string value)
        {
            text.Insert(0, value);
        }

        /// <summary>
        /// An empty buffer adds nothing. Otherwise one resource substring becomes the separator and
        /// line breaks become spaces. Run.CreateRuns then splits the text into inlines, and the
        /// buffer is emptied for the next run.
        /// </summary>
        public void Flush()
        {
            if (text.Length > 0)
            {
                text.Replace(ResourceStrings.GetString(-1865297230), ResourceStrings.GetString(-1865220374)).Replace('\r', ' ').Replace('\n', ' ');
                foreach (Inline inline in Run.CreateRuns(loader.GetDocumentModel(), text.ToString(), GetCharFormat(), null))
                    paragraph.Inlines.Add(inline);
                text.Length = 0;
            }
        }
    }
}
