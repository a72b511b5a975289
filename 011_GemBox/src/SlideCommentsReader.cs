internal sealed partial class SlideCommentsReader : PresentationPartBase
{
    public SlideCommentsReader(PackageReaderContext context, PackagePart part, GemBox.Presentation.Slide slide)
        : base(context, part)
    {
        // The slide is reported as the owner of the comments read from this part.
        this.slide = slide;
    }

    public override object GetOwner()
    {
        return slide;
    }

    protected override void ReadContent(XmlElementReader reader)
    {
        ReadCommentList(reader);
    }

    private void ReadCommentList(XmlElementReader reader)
    {
        using (var children = reader.GetChildElements())
        {
            while (children.MoveNext())
            {
                XmlElementReader child = children.Current;
                // A child is read as a comment only when both its namespace and its local name
                // match; all other children are skipped.
                if (child.GetName().GetNamespace() == StringLookup.Get(-1325971610) &&
                    child.GetName().GetLocalName() == StringLookup.Get(-1326146800))
                {
                    ReadComment(child);
                }
            }
        }
    }

    private static void ReadPosition(XmlElementReader element, out GemBox.Presentation.Length x, out GemBox.Presentation.Length y)
    {
        // Each coordinate stays zero when its attribute is absent.
        x = (GemBox.Presentation.Length)0d;
        y = (GemBox.Presentation.Length)0d;
        using (var attributes = element.GetAttributes().GetEnumerator())
        {
            while (attributes.MoveNext())
            {
                var attribute = attributes.Current;
                var name = attribute.GetName();
                // Only attributes without a namespace are considered.
                if (name.GetNamespace() != null)
                {
                    continue;
                }
                string localName = name.GetLocalName();
                // A later attribute with the same name overwrites the earlier value, and
                // unrecognized names are ignored.
                if (localName == StringLookup.Get(-1326010871))
                {
                    x = LengthParser.Parse(attribute.GetValue());
                }
                else if (localName == StringLookup.Get(-1326020764))
                {
                    y = LengthParser.Parse(attribute.GetValue());
                }
            }
        }
    }
}
