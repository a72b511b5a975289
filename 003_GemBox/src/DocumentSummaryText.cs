/*
 * Renders the OLE property sets of a POIFS-based document as text, one "name = value" line per
 * property, each ending in CRLF. The constructors that take a file system or a stream wrap it in a
 * PoifsDocument, and the inherited document feeds every text method. GetAllText joins the summary
 * information set (GetDocumentText) with the document summary information set and its custom
 * properties (GetSummaryText). A null document gives empty strings.
 */
using System;
using System.Text;
using System.Globalization;

internal sealed class DocumentSummaryText : SummaryBase
{
    public DocumentSummaryText(SummaryBase source) : base(source)
    {
    }
    public DocumentSummaryText(External.NPOI.POIDocument document) : base(document)
    {
    }
    public DocumentSummaryText(External.NPOI.POIFS.FileSystem.POIFSFileSystem fileSystem) : base(new PoifsDocument(fileSystem))
    {
    }
    public DocumentSummaryText(DocumentStream2 stream) : base(new PoifsDocument(stream))
    {
    }
    public string GetSummaryText()
    {
        if (document == null)
        {
            return string.Empty;
        }
        var summary = document.GetDocumentSummaryInformation();
        StringBuilder builder = new StringBuilder();
        builder.Append(FormatProperties(summary));
        // Custom properties are appended after the standard ones. A null summary skips them, just
        // as FormatProperties already returned empty for it.
        CustomPropertyMap customProperties = summary == null ? null : summary.GetCustomProperties();
        if (customProperties != null)
        {
            var names = customProperties.GetNames().GetEnumerator();
            while (names.MoveNext())
            {
                string name = names.Current.ToString();
                string value = DocumentSummaryText.SummaryPropertyBase.FormatValue(customProperties[name]);
                builder.Append(name + " = " + value + "\r\n");
            }
        }
        return builder.ToString();
    }
    public string GetDocumentText()
    {
        if (document == null)
        {
            return string.Empty;
        }
        return FormatProperties(document.GetSummaryInformation());
    }
    private static string FormatProperties(External.NPOI.HPSF.SpecialPropertySet propertySet)
    {
        if (propertySet == null)
        {
            return string.Empty;
        }
        StringBuilder builder = new StringBuilder();
        var names = propertySet.GetPropertyNames();
        var properties = propertySet.GetProperties();
        for (int i = 0; i < properties.Length; i++)
        {
            // The property id, in the invariant culture, is the fallback name, and a name mapped
            // by the set replaces it. For example, id 2 with no mapping prints as "2 = value".
            string name = properties[i].GetId().ToString(CultureInfo.InvariantCulture);
            var mappedName = names.Get(properties[i].GetId());
            if (mappedName != null)
            {
                name = mappedName.ToString();
            }
            string value = DocumentSummaryText.SummaryPropertyBase.FormatValue(properties[i].GetPayload());
            builder.Append(name + " = " + value + "\r\n");
        }
        return builder.ToString();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override string GetAllText()
    {
        return GetDocumentText() + GetSummaryText();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override SummaryBase Detach()
    {
        throw new InvalidOperationException("External.NPOI POIFS FileSystem was null");
    }
    /// <summary>
    /// Gives access to FormatValue as a static helper, and its constructor passes a null property
    /// set to the base.
    /// </summary>
    internal abstract class SummaryPropertyBase : External.NPOI.HPSF.SpecialPropertySet
    {
        public SummaryPropertyBase() : base((External.NPOI.HPSF.MutablePropertySet)null)
        {
        }
        public static string FormatValue(object value)
        {
            // A null value becomes the literal text "null", and any other value goes to the
            // library's property string conversion.
            if (value == null)
            {
                return "null";
            }
            return External.NPOI.HPSF.SpecialPropertySet.GetPropertyStringValue(value);
        }
    }
}
