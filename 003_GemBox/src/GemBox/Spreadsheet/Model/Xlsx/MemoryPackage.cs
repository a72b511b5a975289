using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;

namespace GemBox.Spreadsheet
{
    /// <summary>
    /// An OPC package held in memory: read from a ZIP stream, or built part by part by the writer and then
    /// stored as ZIP with its [Content_Types].xml.
    /// </summary>
    internal sealed class MemoryPackage : PackageBuilderBase
    {
        private const string RelationshipsContentType = "application/vnd.openxmlformats-package.relationships+xml";
        private readonly Dictionary<string, byte[]> data = new Dictionary<string, byte[]>();

        public override Stream GetPart(string path)
        {
            if (!data.TryGetValue(path, out var bytes))
                throw new SpreadsheetException("Part \"" + path + "\" does not exist.");
            return new MemoryStream(bytes, false);
        }

        public override Stream CreatePart(string path, string contentType)
        {
            Parts[path] = contentType;
            data[path] = new byte[0];
            return new PartStream(this, path);
        }

        /// <summary>Reads the parts of a ZIP package; content types come from its [Content_Types].xml.</summary>
        public static MemoryPackage Load(Stream stream)
        {
            var package = new MemoryPackage();
            var defaults = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            var overrides = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            try
            {
                using (var zip = new System.IO.Compression.ZipArchive(stream, System.IO.Compression.ZipArchiveMode.Read, true))
                {
                    foreach (var entry in zip.Entries)
                    {
                        if (entry.FullName.EndsWith("/"))
                            continue;
                        using (var s = entry.Open())
                        using (var copy = new MemoryStream())
                        {
                            s.CopyTo(copy);
                            package.data["/" + entry.FullName] = copy.ToArray();
                        }
                    }
                }
            }
            catch (InvalidDataException e)
            {
                throw new SpreadsheetException("The file is not an XLSX (ZIP) package.", e);
            }

            if (!package.data.TryGetValue(XlsxDirector.ContentTypes, out var types))
                throw new SpreadsheetException("The package has no [Content_Types].xml part.");
            using (var reader = new XmlTextReader(new MemoryStream(types)) { XmlResolver = null })
                while (reader.Read())
                    if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "Default")
                        defaults[reader.GetAttribute("Extension")] = reader.GetAttribute("ContentType");
                    else if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "Override")
                        overrides[reader.GetAttribute("PartName")] = reader.GetAttribute("ContentType");
            package.data.Remove(XlsxDirector.ContentTypes);

            foreach (var path in package.data.Keys)
                package.Parts[path] = overrides.TryGetValue(path, out var type) ? type :
                    defaults.TryGetValue(Path.GetExtension(path).TrimStart('.'), out type) ? type : "application/octet-stream";
            return package;
        }

        /// <summary>Writes the package as ZIP: [Content_Types].xml first, then every part.</summary>
        public void Save(Stream stream)
        {
            using (var zip = new System.IO.Compression.ZipArchive(stream, System.IO.Compression.ZipArchiveMode.Create, true))
            {
                WriteEntry(zip, XlsxDirector.ContentTypes, GetContentTypesXml());
                foreach (var path in data.Keys.OrderBy(p => p, StringComparer.Ordinal))
                    WriteEntry(zip, path, data[path]);
            }
        }

        private static void WriteEntry(System.IO.Compression.ZipArchive zip, string path, byte[] bytes)
        {
            using (var s = zip.CreateEntry(path.TrimStart('/'), System.IO.Compression.CompressionLevel.Optimal).Open())
                s.Write(bytes, 0, bytes.Length);
        }

        private byte[] GetContentTypesXml()
        {
            var defaults = new SortedDictionary<string, string>(StringComparer.OrdinalIgnoreCase) { ["rels"] = RelationshipsContentType, ["xml"] = "application/xml" };
            foreach (DictionaryEntry part in Parts)
            {
                var extension = Path.GetExtension((string)part.Key).TrimStart('.');
                if (((string)part.Value).StartsWith("image/", StringComparison.Ordinal) && !defaults.ContainsKey(extension))
                    defaults[extension] = (string)part.Value;
            }

            var output = new MemoryStream();
            using (var writer = new XmlTextWriter(output, new UTF8Encoding(false)))
            {
                writer.WriteStartDocument(true);
                writer.WriteStartElement("Types", "http://schemas.openxmlformats.org/package/2006/content-types");
                foreach (var d in defaults)
                {
                    writer.WriteStartElement("Default");
                    writer.WriteAttributeString("Extension", d.Key);
                    writer.WriteAttributeString("ContentType", d.Value);
                    writer.WriteEndElement();
                }
                foreach (var path in data.Keys.OrderBy(p => p, StringComparer.Ordinal))
                {
                    var type = (string)Parts[path];
                    if (defaults.TryGetValue(Path.GetExtension(path).TrimStart('.'), out var byExtension) && byExtension == type)
                        continue;
                    writer.WriteStartElement("Override");
                    writer.WriteAttributeString("PartName", path);
                    writer.WriteAttributeString("ContentType", type);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            return output.ToArray();
        }

        /// <summary>
        /// The package a new workbook starts from: workbook, its relationships and the document properties, from the
        /// templates embedded in the assembly.
        /// </summary>
        public static MemoryPackage CreateBlankWorkbook()
        {
            var package = new MemoryPackage();
            package.AddTemplate("/_rels/.rels", "rels", RelationshipsContentType);
            package.AddTemplate(XlsxDirector.workbookXmlPath, "workbook.xml", XlsxDirector.workbookContentType);
            package.AddTemplate("/xl/_rels/workbook.xml.rels", "workbook.xml.rels", RelationshipsContentType);
            package.AddTemplate(XlsxDirector.appXmlPath, "app.xml", XlsxDirector.appXmlContentType);
            package.AddTemplate(XlsxDirector.coreXmlPath, "core.xml", XlsxDirector.coreXmlContentType);
            return package;
        }

        private void AddTemplate(string path, string resourceName, string contentType)
        {
            using (var s = GetResource("GemBox.Spreadsheet.OpenXml.Template." + resourceName))
            using (var copy = new MemoryStream())
            {
                s.CopyTo(copy);
                data[path] = copy.ToArray();
            }
            Parts[path] = contentType;
        }

        private static Stream GetResource(string name) =>
            Assembly.GetExecutingAssembly().GetManifestResourceStream(name) ?? throw new SpreadsheetException("Resource " + name + " is missing from the assembly.");

        /// <summary>Collects a part's bytes and stores them in the package when closed.</summary>
        private sealed class PartStream : MemoryStream
        {
            private readonly MemoryPackage package;
            private readonly string path;

            public PartStream(MemoryPackage package, string path)
            {
                this.package = package;
                this.path = path;
            }

            protected override void Dispose(bool disposing)
            {
                if (disposing && CanRead)
                    package.data[path] = ToArray();
                base.Dispose(disposing);
            }
        }
    }
}
