/*
 * Handles the Crypt filter by delegating to the document's security handler when there is one.
 * CanOpen asks the handler whether the filter this entry resolves to can decrypt for Read or
 * encrypt for Write. Open returns the decrypting or encrypting stream of that handler filter.
 * Without a handler, or without a parent stream, Open falls back to the class's own read and write
 * streams.
 */
using System;
using System.IO;
using GemBox.Collections;
using GemBox.Pdf.Objects;
using GemBox.IO;

#pragma warning disable 1591

namespace GemBox.Pdf.Filters {

/// <summary>
/// Represents a Crypt PDF filter.
/// </summary>
internal class PdfCryptFilter : PdfFilter {

    #region Constructors

    internal PdfCryptFilter(PdfFilterCollection parent, Int32 index) : base(parent, index) {
    }

    #endregion

    #region Properties

    /// <inheritdoc />
    public override PdfFilterType FilterType {
        get { return PdfFilterType.Crypt; }
    }

    #endregion

    #region Methods

    internal override Boolean CanOpen(PdfStreamDataMode mode) {
        // With no security handler, both modes report true, because Open can still produce its
        // fallback streams.
        PdfSecurityHandler securityHandler = Parent.Document.SecurityHandler;
        if (securityHandler != null)
            switch (mode) {
            case PdfStreamDataMode.Read:  return securityHandler.CanDecrypt(securityHandler.GetFilter(this));
            case PdfStreamDataMode.Write: return securityHandler.CanEncrypt(securityHandler.GetFilter(this));
            default:                      return false;
            }
        return true;
    }

    internal override Stream Open(PdfStreamDataMode mode, Stream baseStream, PdfStream parentStream) {
        // The handler path needs the parent stream, which is passed on to Decrypt or Encrypt.
        // Modes other than Read and Write fall through to the switch below and throw.
        if (parentStream != null) {
            PdfSecurityHandler securityHandler = Parent.Document.SecurityHandler;
            if (securityHandler != null) {
                PdfSecurityHandlerFilter securityHandlerFilter = securityHandler.GetFilter(this);

                switch (mode) {
                case PdfStreamDataMode.Read:  return securityHandlerFilter.Decrypt(baseStream, parentStream);
                case PdfStreamDataMode.Write: return securityHandlerFilter.Encrypt(baseStream, parentStream);
                }
            }
        }

        switch (mode) {
        case PdfStreamDataMode.Read:  return new PdfCryptDecodeFilterDecoder.ReadOnlyStream(baseStream, this);
        case PdfStreamDataMode.Write: return new PdfCryptEncodeFilterEncoder.WriteOnlyStream(baseStream, this);
        default:                      throw CreateOpenNotSupportedException(mode);
        }
    }

    /// <summary>
    /// Returning false keeps even an empty decode-parameter dictionary, so
    /// PdfFilterCollection.OptimizeDecodeParms never clears the entry of a Crypt filter.
    /// </summary>
    [method: System.Diagnostics.DebuggerStepThrough]
    internal override Boolean OptimizeDecodeParms() {
        // Do not remove empty decode params dictionary.
        return false;
    }

    #endregion
}

}
