using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;
using GemBox.Email.Mime;
using GemBox.Email.Msg.Properties;
using GemBox.Soap;
internal sealed class XmlManifest : Item
{
    private string m_id;

    private readonly IList<GroupEntry> m_groups = new List<GroupEntry>();

    private readonly IList<XmlFragmentDescriptor> m_items = new List<XmlFragmentDescriptor>();

    public XmlManifest(string id)
    {
        m_id = id;
    }

    public IList<GroupEntry> GetGroups()
    {
        return m_groups;
    }

    public IList<XmlFragmentDescriptor> GetItems()
    {
        return m_items;
    }

    /// <summary>
    /// The manifest counts as enabled once it has at least one group or item.
    /// </summary>
    public bool IsEnabled()
    {
        return GetGroups().Count > 0 || GetItems().Count > 0;
    }

    public string GetFileName()
    {
        return StringPool.GetString(-1530266441);
    }

    public string GetContentType()
    {
        return StringPool.GetString(-1530266394) + m_id;
    }

    public void WriteXml(XmlWriter writer)
    {
        WriteXml(writer, false);
    }

    /// <summary>
    /// Only the hashing path passes true. The hashed text therefore carries the namespace
    /// attribute, while the text written through the public WriteXml does not.
    /// </summary>
    private void WriteXml(XmlWriter writer, bool withNamespace)
    {
        writer.WriteStartElement(StringPool.GetString(-1530266370));
        if (withNamespace)
            writer.WriteAttributeString(StringPool.GetString(-1530266381), StringPool.GetString(-1530266361));

        if (m_id != null)
            writer.WriteAttributeString(StringPool.GetString(-1530266312), m_id);

        // Element order here is part of the text that GetBytes hashes, so reordering these calls
        // changes the hash.
        WriteGroups(writer, GetGroups());
        WriteItems(writer, GetItems());
        writer.WriteEndElement();
    }

    private static void WriteGroups(XmlWriter writer, IList<GroupEntry> groups)
    {
        // An empty collection produces no wrapper element at all, rather than an empty one.
        if (groups.Count == 0)
            return;

        writer.WriteStartElement(StringPool.GetString(-1530266319));
        foreach (GroupEntry group in groups)
            WriteGroup(writer, group);

        writer.WriteEndElement();
    }

    private static void WriteGroup(XmlWriter writer, GroupEntry group)
    {
        writer.WriteStartElement(StringPool.GetString(-1530266304));
        if (group.GetId() != null)
            writer.WriteAttributeString(StringPool.GetString(-1530266288), group.GetId());

        WritePayloads(writer, group.GetPayloads());
        XmlWriterExtensions.WriteElementWithAttribute(writer, group.GetElementName(), group.GetElementValue());
        writer.WriteEndElement();
    }

    private static void WritePayloads(XmlWriter writer, IList<XmlPayload> payloads)
    {
        if (payloads.Count == 0)
            return;

        writer.WriteStartElement(StringPool.GetString(-1530266262));
        foreach (XmlPayload payload in payloads)
        {
            writer.WriteStartElement(StringPool.GetString(-1530266245));
            writer.WriteAttributeString(StringPool.GetString(-1530266229), payload.Text());
            // The optional callback writes extra content inside this payload element; null adds
            // nothing.
            payload.WriteAction()?.Invoke(writer);
            writer.WriteEndElement();
        }

        writer.WriteEndElement();
    }

    private static void WriteItems(XmlWriter writer, IList<XmlFragmentDescriptor> items)
    {
        if (items.Count == 0)
            return;

        writer.WriteStartElement(StringPool.GetString(-1530266213));
        foreach (XmlFragmentDescriptor item in items)
            WriteItem(writer, item);

        writer.WriteEndElement();
    }

    private static void WriteItem(XmlWriter writer, XmlFragmentDescriptor item)
    {
        writer.WriteStartElement(StringPool.GetString(-1530266179));
        if (item.GetKey() != null)
            writer.WriteAttributeString(StringPool.GetString(-1530266312), item.GetKey());

        writer.WriteAttributeString(StringPool.GetString(-1530266171), item.GetValue());
        item.GetWriter()?.Invoke(writer);
        writer.WriteEndElement();
    }

    /// <summary>
    /// The XML is serialized with the namespace, normalized, UTF-8 encoded and then hashed. If
    /// HashAlgorithm.Create does not recognize the name, it returns null and the call throws
    /// NullReferenceException.
    /// </summary>
    public byte[] GetBytes(string hashAlgorithmName)
    {
        return ComputeHash(TextNormalizer.Normalize(GetXmlString()), hashAlgorithmName);
    }

    private string GetXmlString()
    {
        using (var stream = new MemoryStream())
        using (var writer = new XmlTextWriter(stream, new UTF8Encoding(false)))
        {
            WriteXml(writer, true);
            // Flushing pushes the writer's buffered output into the MemoryStream before ToArray
            // reads it.
            writer.Flush();
            return Encoding.UTF8.GetString(stream.ToArray());
        }
    }

    private static byte[] ComputeHash(string text, string hashAlgorithmName)
    {
        HashAlgorithm hashAlgorithm = HashAlgorithm.Create(hashAlgorithmName);
        byte[] data = Encoding.UTF8.GetBytes(text);
        return hashAlgorithm.ComputeHash(data);
    }
}
