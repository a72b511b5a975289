/*
 * Holds the settings for writing a DocumentModel as Markdown. Save checks the WriteMarkdown
 * feature, wraps the stream in a StreamWriter using Encoding, which defaults to UTF-8 without BOM,
 * and runs MarkdownWriter with these options and the target path. ContentType follows Encoding;
 * for the default it is "text/markdown; charset=utf-8".
 */
using System;
using System.Diagnostics;
using System.Runtime.Versioning;
using System.Text;


namespace GemBox.Document
{
    public sealed class MarkdownSaveOptions : SaveOptions
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        string filesDirectoryPath;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        string filesDirectorySrcPath;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        Encoding encoding = new UTF8Encoding(false);

        public MarkdownSaveOptions()
        {
        }

        internal override bool CopyToMemoryStream => false;

        public override string ContentType => "text/markdown; charset=" + Encoding.WebName;

        public Encoding Encoding
        {
            get { return encoding; }
            set { encoding = value ?? throw new ArgumentNullException(nameof(value)); }
        }

        public string FilesDirectoryPath
        {
            get { return filesDirectoryPath; }
            set { filesDirectoryPath = value; }
        }

        public string FilesDirectorySrcPath
        {
            get { return filesDirectorySrcPath; }
            set { filesDirectorySrcPath = value; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool embedImages;

        public bool EmbedImages
        {
            get { return embedImages; }
            set { embedImages = value; }
        }

        internal override void Save(DocumentModel document, System.IO.Stream stream, string path)
        {
            ComponentInfo.VerifyFeature(ComponentFeature.WriteMarkdown);

            var writer = new System.IO.StreamWriter(stream, Encoding);
            new MarkdownWriter(document, writer, this, path).Write();
            // Flushing pushes buffered text into the stream; without it, output could be lost. The
            // writer is not disposed, so the stream stays open.
            writer.Flush();
        }
    }
}
