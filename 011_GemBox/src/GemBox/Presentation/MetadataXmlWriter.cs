/*
 * Writes a small XML document from values of a cjw.DocumentInfo. It has a root element with one
 * attribute, then up to four child elements in the root's namespace, each left out when its value
 * is null. The XmlWriter is created in the constructor over the stream from context.cbfs(), so
 * each instance writes to that one stream.
 */
using System.Xml;

#pragma warning disable CS0436 // Type conflicts with imported type
#pragma warning disable CS8019 // Suppression is unnecessary.

namespace GemBox.Presentation
{
    sealed class  MetadataXmlWriter : XmlWriterBase , IDocumentWriter<cjw.DocumentInfo>
    {
        cjw.DocumentInfo documentInfo;

        public MetadataXmlWriter(XmlWriterSettings settings, cjw.DocumentInfo info, WriterContext context) : base(XmlWriter.Create(context.cbfs(), settings))
        {
            documentInfo  = info;

        }

        public void Apply(cjw.DocumentInfo document)
        {
            agrx.WriteStartDocument();
            agrx.WriteStartElement(StringLookup.ogo(-1325958045), StringLookup.ogo(-1325958000));
            // This overload takes prefix, local name, namespace and value, and the namespace is
            // passed as null.
            agrx.WriteAttributeString(StringLookup.ogo(-1325957952), StringLookup.ogo(-1325957900), null, StringLookup.ogo(-1325957891));
            string value = null;

            // Keys 7 and 18 are read from the info given to the constructor, while keys 14 and 15
            // are read from the document argument. The two sources are the same only if the caller
            // passes the same object.
            value = bakw(documentInfo, 7);
            if (value != null)
            {
                agrx.WriteElementString(StringLookup.ogo(-1325972704), StringLookup.ogo(-1325958000), value);
            }

            value = bakw(document, 14);
            if (value != null)
            {
                agrx.WriteElementString(StringLookup.ogo(-1325972653), StringLookup.ogo(-1325958000), value);
            }

            value = bakw(document, 15);
            if (value != null)
            {
                agrx.WriteElementString(StringLookup.ogo(-1325972667), StringLookup.ogo(-1325958000), value);
            }

            value = bakw(documentInfo, 18);
            if (value != null)
            {
                agrx.WriteElementString(StringLookup.ogo(-1325972617), StringLookup.ogo(-1325958000), value);
            }

            agrx.WriteEndElement();
            agrx.WriteEndDocument();
            // Flushing pushes the buffered output to the underlying stream before Apply returns.
            agrx.Flush();
        }
    }
}
