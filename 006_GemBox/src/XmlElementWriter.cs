/// <summary>
/// Base for XML writers that read string and date values from an hxo.hxq by tag and write date
/// elements as UTC text.
/// </summary>
internal abstract class XmlElementWriter : XmlDocumentWriterBase
{
    protected XmlElementWriter(System.Xml.XmlWriter xmlWriter) : base(xmlWriter)
    {
    }

    /// <summary>
    /// Matches U+0001 through U+001F, a range that includes tab, line feed and carriage return.
    /// </summary>
    private static readonly System.Text.RegularExpressions.Regex controlCharacters = new System.Text.RegularExpressions.Regex("[\x0001-\x001F]");

    protected static hxo.hxu GetElement(hxo.hxq home, uint tag)
    {
        if (home == null)
            return null;

        return home.btnr(tag);
    }

    protected static string GetStringValue(hxo.hxq home, uint tag)
    {
        // When no element is found, the null-conditional call skips evaluating home.btnn() and
        // null is returned.
        string text = GetElement(home, tag)?.btny(home.btnn());
        if (text == null)
            return null;

        return EncodeControlCharacters(text);
    }

    protected static System.DateTime? GetDateValue(hxo.hxq home, uint tag)
    {
        hxo.hxu date = GetElement(home, tag);
        // Also returns null when the last entry of btnx is 37 or more.
        if (date == null || date.btnx[date.btnx.Length - 1] >= 37)
            return null;

        return date.btnz();
    }

    protected void WriteDateElement(string prefix, string localName, string ns, System.DateTime value, bool writeType)
    {
        this.writer.WriteStartElement(prefix, localName, ns);
        if (writeType)
        {
            this.writer.WriteAttributeString(null, "type", "http://www.w3.org/2001/XMLSchema-instance", "dcterms:W3CDTF");
        }
        // Local times are converted to UTC before writing.
        this.writer.WriteValue(System.Xml.XmlConvert.ToString(value, System.Xml.XmlDateTimeSerializationMode.Utc));
        this.writer.WriteEndElement();
    }

    private static string EncodeControlCharacters(string text)
    {
        return controlCharacters.Replace(text, delegate (System.Text.RegularExpressions.Match match)
        {
            // Each match becomes _xHHHH_ with four upper-case hex digits; for example, a tab
            // becomes _x0009_.
            return "_x" + ((int)match.Value[0]).ToString("X04", System.Globalization.NumberFormatInfo.InvariantInfo) + "_";
        });
    }
}
