using System;
using System.Diagnostics;

namespace GemBox.Pdf
{
    /// <summary>
    /// Specifies the event data for a <see cref="E:GemBox.Pdf.PdfDocument.FreeLimitReached"/> event.
    /// </summary>
    public sealed class FreeLimitEventArgs : EventArgs
    {
        /// <summary>
        /// Hidden from debugger views so only the public properties show, not duplicate backing
        /// fields.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly PdfDocument document;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private FreeLimitReachedAction freeLimitReachedAction;

        /// <summary>
        /// Internal, so only this assembly creates these arguments; the document is stored without
        /// a null check.
        /// </summary>
        internal FreeLimitEventArgs(PdfDocument document)
        {
            this.document = document;
        }

        /// <summary>
        /// Gets the document where some free limit was reached.
        /// </summary>
        public PdfDocument Document => document;

        /// <summary>
        /// Gets or sets the action where document exceeded the allowed free limits and requires a validation key.
        /// </summary>
        public FreeLimitReachedAction FreeLimitReachedAction
        {
            get => freeLimitReachedAction;
            // A handler writes its chosen action here; if none does, the field keeps the enum's
            // zero default.
            set => freeLimitReachedAction = value;
        }
    }
}
