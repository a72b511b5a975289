/*
 * Writes a slide's comments into its comments part, which is looked up from the context by slide.
 * The root element declares two namespace prefixes. Each comment becomes an element carrying the
 * author id, last-modified time and index, followed by a position child, a text child and, when
 * present, extensions.
 */
using System;

internal sealed partial class SlideCommentsSection : PartBase
{
    public SlideCommentsSection(PresentationContext context, GemBox.Presentation.Slide slide)
        : base(context, context.GetCommentParts()[slide])
    {
        this.slide = slide;
    }

    public override object GetOwner()
    {
        return slide;
    }

    public static PackagePart CreateCommentsSection(PackageDocument document)
    {
        // Creates the part with the comments content type and relationship type taken from the
        // namespace catalog.
        return document.GetPackage().CreatePart(NamespaceCatalog.CommentsPart.GetContentType(), NamespaceCatalog.CommentsPart.GetRelationshipType(), true, true, false);
    }

    protected override void WriteContent(PartWriter writer)
    {
        WriteCommentList(writer);
    }

    private void WriteCommentList(PartWriter writer)
    {
        using (writer.BeginElement(NamespaceCatalog.PresentationML.GetUri(), StringLookup.Get(-1326148372), StringLookup.Get(-1325971610)))
        {
            writer.WriteNamespace(StringLookup.Get(-1326011646), StringLookup.Get(-1326148511));
            writer.WriteNamespace(StringLookup.Get(-1326022460), StringLookup.Get(-1325973273));
            // Comments are written in the slide's collection order.
            foreach (GemBox.Presentation.Comment comment in slide.Comments)
            {
                WriteComment(writer, comment);
            }
        }
    }

    private void WriteComment(PartWriter writer, GemBox.Presentation.Comment comment)
    {
        using (writer.BeginElement(StringLookup.Get(-1326146800), StringLookup.Get(-1325971610)))
        {
            // The author id comes from the context's map keyed by author, so every comment's
            // author must be registered there before writing.
            writer.WriteAttribute<uint>(StringLookup.Get(-1326146791), GetContext().GetAuthorIds()[comment.Author]);
            writer.WriteAttribute<DateTime>(StringLookup.Get(-1326146808), comment.LastModified);
            writer.WriteAttribute<int>(StringLookup.Get(-1326146767), comment.GetIndex());
            WritePosition(writer, comment);
            WriteText(writer, comment);
            // Extensions are written only when the comment holds them as XmlAttributes.
            if (comment.GetExtensions() is XmlAttributes extensions)
            {
                WriteExtensions(writer, extensions, StringLookup.Get(-1326225229));
            }
        }
    }

    private static void WritePosition(PartWriter writer, GemBox.Presentation.Comment comment)
    {
        using (writer.BeginElement(StringLookup.Get(-1326146777), StringLookup.Get(-1325971610)))
        {
            // Left and Top go through the same length formatter, so the two coordinates share one
            // text format.
            writer.WriteAttribute<string>(StringLookup.Get(-1326010871), LengthFormatter.Format(comment.Left));
            writer.WriteAttribute<string>(StringLookup.Get(-1326020764), LengthFormatter.Format(comment.Top));
        }
    }

    private static void WriteText(PartWriter writer, GemBox.Presentation.Comment comment)
    {
        // The comment text is written as a single child element.
        writer.WriteElement<string>(StringLookup.Get(-1326013309), StringLookup.Get(-1325971610), comment.Text);
    }
}
