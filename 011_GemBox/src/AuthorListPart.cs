/*
 * Writes the comment-author list part of a presentation export. The constructor adds this part
 * under the exporter's source node and keeps the exporter's document. WriteContent then links the
 * part from the main part and writes a root element. It emits one child element per comment
 * author, recording each author's 1-based id with the exporter as it goes.
 */
using System.Diagnostics.CodeAnalysis;
using System.Text;

#pragma warning disable
internal sealed class AuthorListPart : PartWriterBase
{
    /// <summary>
    /// Holds the exporter's whole document, not an author collection; the authors are read from it
    /// only when the content is written.
    /// </summary>
    private readonly GemBox.Presentation.PresentationDocument authors;

    public AuthorListPart(PresentationExporter exporter) : base(exporter, CreateRootNode(exporter.GetSourceNode()))
    {
        this.authors = exporter.GetDocument();
    }

    public override object Authors() { return this.authors; }

    /// <summary>
    /// Adds the part node using the URI and content type from the same catalog entry whose
    /// relationship type WriteAuthorList registers; the three flags are passed as given.
    /// </summary>
    private static NodeItem CreateRootNode(SourceNode source)
    {
        return source.GetChildren().AddPart(PresetStyleCatalog.PresetStyle10.GetPartUri(), PresetStyleCatalog.PresetStyle10.GetContentType(), true, true, false);
    }

    protected override void WriteContent(XmlWriter2 writer)
    {
        this.WriteAuthorList(writer);
    }

    private void WriteAuthorList(XmlWriter2 writer)
    {
        // Registers the relationship from the main part to this part before any element is
        // written.
        this.GetExporter().GetMainPart().GetEntries().AddEntry(PresetStyleCatalog.PresetStyle10.GetRelationshipType(), this.GetTarget());
        using (XmlWriter2.WriteScope scope = writer.StartElement(PresetStyleCatalog.PresetStyle3.GetElementName(), StringTable.GetString(-1060855863), StringTable.GetString(-1060680484)))
        {
            writer.WriteStringAttribute(StringTable.GetString(-1060724552), StringTable.GetString(-1060855845));
            writer.WriteStringAttribute(StringTable.GetString(-1060729986), StringTable.GetString(-1060680867));
            // Ids are pre-incremented, so they start at 1: the first author gets 1 and the second
            // gets 2. An empty author list writes only the root element and its two attributes.
            uint authorIdx = 0;
            foreach (GemBox.Presentation.CommentAuthor author in this.authors.GetCommentAuthors())
            {
                this.WriteCommentAuthor(writer, author, ++authorIdx);
            }
        }
    }

    private void WriteCommentAuthor(XmlWriter2 writer, GemBox.Presentation.CommentAuthor author, uint authorIdx)
    {
        // Records the author-to-id mapping in the exporter, so the same id written below can be
        // looked up by author elsewhere.
        this.GetExporter().GetAuthorIds().Add(author, authorIdx);
        using (XmlWriter2.WriteScope scope = writer.StartElement(StringTable.GetString(-1060855955), StringTable.GetString(-1060680484)))
        {
            writer.WriteAttribute<uint>(StringTable.GetString(-1060862773), authorIdx);
            writer.WriteAttribute<string>(StringTable.GetString(-1060723753), author.Name);
            writer.WriteAttribute<string>(StringTable.GetString(-1060855940), author.Initials);
            writer.WriteAttribute<int>(StringTable.GetString(-1060855949), author.GetLastIndex());
            writer.WriteAttribute<int>(StringTable.GetString(-1060855999), author.GetColorIndex());
            // The image reference is written only when the author's image is an EntryIndex; a null
            // or any other image type writes no reference.
            EntryIndex image = author.GetImage() as EntryIndex;
            if (image != null)
            {
                this.WriteEntryReference(writer, image, StringTable.GetString(-1060935485));
            }
        }
    }
}
