/*
 * An immutable description of an XML part: its name, a required relative path (null throws
 * ArgumentNullException) and a callback that writes the content. The name and callback are stored
 * as given, null included.
 */
using System;
using System.Xml;
internal sealed class XmlPartDescriptor
{
    private readonly string partName;
    private readonly string relativePath;
    private readonly Action<XmlWriter> writeContent;
    public XmlPartDescriptor(string partName, string relativePath, Action<XmlWriter> writeContent)
    {
        this.partName = partName;
        this.relativePath = (relativePath ?? throw new ArgumentNullException());
        this.writeContent = writeContent;
    }
    public string GetPartName()
    {
        return this.partName;
    }
    public string GetRelativePath()
    {
        return this.relativePath;
    }
    public Action<XmlWriter> GetWriteContent()
    {
        return this.writeContent;
    }
}
