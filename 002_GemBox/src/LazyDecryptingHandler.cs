/*
 * Defers building the real encryption handler until the first encrypt or decrypt call, then
 * forwards every such call to it. The constructor only stores the load options and the native
 * document. EnsureInitialized reads the file ID and version from the document, passes the ID to
 * loadOptions.bogu, creates innerHandler from bgst() and hands it to document.bezw.
 */
using GemBox.Pdf;
using GemBox.Pdf.Filters;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Security;

internal sealed class LazyDecryptingHandler : EncryptionHandlerBase
{
	public LazyDecryptingHandler(PdfEncryption encryption, PdfLoadOptions options,
		gsv nativeDocument) : base(encryption)
	{
		// Construction does no cryptographic work; setup waits for the first data call.
		initPending = true;

		this.loadOptions = options;
		this.document = nativeDocument;
	}

	protected internal override byte[] DecryptData(
		PdfIndirectObjectIdentifier objectId, byte[] data, int offset,
		int count, out int bytesWritten, out int bytesCreated)
	{
		// Each override first runs setup if needed, then delegates with the same arguments and
		// passes the out values through.
		EnsureInitialized();

		return innerHandler.DecryptData(objectId, data, offset, count,
			out bytesWritten, out bytesCreated);
	}

	protected internal override byte[] EncryptData(
		PdfIndirectObjectIdentifier objectId, byte[] data, int offset,
		int count, out int bytesWritten, out int bytesCreated)
	{
		EnsureInitialized();

		return innerHandler.EncryptData(objectId, data, offset, count,
			out bytesWritten, out bytesCreated);
	}

	protected internal override byte[] DecryptFiltered(
		PdfIndirectObjectIdentifier objectId, PdfCryptFilter filter,
		byte[] data, int offset, int count, out int bytesWritten,
		out int bytesCreated)
	{
		EnsureInitialized();

		return innerHandler.DecryptFiltered(objectId, filter, data, offset, count,
			out bytesWritten, out bytesCreated);
	}

	protected internal override byte[] EncryptFiltered(PdfIndirectObjectIdentifier objectId,
		PdfCryptFilter filter, byte[] data, int offset, int count,
		out int bytesWritten, out int bytesCreated)
	{
		EnsureInitialized();

		return innerHandler.EncryptFiltered(objectId, filter, data, offset, count,
			out bytesWritten, out bytesCreated);
	}

	protected internal override byte[] DecryptFilteredRange(PdfIndirectObjectIdentifier objectId,
		PdfCryptFilter filter, byte[] data, int offset, int count,
		out int bytesWritten, out int bytesCreated)
	{
		EnsureInitialized();

		return innerHandler.DecryptFilteredRange(objectId, filter, data, offset, count,
			out bytesWritten, out bytesCreated);
	}

	protected internal override byte[] EncryptFilteredRange(PdfIndirectObjectIdentifier objectId,
		PdfCryptFilter filter, byte[] data, int offset, int count,
		out int bytesWritten, out int bytesCreated)
	{
		EnsureInitialized();

		return innerHandler.EncryptFilteredRange(objectId, filter, data, offset, count,
			out bytesWritten, out bytesCreated);
	}

	/// <summary>
	/// Being public lets callers force setup before any data call; calls after the first do
	/// nothing.
	/// </summary>
	public void EnsureInitialized()
	{
		if (initPending)
		{
			// The flag is cleared before setup runs, so a call back into this method during setup
			// returns at once instead of starting setup again.
			initPending = false;

			PdfString fileId = document.bezs().idp();
			loadOptions.bogu(fileId, bgst());
			PdfVersion? version = document.bezp().jwo();
			innerHandler = bgst().__n71659c5ee68b791194b163b2(fileId, version);
			// The created handler is given back to the document and also kept here for the
			// overrides.
			document.bezw(innerHandler);
		}
	}
	bool initPending;
	PdfLoadOptions loadOptions;
	gsv document;
	EncryptionHandlerBase innerHandler;
}
