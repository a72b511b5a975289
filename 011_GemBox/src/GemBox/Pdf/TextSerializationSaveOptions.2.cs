/*
 * Save options for text serialization output. Save opens a DrawingSession over the document and
 * builds a PageWriterExport from IsCompact, ReferenceText and IgnoreHashCheck. It hands that
 * export, together with a page selection taken from PageNumber and PageCount, to
 * ExportHelper.aevm, which receives both the stream and the path.
 */
using System.IO;

namespace GemBox.Pdf
{
    internal sealed class TextSerializationSaveOptions : SaveFormat
    {
        /// <summary>
        /// Defaults to true and is passed to PageWriterExport as its third argument.
        /// </summary>
        public bool IsCompact
        {
            get;
            set;
        } = true;

        public int PageCount
        {
            get;
            set;
        } = int.MaxValue;

        public TextSerializationSaveOptions()
            : base()
        {
        }

        public string ReferenceText
        {
            get;
            set;
        }

        public bool IgnoreHashCheck
        {
            get;
            set;
        }

        public int PageNumber
        {
            get;
            set;
        }

        internal override void Save(PdfDocument document, Stream stream, string path)
        {
            // The using block disposes the session after the export ends, even when the export
            // throws.
            using (DrawingSession session = new DrawingSession(document, this, ObjectSource2.Internal,
                new DocumentPartKind?(DocumentPartKind.Names),
                DeviceKind.Screen, false, false))
            {
                var options = new PageWriterExport(new ReportState(new RenderOptions2(null, TextEncodings.aqpa), false, false, false),
                    this.IsCompact, this.ReferenceText, this.IgnoreHashCheck);

                ExportHelper.aevm(options, ExportHelper.aevr(document, this.PageNumber, this.PageCount),
                    stream, path, false);
            }
        }
    }
}
