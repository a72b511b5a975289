/*
 * A base for XML writers that pull values from property set sections. In string values, each regex
 * match is replaced by an escape built from the code of its first character. Dates are filtered
 * and then written as elements in UTC form. GetNode accepts a null section, so missing data yields
 * null rather than an exception.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Xml;

internal abstract class XmlValueWriterBase : XmlWriterBase
{
    private static readonly Regex invalidCharsPattern = new Regex(StringTable.GetString(-1060680744));

    protected XmlValueWriterBase(XmlWriter writer) : base(writer)
    {
    }

    protected static PropertySetStream.PropertyValue GetNode(PropertySetStream.PropertySection section, uint id)
    {
        if (section == null)
        {
            return null;
        }
        return section.GetProperty(id);
    }

    protected static string GetStringValue(PropertySetStream.PropertySection section, uint id)
    {
        // If section is null, GetNode returns null and the ?. skips the rest of the call, so
        // section.GetEncoding() is never evaluated.
        string value = GetNode(section, id)?.GetString(section.GetEncoding());
        if (value == null)
        {
            return null;
        }
        return EscapeInvalidChars(value);
    }

    protected static DateTime? GetDateValue(PropertySetStream.PropertySection section, uint id)
    {
        PropertySetStream.PropertyValue value = GetNode(section, id);
        // The check reads the last byte of Data, so it relies on Data being non-empty.
        if (value == null || value.Data[value.Data.Length - 1] >= 37)
        {
            return null;
        }
        return value.ToDateTime();
    }

    protected void WriteDateElement(string prefix, string localName, string ns, DateTime value, bool writeType)
    {
        Writer.WriteStartElement(prefix, localName, ns);
        if (writeType)
        {
            Writer.WriteAttributeString(StringTable.GetString(-1060681277), StringTable.GetString(-1060680897), StringTable.GetString(-1060681259), StringTable.GetString(-1060680910));
        }
        // XmlConvert writes the time in UTC form, converting a local DateTime before formatting
        // it.
        Writer.WriteValue(XmlConvert.ToString(value, XmlDateTimeSerializationMode.Utc));
        Writer.WriteEndElement();
    }

    private static string EscapeInvalidChars(string text)
    {
        return invalidCharsPattern.Replace(text, EscapeMatch);
    }

    private static string EscapeMatch(Match match)
    {
        string prefix = StringTable.GetString(-1060680754);
        // Only the first character of each match is encoded, so a match of several characters
        // becomes a single escape.
        int code = match.Value[0];
        return prefix + code.ToString(StringTable.GetString(-1060680761), NumberFormatInfo.InvariantInfo) + StringTable.GetString(-1060646714);
    }
}
