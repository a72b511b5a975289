/*
 * Reads or writes an OpenDocument spreadsheet package held in a zip archive. In read mode every
 * file entry is listed in Parts when the builder is built and extracted on demand. In write mode
 * each new part gets a memory stream tied to a zip entry, and the archive is written to the output
 * stream only on disposal.
 */
using System;
using System.IO;
using System.Xml;
using Ionic.Zip;

namespace GemBox.Spreadsheet
{
    class OdsZipBuilder : PackageBuilderBase
    {
        private ZipFile zipFile;
        /// <summary>
        /// Set only in write mode; DisposeInternal saves the archive only when this is non-null.
        /// </summary>
        private Stream outputStream;
        private bool disposed;

        public OdsZipBuilder(Stream stream, FileAccess access)
        {
            // Any other access value, including ReadWrite, reaches the throw.
            if (access == FileAccess.Read)
            {
                this.zipFile = ZipFile.Read(stream);
                this.GetAllParts();
            }
            else if (access == FileAccess.Write)
            {
                this.outputStream = stream;
                this.zipFile = new ZipFile();
            }
            else
                throw new NotImplementedException();
        }

        private void GetAllParts()
        {
            foreach (var zipEntry in this.zipFile)
                if (!zipEntry.IsDirectory)
                    Parts.Add('/' + zipEntry.FileName, null);
        }

        public override Stream GetPart(string path)
        {
            MemoryStream stream = new MemoryStream();

            // Part paths start with '/', which zip entry names lack, so it is stripped here.
            ZipEntry zipEntry = this.zipFile[path.Substring(1)];
            if (zipEntry == null)
                throw new SpreadsheetException("Part \"" + path + "\" does not exist.");

            zipEntry.Extract(stream);

            // Rewinds so callers read the extracted part from its first byte.
            stream.Seek(0, SeekOrigin.Begin);
            return stream;
        }

        protected override Stream CreatePartInternal(string path, string contentType)
        {
            Parts[path] = contentType;
            return this.CreateStream(path);
        }

        private MemoryStream CreateStream(string path)
        {
            MemoryStream stream = new MemoryStream();

            // The leading separator is dropped from the directory, so /META-INF/manifest.xml goes
            // into META-INF and /mimetype into the root.
            ZipEntry zipEntry = this.zipFile.AddFileStream(Path.GetFileName(path),
                Path.GetDirectoryName(path).Substring(1), stream);

            if (path == "/mimetype")
                zipEntry.ForceNoCompression = true;

            return stream;
        }

        protected override void DisposeInternal()
        {
            if (!this.disposed)
            {
                XmlTextWriter xmlTextWriter = null;

                if (this.outputStream != null)
                {
                    OdsFormatStrategy formatStrategy = new OdsFormatStrategy();
                    // Writes the XML into one more part at the content XML path before the archive
                    // is saved.
                    xmlTextWriter = this.WriteContentOrManifestXml(formatStrategy, this.CreateStream(formatStrategy.ContentXmlPath));

                    this.zipFile.Save(this.outputStream);
                }

                this.zipFile.Dispose();
                // The writer is closed only after Save and Dispose, so the stream it wrote to
                // stays open while the archive is written.
                if (xmlTextWriter != null)
                    xmlTextWriter.Close();

                // Repeated calls do nothing.
                this.disposed = true;
            }
        }
    }
}
