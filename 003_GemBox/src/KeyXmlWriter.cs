/*
 * Writes a signed XML key document to a stream: a root element holding a key-info block, a
 * signature, a certificate and one element per KeyEntry. The signature covers a separate rendering
 * of the same key-info block. That rendering is normalized by TextNormalizer3.apjj, encoded as
 * UTF-8, and signed by the ProtectionProvider with the certificate provider, algorithm name and
 * signing state taken in the constructor. Key info is written twice, once to sign and once into
 * the document, so items.GetItems() must yield the same entries in the same order on each call.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;

internal sealed class KeyXmlWriter
{
    private readonly ItemHolder items;
    private readonly ICertificateProvider certificateProvider;
    private readonly ProtectionProvider protectionProvider;
    private readonly string algorithmName;
    private readonly object signingState;
    public KeyXmlWriter(ItemHolder itemHolder, KeyMaterialSource source)
    {
        items = itemHolder;
        certificateProvider = source.ayxd();
        protectionProvider = source.ayxe();
        algorithmName = source.ayxf();
        signingState = source.ayxg();
    }
    public void WriteTo(Stream stream)
    {
        XmlTextWriter writer = new XmlTextWriter(stream, Encoding.UTF8);
        try
        {
            WriteRoot(writer);
        }
        finally
        {
            writer.Dispose(); 
        } 
    }
    private void WriteRoot(XmlWriter writer)
    {
        writer.WriteStartElement(StringTable.GetLabel(-535777899), StringTable.GetLabel(-535780112));
        writer.WriteAttributeString(StringTable.GetLabel(-535780343), StringTable.GetLabel(-535777915));
        // The in-document key info is written without the extra attribute; the signed copy in
        // ComputeSignature adds it.
        WriteKeyInfo(writer, false);
        WriteSignature(writer);
        WriteCertificate(writer);
        foreach (KeyEntry entry in items.GetItems())
        {
            entry.__ncfdf608a563e7b8aeab9fb55(writer);
        } 
        writer.WriteEndElement();
    }
    private void WriteKeyInfo(XmlWriter writer, bool writeNamespace)
    {
        writer.WriteStartElement(StringTable.GetLabel(-535777865));
        if (writeNamespace)
        {
            writer.WriteAttributeString(StringTable.GetLabel(-535794864), StringTable.GetLabel(-535780112));
        }
        writer.WriteStartElement(StringTable.GetLabel(-535777832));
        writer.WriteAttributeString(StringTable.GetLabel(-535780228), StringTable.GetLabel(-535777851));
        writer.WriteEndElement();
        writer.WriteStartElement(StringTable.GetLabel(-535778037));
        writer.WriteAttributeString(StringTable.GetLabel(-535780228), protectionProvider.__n00e9624266b81abc261401ce(certificateProvider, algorithmName));
        writer.WriteEndElement();
        // Each entry gets one child element inside the key info; the entries also write their own
        // elements later in WriteRoot.
        foreach (KeyEntry entry in items.GetItems())
        {
            WriteKeyEntry(writer, entry);
        }
        writer.WriteEndElement();
    }
    private void WriteKeyEntry(XmlWriter writer, KeyEntry entry)
    {
        writer.WriteStartElement(StringTable.GetLabel(-535780303));
        writer.WriteAttributeString(StringTable.GetLabel(-535777999), entry.__nb2848337394d5609e0db8a1a());
        writer.WriteAttributeString(StringTable.GetLabel(-535780319), entry.__n9e3525f125e5a42995b868f5());
        // The child element's name comes from the algorithm name, and its text is the entry's
        // bytes for that algorithm in Base64.
        XmlElementWriter.brrk(writer, NameEncoder.ania(algorithmName), Convert.ToBase64String(entry.__n8fadbdcaeabeb4bc05e6e880(algorithmName)));
        writer.WriteEndElement();
    }
    private void WriteSignature(XmlWriter writer)
    {
        writer.WriteStartElement(StringTable.GetLabel(-535778004));
        writer.WriteString(ComputeSignature());
        writer.WriteEndElement();
    }
    private void WriteCertificate(XmlWriter writer)
    {
        writer.WriteStartElement(StringTable.GetLabel(-535777967));
        writer.WriteStartElement(StringTable.GetLabel(-535777969));
        writer.WriteStartElement(StringTable.GetLabel(-535777922));
        // The certificate bytes come from aibs() on the provider's result for the certificate
        // provider, written as Base64 three elements deep.
        writer.WriteString(Convert.ToBase64String(protectionProvider.__nb4f6ae776b1c443aaf81f861(certificateProvider).aibs()));
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
    }
    private string ComputeSignature()
    {
        MemoryStream buffer = new MemoryStream();
        try
        {
            // UTF8Encoding(false) emits no byte-order mark, so the buffer holds only the XML text
            // that is then decoded and signed.
            XmlTextWriter writer = new XmlTextWriter(buffer, new UTF8Encoding(false));
            try
            {
                WriteKeyInfo(writer, true);
                // Flush pushes the writer's buffered output into the MemoryStream; without it,
                // ToArray could return incomplete XML.
                writer.Flush();
                string normalized = TextNormalizer3.apjj(Encoding.UTF8.GetString(buffer.ToArray()));
                byte[] data = Encoding.UTF8.GetBytes(normalized);
                return Convert.ToBase64String(protectionProvider.__n19ad0681675eb965d61b78f8(data, certificateProvider, algorithmName, signingState));
            }
            finally
            {
                writer.Dispose(); 
            } 
        }
        finally
        {
            ((IDisposable)buffer).Dispose(); 
        } 
    } 
} 
