/*
 * Builds an XML element for an entry with an optional id, a section of references with their
 * transforms and digests, and a section of properties, and can hash that XML. Both sections are
 * skipped when they are empty. Transforms and properties can add their own content through
 * optional write actions. ComputeDigest serializes through GetXml with the namespace attribute
 * included, passes the text through TextCleaner, encodes it as UTF-8 and hashes it with the
 * algorithm the caller names.
 */
using System.Collections.Generic;

using System.IO;

using System.Text;
using System.Runtime.CompilerServices;

internal sealed class ManifestEntry : ManifestPart
{
    private string id;
    private readonly System.Collections.Generic.IList<ManifestReference> entries = new System.Collections.Generic.List<ManifestReference>();
    private readonly System.Collections.Generic.IList<ManifestProperty> relations = new System.Collections.Generic.List<ManifestProperty>();

    public ManifestEntry(string id)
    {
        this.id = id;
    }

    public System.Collections.Generic.IList<ManifestReference> GetEntries()
    {
        return entries;
    }

    public System.Collections.Generic.IList<ManifestProperty> GetRelations()
    {
        return relations;
    }

    /// <summary>
    /// True when at least one reference or property has been added; the id alone does not count.
    /// </summary>
    [SpecialName]
    public bool HasContent()
    {
        return GetEntries().Count > 0 || GetRelations().Count > 0;
    }

    [SpecialName]
    public string ElementName()
    {
        return ResourceStrings.GetString(-1865309246);
    }

    [SpecialName]
    public string DisplayName()
    {
        return ResourceStrings.GetString(-1865220759) + id;
    }

    /// <summary>
    /// Omits the namespace attribute, which only the digest path writes, so the hashed XML can
    /// differ from what this method writes.
    /// </summary>
    public void WriteTo(System.Xml.XmlWriter writer)
    {
        WriteTo(writer, false);
    }

    /// <summary>
    /// Child sections come after the attributes because XmlWriter accepts attributes only before
    /// any child content of the open element.
    /// </summary>
    private void WriteTo(System.Xml.XmlWriter writer, bool includeNamespace)
    {
        writer.WriteStartElement(ResourceStrings.GetString(-1865309677));
        if (includeNamespace)
        {
            writer.WriteAttributeString(ResourceStrings.GetString(-1865215691), ResourceStrings.GetString(-1865309690));
        }
        if (id != null)
        {
            writer.WriteAttributeString(ResourceStrings.GetString(-1865392058), id);
        }

        WriteReferences(writer, GetEntries());
        WriteProperties(writer, GetRelations());
        writer.WriteEndElement();
    }

    private static void WriteReferences(System.Xml.XmlWriter writer, System.Collections.Generic.IList<ManifestReference> references)
    {
        if (references.Count == 0)
        {
            return;
        }

        writer.WriteStartElement(ResourceStrings.GetString(-1865309587));
        foreach (ManifestReference reference in references)
        {
            WriteReference(writer, reference);
        }

        writer.WriteEndElement();

    }

    /// <summary>
    /// Transforms are written before the digest element, so that order is fixed both in the output
    /// and in the hashed text.
    /// </summary>
    private static void WriteReference(System.Xml.XmlWriter writer, ManifestReference reference)
    {
        writer.WriteStartElement(ResourceStrings.GetString(-1865309602));
        if (reference.GetUri() != null)
        {
            writer.WriteAttributeString(ResourceStrings.GetString(-1865309618), reference.GetUri());
        }

        WriteTransforms(writer, reference.GetTransforms());
        XmlWriterExtensions.WriteAttributeElement(writer, reference.GetDigestMethod(), reference.GetDigestValue());
        writer.WriteEndElement();

    }

    private static void WriteTransforms(System.Xml.XmlWriter writer, System.Collections.Generic.IList<XmlFragment> transforms)
    {
        if (transforms.Count == 0)
        {
            return;
        }

        writer.WriteStartElement(ResourceStrings.GetString(-1865309516));
        foreach (XmlFragment transform in transforms)
        {
            writer.WriteStartElement(ResourceStrings.GetString(-1865309533));
            writer.WriteAttributeString(ResourceStrings.GetString(-1865309549), transform.GetName());
            // A transform without a write action produces an element that carries only its name
            // attribute.
            transform.GetWriteAction()?.Invoke(writer);
            writer.WriteEndElement();
        }

        writer.WriteEndElement();

    }

    private static void WriteProperties(System.Xml.XmlWriter writer, System.Collections.Generic.IList<ManifestProperty> properties)
    {
        if (properties.Count == 0)
        {
            return;
        }

        writer.WriteStartElement(ResourceStrings.GetString(-1865309565));
        foreach (ManifestProperty property in properties)
        {
            WriteProperty(writer, property);
        }

        writer.WriteEndElement();

    }

    private static void WriteProperty(System.Xml.XmlWriter writer, ManifestProperty property)
    {
        writer.WriteStartElement(ResourceStrings.GetString(-1865309447));
        if (property.GetId() != null)
        {
            writer.WriteAttributeString(ResourceStrings.GetString(-1865392058), property.GetId());
        }

        writer.WriteAttributeString(ResourceStrings.GetString(-1865389440), property.GetTarget());
        // Runs after the id and target attributes are written, so the action may add more
        // attributes or child content to this element.
        property.GetWriteAction()?.Invoke(writer);
        writer.WriteEndElement();

    }

    public byte[] ComputeDigest(string algorithmName)
    {
        return ComputeHash(TextCleaner.Clean(GetXml()), algorithmName);
    }

    private string GetXml()
    {
        // The encoder is built with false so that no byte order mark is emitted; otherwise the
        // decoded string would begin with that mark and change the hash.
        using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
        {
            using (System.Xml.XmlTextWriter writer = new System.Xml.XmlTextWriter(stream, new System.Text.UTF8Encoding(false)))
            {
                WriteTo(writer, true);
                // Flush pushes buffered output into the stream before ToArray reads it; without it
                // the array could be incomplete.
                writer.Flush();
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }
    }

    private static byte[] ComputeHash(string text, string algorithmName)
    {
        // The name is resolved by the framework's hash algorithm factory, and the input is always
        // UTF-8 encoded before hashing.
        System.Security.Cryptography.HashAlgorithm algorithm = System.Security.Cryptography.HashAlgorithm.Create(algorithmName);
        byte[] data = System.Text.Encoding.UTF8.GetBytes(text);

        return algorithm.ComputeHash(data);
    }
}
