/*
 * Turns a document into one XML file that holds its DOCX package. The document is first saved as
 * DOCX into memory, then each package entry becomes an element under a single root. Entries whose
 * description ends with a set suffix are embedded as XML text; the rest become base64 text in
 * 76-character lines. Only ImageDpi is carried over from the XML save options.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Text;
using GemBox.Document;

internal sealed class DocxWriter
{
    public static void SaveAsDocx(DocumentModel source, Stream destination, XmlSaveOptions options)
    {
        var tempStream = new MemoryStream();
        try
        {
            source.Save(tempStream, CreateDocxSaveOptions(options));
            // Writing leaves Position at the end, so it is reset to 0 before the package reader
            // reads from the start.
            tempStream.Position = 0;

            WritePackage(tempStream, destination);
        }
        finally
        {
            ((IDisposable)tempStream).Dispose();
        }
    }

    private static void WritePackage(Stream docx, Stream xml)
    {
        var writer = new XmlContentWriter(xml, ResourceStrings.GetString(-1865336847));

        writer.StartElement(ResourceStrings.GetString(-1865336857));
        writer.WriteAttribute(ResourceStrings.GetString(-1865336875), ResourceStrings.GetString(-1865336891));

        // Entries are visited in the order cvee() yields them, and each becomes one child element
        // of the root.
        using (var reader = new dje_zPKHHZGW9ZFSF7LB3JY3N6UR6J5UA_ejd(docx, (GemBox.IProgressTracker)null, false, (string)null))
        {
            foreach (var entry in reader.cvee())
            {
                if (entry.GetDescription().EndsWith(ResourceStrings.GetString(-1865388686), StringComparison.Ordinal))
                {
                    WriteXmlPart(writer, entry);
                }
                else
                {
                    WriteBinaryPart(writer, entry);
                }
            }
        }

        // Closes the root opened above and flushes, so the content reaches the destination stream
        // before the method returns.
        writer.EndElement();
        writer.Flush();
    }

    private static void WriteXmlPart(XmlContentWriter writer, ResourceEntry e)
    {
        // Write XML part.
        writer.StartElement(ResourceStrings.GetString(-1865337317));
        writer.WriteAttribute(ResourceStrings.GetString(-1865337332), e.__nc642ffeab99186602cc3bc47());
        writer.WriteAttribute(ResourceStrings.GetString(-1865337219), e.GetDescription());

        writer.StartElement(ResourceStrings.GetString(-1865337257));

        string xmlData;
        using (var sr = new StreamReader(e.GetStream(), Encoding.UTF8))
        {
            xmlData = sr.ReadToEnd();
        }

        // If the text begins with the resource prefix, everything through the first '>' is
        // removed, so that header is not written inside the element; for instance, a matching "<h
        // x><a/>" is written as "<a/>".
        if (xmlData.StartsWith(ResourceStrings.GetString(-1865337275), StringComparison.Ordinal))
        {
            xmlData = xmlData.Substring(xmlData.IndexOf('>') + 1);
        }
        writer.WriteRawContent(xmlData);

        writer.EndElement();
        // The two EndElement calls close the inner element first, then the outer one.
        writer.EndElement();
    }

    private static void WriteBinaryPart(XmlContentWriter writer, ResourceEntry e)
    {
        // Write binary part.
        writer.StartElement(ResourceStrings.GetString(-1865337317));
        writer.WriteAttribute(ResourceStrings.GetString(-1865337332), e.__nc642ffeab99186602cc3bc47());
        writer.WriteAttribute(ResourceStrings.GetString(-1865337219), e.GetDescription());
        writer.WriteAttribute(ResourceStrings.GetString(-1865337268), ResourceStrings.GetString(-1865337178));

        writer.StartElement(ResourceStrings.GetString(-1865337174));
        writer.WriteValue(ToBase64Text(e));

        writer.EndElement();
        writer.EndElement();
    }

    private static DocxSaveOptions CreateDocxSaveOptions(XmlSaveOptions options)
    {
        return new DocxSaveOptions() { ImageDpi = options.ImageDpi };
    }

    private static string ToBase64Text(ResourceEntry e)
    {
        return SplitLines(Convert.ToBase64String(e.ReadAllBytes()), 76); // Use 76 characters per line.
    }

    private static string SplitLines(string base64Data, int lineLength)
    {
        // Each character is keyed by its index divided by lineLength, so the characters form
        // consecutive runs, and GroupBy keeps the keys in first-seen order. For 200 characters at
        // 76 per line, keys 0, 1 and 2 give lines of 76, 76 and 48 characters. Every line ends
        // with Environment.NewLine, the last one included. An empty input gives an empty string.
        return base64Data
            .Select((c, i) => new erk<char, int>(c, i / lineLength))
            .GroupBy(x => x.axrp())
            .Aggregate(new StringBuilder(), (sb, lineGroup) =>
                sb.Append(lineGroup.Aggregate(new StringBuilder(), (lsb, ch) =>
                        lsb.Append(ch.axro()), lsb => lsb.ToString()))
                .Append(Environment.NewLine), sb => sb.ToString());
    }
}
