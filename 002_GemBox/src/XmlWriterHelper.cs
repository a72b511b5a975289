/*
 * Wraps an XmlWriter with overloads that write an element or attribute only when a value is
 * present. Each start-element call returns a disposable scope, so a using block writes the
 * matching end tag. Writers created here from a stream or a string builder always have CloseOutput
 * set, disposing the helper disposes the writer, and all value text goes through
 * ObjectAccessors.WriteValue.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using GemBox.Pdf.Content;

sealed class XmlWriterHelper : IDisposable
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly XmlWriter Writer;

    XmlWriterHelper(XmlWriter a)
    {
        this.Writer = a;
    }

    public static XmlWriterHelper Create(XmlWriter a)
    {
        return new XmlWriterHelper(a);
    }

    /// <summary>
    /// A null settings object is replaced by defaults. A caller's settings object is changed in
    /// place, so it keeps CloseOutput set to true afterwards.
    /// </summary>
    static XmlWriterSettings PrepareSettings(XmlWriterSettings a)
    {
        if (a == null)
            a = new XmlWriterSettings();

        a.CloseOutput = true;
        return a;
    }

    static XmlWriter CreateXmlWriter(Stream a, XmlWriterSettings b)
    {
        return XmlWriter.Create(a, PrepareSettings(b));
    }

    public static XmlWriterHelper Create(Stream a, XmlWriterSettings b)
    {
        return new XmlWriterHelper(CreateXmlWriter(a, b));
    }

    static XmlWriter CreateXmlWriter(StringBuilder a, XmlWriterSettings b)
    {
        return XmlWriter.Create(a, PrepareSettings(b));
    }

    public static XmlWriterHelper Create(StringBuilder a, XmlWriterSettings b)
    {
        return new XmlWriterHelper(CreateXmlWriter(a, b));
    }

    /// <summary>
    /// Builds the content of a processing instruction from up to three optional parts, each made of
    /// a resource-string lead-in, the value and a closing resource string. Null or empty strings
    /// and a null flag are left out.
    /// </summary>
    public void WritePseudoAttributes(string a, string b, bool? c)
    {
        var d = new StringBuilder();

        if (!string.IsNullOrEmpty(a))
            d.Append(ResourceStrings.ResolveString(1898114394)).Append(a).Append(ResourceStrings.ResolveString(1898114378));

        if (!string.IsNullOrEmpty(b))
            d.Append(ResourceStrings.ResolveString(1898114371)).Append(b).Append(ResourceStrings.ResolveString(1898114378));

        if (c != null)
            d.Append(ResourceStrings.ResolveString(1898114412)).Append(c.Value ? ResourceStrings.ResolveString(1898114463) : ResourceStrings.ResolveString(1898308205)).Append(ResourceStrings.ResolveString(1898114378));

        // Removes the last character, which comes from the closing string of the final part; when
        // nothing was added, the content stays empty.
        if (d.Length > 0)
            d.Length--;

        this.Writer.WriteProcessingInstruction(ResourceStrings.ResolveString(1898341720), d.ToString());
    }

    /// <summary>
    /// The caller must dispose the returned scope exactly once to close this element.
    /// </summary>
    public ElementScope WriteStartElement(string a, string b, string c)
    {
        this.Writer.WriteStartElement(a, b, c);
        return new ElementScope(this);
    }

    public ElementScope WriteStartElement(string a, string b)
    {
        return this.WriteStartElement(null, a, b);
    }

    public ElementScope WriteStartElement(string a)
    {
        return this.WriteStartElement(a, null);
    }

    /// <summary>
    /// GetDescription fills the prefix position, the label's string conversion the local name, and
    /// GetPrefix the namespace.
    /// </summary>
    public ElementScope WriteStartElement(ObjectLabel a)
    {
        return this.WriteStartElement(a.GetDescription(), (string)a, a.GetPrefix());
    }

    public void WriteElement<T>(string a, string b, string c, T d)
    {
        // A null reference writes nothing, not even an empty element; a value type is never null
        // here, so it is always written.
        if (!ReferenceEquals(d, null))
        {
            using (this.WriteStartElement(a, b, c))
                this.WriteValue(d);
        }
    }

    public void WriteElement<T>(string a, string b, T c)
    {
        this.WriteElement(null, a, b, c);
    }

    public void WriteElement<T>(string a, T b)
    {
        this.WriteElement(a, null, b);
    }

    public void WriteElement<T>(string a, string b, string c, T? d) where T : struct
    {
        // A missing nullable value skips the element entirely.
        if (d != null)
        {
            using (this.WriteStartElement(a, b, c))
                this.WriteValue(d.Value);
        }
    }

    public void WriteElement<T>(string a, string b, T? c) where T : struct
    {
        this.WriteElement(null, a, b, c);
    }

    public void WriteElement<T>(string a, T? b) where T : struct
    {
        this.WriteElement(a, null, b);
    }

    public void WriteEmptyElement(string a, string b, string c)
    {
        // The using block is empty, so the element is ended straight after its start tag.
        using (this.WriteStartElement(a, b, c))
        {

        }
    }

    public void WriteEmptyElement(string a, string b)
    {
        this.WriteEmptyElement(null, a, b);
    }

    public void WriteEmptyElement(string a)
    {
        this.WriteEmptyElement(a, null);
    }

    public void WriteAttribute<T>(string a, string b, string c, T d)
    {
        // A null reference writes no attribute; otherwise the value goes between the start and end
        // of the attribute.
        if (!ReferenceEquals(d, null))
        {
            this.Writer.WriteStartAttribute(a, b, c);
            this.WriteValue(d);
            this.Writer.WriteEndAttribute();
        }
    }

    public void WriteAttribute<T>(string a, string b, T c)
    {
        this.WriteAttribute(null, a, b, c);
    }

    public void WriteAttribute<T>(string a, T b)
    {
        this.WriteAttribute<T>(null, a, null, b);
    }

    public void WriteAttribute<T>(ObjectLabel a, T b)
    {
        this.WriteAttribute(a.GetDescription(), (string)a, a.GetPrefix(), b);
    }

    public void WriteAttribute<T>(string a, string b, string c, T? d) where T : struct
    {
        // A missing nullable value writes no attribute.
        if (d != null)
        {
            this.Writer.WriteStartAttribute(a, b, c);
            this.WriteValue(d.Value);
            this.Writer.WriteEndAttribute();
        }
    }

    public void WriteAttribute<T>(string a, string b, T? c) where T : struct
    {
        this.WriteAttribute(null, a, b, c);
    }

    public void WriteAttribute<T>(string a, T? b) where T : struct
    {
        this.WriteAttribute(null, a, null, b);
    }

    public void WriteValue<T>(T a)
    {
        ObjectAccessors.WriteValue(this, a);
    }

    public void WriteVersionAttribute(string a)
    {
        // Uses the same resource string as the prefix that WritePseudoAttributes uses as its
        // target.
        this.WriteAttribute(ResourceStrings.ResolveString(1898341720), ResourceStrings.ResolveString(1898346274), null, a);
    }

    public void WriteStandaloneAttribute(bool? a)
    {
        // The conditional has type string, so a null flag passes a null string, which the
        // reference check turns into no attribute at all.
        this.WriteAttribute(ResourceStrings.ResolveString(1898341720), ResourceStrings.ResolveString(1898417744), null, a == null ? null : a.Value ? ResourceStrings.ResolveString(1898146547) : ResourceStrings.ResolveString(1898345624));
    }

    public void WriteNamespace(string a, string b)
    {
        this.WriteAttribute(ResourceStrings.ResolveString(1898322649), a, null, b);
    }

    public void WriteXmlnsAttribute(string a)
    {
        this.WriteAttribute(ResourceStrings.ResolveString(1898155837), ResourceStrings.ResolveString(1898343040), ResourceStrings.ResolveString(1898155831), a);
    }

    public string ResolvePrefix(string a)
    {
        // A null or empty namespace returns null without asking the writer.
        return string.IsNullOrEmpty(a) ? null : this.Writer.LookupPrefix(a);
    }

    public void Dispose()
    {
        this.Writer.Dispose();
    }

    internal struct ElementScope : IDisposable
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        readonly XmlWriterHelper owner;

        public ElementScope(XmlWriterHelper a)
        {
            this.owner = a;
        }

        public void Dispose()
        {
            // Ends whichever element is innermost on the writer, so scopes must be disposed in the
            // reverse order of their creation.
            this.owner.Writer.WriteEndElement();
        }
    }
}
