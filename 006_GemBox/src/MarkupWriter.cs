using System.Xml;
using System.Globalization;

/// <summary>
/// A wrapper for chained writes: most methods return this, and null or absent values write nothing.
/// </summary>
internal sealed class MarkupWriter
{
    #region Fields

    readonly XmlTextWriter writer;

    #endregion

    #region Constructors

    public MarkupWriter(XmlTextWriter writer)
    {
        this.writer = writer;
    }

    #endregion

    #region Methods

    /// <summary>
    /// Writes the end element.
    /// </summary>
    public void WriteEndElement()
    {
        this.writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the full end element.
    /// </summary>
    public void WriteFullEndElement()
    {
        this.writer.WriteFullEndElement();
    }

    /// <summary>
    /// Writes the start element.
    /// </summary>
    public MarkupWriter WriteStartElement(string name)
    {
        this.writer.WriteStartElement(name);

        return this;
    }

    /// <summary>
    /// Writes the attribute string.
    /// </summary>
    public MarkupWriter WriteAttributeString(string name, string value)
    {
        // A null value writes no attribute at all, not an empty one.
        if (value != null)
        {
            this.writer.WriteAttributeString(name, value);
        }

        return this;
    }

    /// <summary>
    /// Writes the attribute string.
    /// </summary>
    public MarkupWriter WriteAttributeString(string name, int? value)
    {
        if (value.HasValue)
        {
            // Numbers use the invariant culture so the output does not vary with the current
            // culture.
            this.writer.WriteAttributeString(name, value.Value.ToString(CultureInfo.InvariantCulture));
        }

        return this;
    }

    /// <summary>
    /// Writes the attribute string.
    /// </summary>
    public MarkupWriter WriteAttributeString(string name, bool? value)
    {
        if (value.HasValue)
        {
            this.writer.WriteAttributeString(name, value.Value ? ResourceStrings.GetString(-1865187463) : ResourceStrings.GetString(-1865187501));
        }

        return this;
    }

    /// <summary>
    /// The attribute is written only when condition is true; false and null both skip it.
    /// </summary>
    public MarkupWriter WriteAttributeString(string name, int value, bool? condition)
    {
        if (condition == true)
        {
            this.writer.WriteAttributeString(name, value.ToString(CultureInfo.InvariantCulture));
        }

        return this;
    }

    /// <summary>
    /// A null condition is treated as false, so falseValue is written, and that is skipped when
    /// falseValue is null.
    /// </summary>
    public MarkupWriter WriteAttributeString(string name, string value, bool? condition, string falseValue)
    {
        if (condition == true)
        {
            this.WriteAttributeString(name, value);
        }
        else
        {
            this.WriteAttributeString(name, falseValue);
        }

        return this;
    }

    /// <summary>
    /// Writes the string.
    /// </summary>
    public MarkupWriter WriteString(string text)
    {
        // Empty text writes nothing, so an empty element written through WriteFullElement may be
        // closed in short form.
        if (text != null && text.Length > 0)
        {
            this.writer.WriteString(text);
        }

        return this;
    }

    /// <summary>
    /// Writes the start element and end element immediatelly. 
    /// </summary>
    public void WriteEmptyElement(string name)
    {
        this.WriteStartElement(name).WriteEndElement();
    }

    /// <summary>
    /// Writes the start and full end element immediatelly. 
    /// </summary>
    public void WriteFullEmptyElement(string name)
    {
        // The full end element forces an explicit closing tag even when there is no content.
        this.WriteStartElement(name).WriteFullEndElement();
    }

    /// <summary>
    /// Writes the start element with text node and end element immediatelly. 
    /// </summary>
    public void WriteFullElement(string name, string innerText)
    {
        this.WriteStartElement(name).WriteString(innerText).WriteEndElement();
    }
    #endregion
}
