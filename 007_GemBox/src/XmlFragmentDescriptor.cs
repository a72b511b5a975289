/*
 * Holds a key, a required value and a callback that writes content to an XmlWriter, each exposed
 * through its own getter.
 */
using System;
using System.Xml;

internal sealed class XmlFragmentDescriptor
{
    private readonly string key;
    private readonly string value;
    private readonly Action<XmlWriter> writer;

    public XmlFragmentDescriptor(string content, string selectedCulture, Action<XmlWriter> contentAction)
    {
        this.key = content;
        // A null selectedCulture throws ArgumentNullException, while content and contentAction may
        // be null.
        this.value = selectedCulture ?? throw new ArgumentNullException();
        this.writer = contentAction;
    }

    public string GetKey()
    {
        return key;
    }

    public string GetValue()
    {
        return value;
    }

    public Action<XmlWriter> GetWriter()
    {
        return writer;
    }
}
