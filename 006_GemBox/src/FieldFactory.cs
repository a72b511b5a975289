/*
 * Turns an XML element that describes a document field into a GemBox.Document.Field. BuildField
 * compares the element name with a fixed series of resource strings and hands the reader to a
 * helper chosen for that field kind. Most helpers scan the element's attributes to build the
 * field's instruction text, passing unrecognized keys to DocumentExtensions6.Touch. They then call
 * ReadTextContent for the result text and finish in CreateField, which binds the field to the
 * resolver's document.
 */
using System;

using GemBox.Document;

internal static partial class FieldFactory
{
    /// <summary>
    /// A null or empty result text produces a field whose result is an empty element array rather
    /// than an empty string, so a field element with no text content yields a field with no result
    /// content. The instruction text is passed through unchanged and may be null, since several
    /// callers supply null.
    /// </summary>
    private static GemBox.Document.Field CreateField(StyleResolver2 resolver, GemBox.Document.FieldType fieldType, string instructionText, string resultText)
    {
        if (!string.IsNullOrEmpty(resultText))
            return new GemBox.Document.Field(resolver.GetDocument(), fieldType, instructionText, resultText);
        else
            return new GemBox.Document.Field(resolver.GetDocument(), fieldType, instructionText, Array.Empty<GemBox.Document.Element>());
    }

    /// <summary>
    /// Used for field kinds whose instruction is fixed by the caller. No attributes are examined,
    /// so the element's text content is the only input taken from the reader.
    /// </summary>
    private static GemBox.Document.Field CreateSimpleField(XmlElementReader reader, StyleResolver2 resolver, GemBox.Document.FieldType fieldType, string instructionText)
    {
        var text = reader.ReadTextContent();
        return CreateField(resolver, fieldType, instructionText, text);
    }

    /// <summary>
    /// Builds the instruction from a single numbering-format attribute. If that attribute is
    /// absent, or ConvertNumberingFormatCode returns null for its value, numberFormat stays null
    /// and the field gets no instruction. Otherwise the converted code is appended to a fixed
    /// prefix.
    /// </summary>
    private static GemBox.Document.Field CreateNumberedField(XmlElementReader reader, StyleResolver2 resolver, GemBox.Document.FieldType fieldType)
    {
        string numberFormat = null;
        foreach (var attribute in reader.GetAttributes())
        {
            if (attribute.Key == ResourceStrings.GetString(-1864977224))
            {
                numberFormat = DocumentConverters.ConvertNumberingFormatCode(attribute.Value);
                if (numberFormat != null)
                    numberFormat = ResourceStrings.GetString(-1864986124) + numberFormat;
            }
            else
                DocumentExtensions6.Touch(attribute.Key);
        }

        var text = reader.ReadTextContent();
        return CreateField(resolver, fieldType, numberFormat, text);
    }

    /// <summary>
    /// The field type defaults to PageRef and stays PageRef when no format attribute is present.
    /// One attribute supplies the reference name and another supplies the format that can switch
    /// the type to Ref.
    /// </summary>
    private static GemBox.Document.Field CreateReferenceField(XmlElementReader reader, StyleResolver2 resolver)
    {
        string referenceName = null;
        string fieldSwitch = null;
        var fieldType = GemBox.Document.FieldType.PageRef;
        foreach (var attribute in reader.GetAttributes())
        {
            if (attribute.Key == ResourceStrings.GetString(-1864986146))
            {
                referenceName = attribute.Value;
                continue;
            }

            if (attribute.Key != ResourceStrings.GetString(-1864986166))
            {
                DocumentExtensions6.Touch(attribute.Key);
                continue;
            }

            // Two recognized format values map to Ref. One explicit value and every unrecognized
            // value map to PageRef.
            var format = attribute.Value;
            if (format == ResourceStrings.GetString(-1865398442))
                fieldType = GemBox.Document.FieldType.PageRef;
            else if (format == ResourceStrings.GetString(-1865295538))
                fieldType = GemBox.Document.FieldType.Ref;
            else if (format == ResourceStrings.GetString(-1865258864))
                fieldType = GemBox.Document.FieldType.Ref;
            else
                fieldType = GemBox.Document.FieldType.PageRef;

            // Only the first of the two Ref-producing values adds a switch. The second gives a Ref
            // field with no switch.
            if (fieldType == GemBox.Document.FieldType.Ref)
            {
                if (attribute.Value == ResourceStrings.GetString(-1865295538))
                    fieldSwitch = ResourceStrings.GetString(-1864986578);
            }
        }

        var text = reader.ReadTextContent();
        // With no switch, the instruction is just the reference name, which may be null. Otherwise
        // it is name + separator + switch. If the name attribute was missing, C# concatenation
        // treats the null as empty, so the instruction starts with the separator.
        fieldSwitch = fieldSwitch == null ? referenceName : referenceName + ResourceStrings.GetString(-1865220374) + fieldSwitch;
        return CreateField(resolver, fieldType, fieldSwitch, text);
    }

    /// <summary>
    /// The merge field name comes from one attribute. Without that attribute the field is created
    /// with a null instruction.
    /// </summary>
    private static GemBox.Document.Field CreateMergeField(XmlElementReader reader, StyleResolver2 resolver)
    {
        string fieldName = null;
        foreach (var attribute in reader.GetAttributes())
        {
            if (attribute.Key == ResourceStrings.GetString(-1864986603))
                fieldName = attribute.Value;
            else
                DocumentExtensions6.Touch(attribute.Key);
        }

        var text = reader.ReadTextContent();
        return CreateField(resolver, GemBox.Document.FieldType.MergeField, fieldName, text);
    }

    private static GemBox.Document.Field CreateFileNameField(XmlElementReader reader, StyleResolver2 resolver)
    {
        // Starts as an empty string rather than null, so a FileName field without the display
        // attribute still gets a non-null instruction.
        string instructionText = string.Empty;
        foreach (var attribute in reader.GetAttributes())
        {
            if (attribute.Key == ResourceStrings.GetString(-1864986610))
            {
                var display = attribute.Value;
                string displaySwitch;
                // Only one recognized display value produces a switch. The other recognized value
                // and any unknown value both leave the instruction empty.
                if (display == ResourceStrings.GetString(-1864986501))
                    displaySwitch = string.Empty;
                else if (display == ResourceStrings.GetString(-1865192002))
                    displaySwitch = ResourceStrings.GetString(-1864986578);
                else
                    displaySwitch = string.Empty;

                instructionText = displaySwitch;
            }
            else
                DocumentExtensions6.Touch(attribute.Key);
        }

        var text2 = reader.ReadTextContent();
        return CreateField(resolver, GemBox.Document.FieldType.FileName, instructionText, text2);
    }

    /// <summary>
    /// Attributes other than the style name are ignored here without being passed to Touch. The
    /// field is created with type DocProperty.
    /// </summary>
    private static GemBox.Document.Field CreateStyleRefField(XmlElementReader reader, StyleResolver2 resolver)
    {
        string styleName = null;
        foreach (var attribute in reader.GetAttributes())
        {
            if (attribute.Key == ResourceStrings.GetString(-1864973234))
                styleName = attribute.Value;
        }

        // If the style-name attribute is absent, styleName is null, and the instruction is just
        // the fixed prefix and suffix with nothing between them.
        var instructionText = ResourceStrings.GetString(-1865220860) + styleName + ResourceStrings.GetString(-1865335400);
        var text = reader.ReadTextContent();
        return CreateField(resolver, GemBox.Document.FieldType.DocProperty, instructionText, text);
    }

    /// <summary>
    /// Returns null when elementName is null or matches none of the known names, so callers must
    /// handle a null field. Names are tested in order and the first match wins. Some kinds are
    /// routed to CreateFormattedField with only their field type.
    /// </summary>
    public static GemBox.Document.Field BuildField(XmlElementReader reader, StyleResolver2 resolver, string elementName)
    {
        if (elementName == null)
            return null;

        if (elementName == ResourceStrings.GetString(-1864986542))
            return CreateReferenceField(reader, resolver);
        if (elementName == ResourceStrings.GetString(-1864986550))
            return CreateStyleRefField(reader, resolver);
        // This name and the one tested two lines below both produce DocProperty fields. They
        // differ only in the fixed instruction string passed in.
        if (elementName == ResourceStrings.GetString(-1864986462))
            return CreateSimpleField(reader, resolver, GemBox.Document.FieldType.DocProperty, ResourceStrings.GetString(-1865396741));
        if (elementName == ResourceStrings.GetString(-1864986489))
            return CreateSimpleField(reader, resolver, GemBox.Document.FieldType.Author, null);
        if (elementName == ResourceStrings.GetString(-1864986372))
            return CreateSimpleField(reader, resolver, GemBox.Document.FieldType.DocProperty, ResourceStrings.GetString(-1865397209));
        if (elementName == ResourceStrings.GetString(-1864986415))
            return CreateFormattedField(reader, resolver, GemBox.Document.FieldType.CreateDate);
        if (elementName == ResourceStrings.GetString(-1864986424))
            return CreateFormattedField(reader, resolver, GemBox.Document.FieldType.Next);
        if (elementName == ResourceStrings.GetString(-1864984785))
            return CreateSimpleField(reader, resolver, GemBox.Document.FieldType.Template, null);
        if (elementName == ResourceStrings.GetString(-1864984826))
            return CreateSimpleField(reader, resolver, GemBox.Document.FieldType.LastSavedBy, null);
        if (elementName == ResourceStrings.GetString(-1864984717))
            return CreateSimpleField(reader, resolver, GemBox.Document.FieldType.Subject, null);
        if (elementName == ResourceStrings.GetString(-1864984736))
            return CreateMergeField(reader, resolver);
        if (elementName == ResourceStrings.GetString(-1864984764))
            return CreateSimpleField(reader, resolver, GemBox.Document.FieldType.EditTime, null);
        if (elementName == ResourceStrings.GetString(-1864984695))
            return CreateSimpleField(reader, resolver, GemBox.Document.FieldType.Comments, null);
        // Page, NumPages and NumWords go through CreateNumberedField, so their instruction depends
        // on the numbering-format attribute.
        if (elementName == ResourceStrings.GetString(-1864984606))
            return CreateNumberedField(reader, resolver, GemBox.Document.FieldType.Page);
        if (elementName == ResourceStrings.GetString(-1864984965))
            return CreateNumberedField(reader, resolver, GemBox.Document.FieldType.NumPages);
        if (elementName == ResourceStrings.GetString(-1864985003))
            return CreateFormattedField(reader, resolver, GemBox.Document.FieldType.PrintDate);
        if (elementName == ResourceStrings.GetString(-1864985009))
            return CreateNumberedField(reader, resolver, GemBox.Document.FieldType.NumWords);
        if (elementName == ResourceStrings.GetString(-1864984648))
            return CreateFormattedField(reader, resolver, GemBox.Document.FieldType.MergeRec);
        if (elementName == ResourceStrings.GetString(-1864984679))
            return CreateFormattedField(reader, resolver, GemBox.Document.FieldType.Date);
        if (elementName == ResourceStrings.GetString(-1864984613))
            return CreateSimpleField(reader, resolver, GemBox.Document.FieldType.RevNum, null);
        if (elementName == ResourceStrings.GetString(-1864985039))
            return CreateFileNameField(reader, resolver);
        if (elementName == ResourceStrings.GetString(-1864985044))
            return CreateSimpleField(reader, resolver, GemBox.Document.FieldType.Keywords, null);
        if (elementName == ResourceStrings.GetString(-1864985064))
            return CreateFormattedField(reader, resolver, GemBox.Document.FieldType.SaveDate);
        if (elementName == ResourceStrings.GetString(-1864984903))
            return CreateSimpleField(reader, resolver, GemBox.Document.FieldType.Title, null);

        // On this path the reader's text content is not read by this method.
        return null;
    }
}
