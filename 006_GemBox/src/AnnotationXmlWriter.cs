/*
 * Writes a binary document's comment references as XML through the inherited writer bwgb: one
 * outer element, then one child element per entry in the annotation reference plex, then a flush.
 * Each child gets its index, its author name and its initials, plus a date when one is stored.
 * WriteAnnotations must run before FindCommentField, because it stores the document in borz, which
 * FindCommentField reads.
 */
using System;

internal sealed class AnnotationXmlWriter : hfn
{
    public AnnotationXmlWriter(DocxWriterContext context) : base(context, (KeyedBase)context.GetStyles().blrt().cfjj())
    {
        bosa = context;
    }

    public override void WriteAnnotations(External.Office.Doc.WordDocument document)
    {
        borz = document;

        Int32 i = 0;

        bwgb.WriteStartElement(ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865390562), ResourceStrings.GetString(-1865396802));

        // Starting text position is the main text, footnote and header character counts added
        // together. bosr's result is fed into the next entry, so this value is carried through all
        // comments in order.
        var textLength = document.FIB.ccpText + document.FIB.ccpFtn + document.FIB.ccpHdr;

        for (var j = 0; j < document.AnnotationsReferencePlex.Elements.Count; j++)
        {
            bwgb.WriteStartElement(ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865390548), ResourceStrings.GetString(-1865396802));

            // i and j advance together, so this reads the j-th descriptor.
            External.Office.Doc.AnnotationReferenceDescriptor annotationRefDescriptorED = document.AnnotationsReferencePlex.Elements[i];

            bwgb.WriteAttributeString(ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865399963), ResourceStrings.GetString(-1865396802), i.ToString());
            // The author name is looked up in the owners table using the descriptor's AuthorIndex.
            bwgb.WriteAttributeString(ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865397136), ResourceStrings.GetString(-1865396802), document.AnnotationOwners[(Int32)annotationRefDescriptorED.AuthorIndex]);
            bwgb.WriteAttributeString(ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865399845), ResourceStrings.GetString(-1865396802), annotationRefDescriptorED.UserInitials);

            // The date is written only when the extra table exists and has an entry for this
            // comment.
            if (document.AnnotationReferenceExtraTable != null && document.AnnotationReferenceExtraTable.Count > i)
                document.AnnotationReferenceExtraTable[i].Date.Convert(new XmlDateWriter(bwgb));

            textLength = bosr(textLength);

            bwgb.WriteEndElement();
            i++;
        }

        bwgb.WriteEndElement();

        bwgb.Flush();
    }

    protected override External.Office.Doc.FieldTable.FieldFlags FindCommentField(Int32 commentTextPos)
    {
        External.Office.Doc.FieldTable.FieldFlags annotationField;
        // Field keys are offsets from the start of the comment subdocument, so the absolute
        // position is rebased first. If no key matches, the method returns null.
        if (borz.FieldTable.CommentDocumentFields.TryGetValue((UInt32)(commentTextPos - borz.FIB.CommentDocumentStart), out annotationField))
            return annotationField;

        return null;
    }
}
