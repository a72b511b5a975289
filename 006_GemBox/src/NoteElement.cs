/*
 * Writes the footnotes or endnotes of a DOCX document. Each note becomes an element whose name is
 * a resource prefix plus elementName. An attribute holds either the note's own czed text or, for a
 * note made of just a separator or continuation separator character, a fixed value for that type.
 * A numbering attribute and the note's blocks follow. WriteNoteBody writes the part named
 * partName, and CollectItems returns the first or second item list of the document's
 * ResourceRegistry, depending on noteType.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GemBox.Document;

internal sealed class NoteElement : DocumentWriterBase
{
    private readonly string partName;
    private readonly string elementName;
    private readonly NoteType noteType;

    public NoteElement(DocxWriteContext context, NoteType type, string partName, string elementName)
        : base(context, new List<FontKey4>(), int.MaxValue)
    {
        this.partName = partName;
        this.elementName = elementName;
        this.noteType = type;
    }

    /// <summary>
    /// Determines whether note consists of a single separator special character.
    /// </summary>
    /// <param name="note">The note.</param>
    /// <param name="type">The type of note special character.</param>
    /// <returns> <c>true</c> if the note consists of a single separator or continuation separator character; otherwise, <c>false</c>.</returns>
    private static bool IsSeparatorNote(Note note, out SpecialCharacterType type)
    {
        // The note counts as a separator only if its first block is a paragraph with exactly one
        // inline, and that inline is a SpecialCharacter. Later blocks are not checked. In every
        // other case type becomes NoteMark, which fails the test, so the out value is always
        // assigned.
        if (note.Blocks.Count > 0 && note.Blocks[0] is Paragraph && ((Paragraph)note.Blocks[0]).Inlines.Count == 1 &&
            ((Paragraph)note.Blocks[0]).Inlines[0] is SpecialCharacter)
        {
            type = ((SpecialCharacter)((Paragraph)note.Blocks[0]).Inlines[0]).CharacterType;
        }
        else
        {
            type = SpecialCharacterType.NoteMark;
        }

        return type == SpecialCharacterType.Separator || type == SpecialCharacterType.ContinuationSeparator;
    }

    public void WriteNote(XmlContentWriter writer, Note note, int number)
    {
        writer.StartElement(string.Concat(ResourceStrings.GetString(-1864991509), this.elementName));

        // A non-empty czed value wins; the separator check runs only when czed is null or empty. A
        // note that is neither gets no such attribute.
        if (!string.IsNullOrEmpty(note.czed))
            writer.WriteAttribute<string>(ResourceStrings.GetString(-1864994388), note.czed);
        else
        {
            SpecialCharacterType type;
            if (IsSeparatorNote(note, out type))
            {
                if (type == SpecialCharacterType.Separator)
                    writer.WriteAttribute<string>(ResourceStrings.GetString(-1864994388), ResourceStrings.GetString(-1865413040));
                else
                    writer.WriteAttribute<string>(ResourceStrings.GetString(-1864994388), ResourceStrings.GetString(-1864992145));
            }
        }

        // The number is written exactly as the caller passes it.
        writer.WriteAttribute<int>(ResourceStrings.GetString(-1864992701), number);

        // The blocks are nested inside the note element, so EndElement must come after them.
        this.WriteBlocks(writer, note.Blocks, null);

        writer.EndElement();
    }

    public void WriteNoteBody()
    {
        this.WriteBlockPart(this.partName, null);
    }

    protected override ReadOnlyCollection<FontKey4> CollectItems(ElementCollection notes)
    {
        // Footnote and Endnote choose the first or second list. The result is null if cjzm does
        // not return a ResourceRegistry, and also for any other noteType.
        switch (this.noteType)
        {
            case NoteType.Footnote:
                return (this.abmo.GetDocumentModel().cjzm() as ResourceRegistry)?.GetFirstItems();
            case NoteType.Endnote:
                return (this.abmo.GetDocumentModel().cjzm() as ResourceRegistry)?.GetSecondItems();
            default:
                return null;
        }
    }
}
