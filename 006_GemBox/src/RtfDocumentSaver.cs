/*
 * Sealed DocumentSaverBase subclass whose constructor only forwards context, document and
 * RtfSaveOptions to the base.
 */
using GemBox.Document;

internal sealed class RtfDocumentSaver : DocumentSaverBase
{
    public RtfDocumentSaver(SaveContext context, DocumentModel document, RtfSaveOptions options) : base(context, document, options)
    {

    }
}
