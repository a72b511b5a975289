/*
 * Writes an XML document holding a header block, an encrypted copy of that header, the certificate
 * and each item's own output. The constructor captures the item container, plus the certificate
 * source, crypto provider, algorithm name and state from the options. The header records the
 * algorithm and, for each item, its identifier, description and encrypted key. GetEncryptedContent
 * renders the header again into memory with a namespace attribute, normalizes the text and
 * encrypts its UTF-8 bytes.
 */
using System;
using System.Text;
using System.Xml;

sealed class ProtectedXmlWriter
{
    private readonly ItemContainer items;
    private readonly ICertificateSource certificateSource;
    private readonly CryptoProvider cryptoProvider;
    private readonly string algorithmName;
    private readonly object state;

    public ProtectedXmlWriter(ItemContainer document, CallContext options)
    {
        items = document;
        certificateSource = options.GetDefinition();
        cryptoProvider = options.GetRuntime();
        algorithmName = options.GetName();
        state = options.GetValue();
    }

    public void Save(System.IO.Stream output)
    {
        // Disposing the XmlTextWriter also closes the output stream.
        using (var writer = new XmlTextWriter(output, Encoding.UTF8))
            WriteDocument(writer);
    }

    private void WriteDocument(XmlWriter writer)
    {
        writer.WriteStartElement(StringPool.GetString(-1530279972), StringPool.GetString(-1530266361));
        writer.WriteAttributeString(StringPool.GetString(-1530266312), StringPool.GetString(-1530279956));
        // The header is written here in readable form, and again inside the encrypted data that
        // follows.
        WriteHeader(writer, false);
        WriteEncryptedData(writer);
        WriteCertificate(writer);
        foreach (var recipient in items.GetItems())
            recipient.Write(writer);
        writer.WriteEndElement();
    }

    private void WriteHeader(XmlWriter writer, bool includeNamespace)
    {
        writer.WriteStartElement(StringPool.GetString(-1530279938));

        // Only the encrypted copy adds this attribute, since that copy is written without the
        // enclosing root element.
        if (includeNamespace)
            writer.WriteAttributeString(StringPool.GetString(-1530266381), StringPool.GetString(-1530266361));

        writer.WriteStartElement(StringPool.GetString(-1530280945));
        writer.WriteAttributeString(StringPool.GetString(-1530266229), StringPool.GetString(-1530280916));
        writer.WriteEndElement();

        writer.WriteStartElement(StringPool.GetString(-1530280870));
        writer.WriteAttributeString(StringPool.GetString(-1530266229), cryptoProvider.GetAlgorithmValue(certificateSource, algorithmName));
        writer.WriteEndElement();

        foreach (var recipient in items.GetItems())
            WriteRecipient(writer, recipient);

        writer.WriteEndElement();
    }

    private void WriteRecipient(XmlWriter writer, Item recipient)
    {
        writer.WriteStartElement(StringPool.GetString(-1530266304));
        writer.WriteAttributeString(StringPool.GetString(-1530280864), recipient.GetIdentifier());
        writer.WriteAttributeString(StringPool.GetString(-1530266288), recipient.GetDescription());
        // The element name is derived from the algorithm value. Its content is the base64 form of
        // the item's key encrypted for that algorithm.
        XmlWriterExtensions.WriteElementWithAttribute(writer, OidNames.GetAlgorithmNameFromValue(algorithmName), Convert.ToBase64String(recipient.GetEncryptedKey(algorithmName)));
        writer.WriteEndElement();
    }

    private void WriteEncryptedData(XmlWriter writer)
    {
        writer.WriteStartElement(StringPool.GetString(-1530280837));
        writer.WriteString(GetEncryptedContent());
        writer.WriteEndElement();
    }

    private void WriteCertificate(XmlWriter writer)
    {
        writer.WriteStartElement(StringPool.GetString(-1530280832));
        writer.WriteStartElement(StringPool.GetString(-1530280810));
        writer.WriteStartElement(StringPool.GetString(-1530280795));
        // Only the certificate's raw bytes are written, base64-encoded and nested three elements
        // deep.
        writer.WriteString(Convert.ToBase64String(cryptoProvider.GetCertificate(certificateSource).GetRawData()));
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    private string GetEncryptedContent()
    {
        using (var stream = new System.IO.MemoryStream())
        using (var writer = new XmlTextWriter(stream, new UTF8Encoding(false)))
        {
            WriteHeader(writer, true);
            // Flush pushes buffered text into the MemoryStream before ToArray reads it. Without
            // it, the array could be empty or cut short.
            writer.Flush();

            // Encryption works on the normalized text, not the raw writer output.
            var xml = TextNormalizer.Normalize(Encoding.UTF8.GetString(stream.ToArray()));
            var xmlDataBytes = Encoding.UTF8.GetBytes(xml);
            return Convert.ToBase64String(cryptoProvider.Encrypt(xmlDataBytes, certificateSource, algorithmName, state));
        }
    }
}
