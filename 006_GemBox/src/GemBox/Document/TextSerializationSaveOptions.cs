/*
 * Saves a document as a paginated text representation. Save lays out the document's pages with a
 * formatting context, turns those pages into a text document and writes it to the stream. Progress
 * is reported through ProgressChanged. The tracker is created before pagination so pagination can
 * report against it, and its tasks are completed only after writing finishes.
 */
using System.IO;

namespace GemBox.Document
{
    internal sealed partial class TextSerializationSaveOptions : SaveOptions
    {
        #region Constructors

        public TextSerializationSaveOptions()
        {
        }

        #endregion

        #region Properties

        public override string ContentType => ResourceStrings.GetString(-1864914959);

        /// <summary>
        /// Defaults to true; every other flag here starts false.
        /// </summary>
        public bool IsCompact { get; set; } = true;

        public string ReferenceText { get; set; }

        public bool IgnoreHashCheck { get; set; }

        public event System.EventHandler<OperationProgressChangedEventArgs> ProgressChanged;

        internal override bool CopyToMemoryStream => true;

        public bool UseAdvancedTextFormatting { get; set; }
        #endregion

        #region Methods

        internal override void Save(DocumentModel document, Stream stream, string path)
        {
            var progressTracker = InitProgressTracker(document, stream, path);
            // The formatting context is disposed when this block ends, after both pagination and
            // writing have used it.
            using (var drawingContext = new GemBox.Drawing.FormattedText(GemBox.Drawing.Text.Formatting.TextFormattingMode.Default, FormattingSource.Internal))
            {
                var documentPaginator = document.GetPaginator(null, progressTracker, drawingContext, UseAdvancedTextFormatting, false);
                Save(CreateTextDocument(documentPaginator), stream);

                // Runs only after Save has returned, so an exception while writing leaves the
                // tasks unfinished.
                progressTracker.CompleteAllTasks();
            }
        }

        private OperationProgressTracker InitProgressTracker(DocumentModel document, Stream stream, string path)
        {
            // The progress source is the path when one is given, otherwise the stream.
            var progressTracker = new OperationProgressTracker(ProgressChanged, document, (object)path ?? stream, 1);

            // The task count from TaskCounter is added to the tracker's total before any work
            // starts, so progress fractions have their full denominator.
            int loadingStepTotalTasks = TaskCounter.GetTotalTasks(document, 1, 2, 1);
            progressTracker.IncrementTotalTasks(loadingStepTotalTasks);

            return progressTracker;
        }

        #endregion
    }
}
