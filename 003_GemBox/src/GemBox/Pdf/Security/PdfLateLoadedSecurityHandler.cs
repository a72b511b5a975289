/*
 * Stands in for the real security handler until data first needs encrypting or decrypting, then
 * creates that handler and forwards the call to it. Each override calls CreateSecurityHandler
 * before forwarding, and its body runs at most once per instance. It passes the document ID from
 * the last section's trailer, together with the encryption, to the load options' loading-encrypted
 * hook. It then creates the handler for that ID and the file header's version and hands it to the
 * file.
 */
namespace GemBox.Pdf.Security;

using System;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Objects.IO;
using GemBox.Pdf.Filters;

/// <summary>
/// Represents a security handler that is created when data is loaded from a stream for the first time.
/// It wraps the actual security handler and passes all calls to it after it is created.
/// </summary>
internal sealed class PdfLateLoadedSecurityHandler : PdfSecurityHandler
{
	private readonly PdfLoadOptions loadOptions;
	private readonly PdfFile file;
	private PdfSecurityHandler? securityHandler;
	/// <summary>
	/// Cleared before creation starts, so later or nested calls skip the creation step.
	/// </summary>
	private bool securityHandlerNotCreated = true;

	public PdfLateLoadedSecurityHandler(PdfEncryption encryption, PdfLoadOptions loadOptions, PdfFile file) : base(encryption)
	{
		this.loadOptions = loadOptions;
		this.file = file;
	}

	protected internal override byte[] DecryptString(PdfIndirectObjectIdentifier id, byte[] bytes, int index, int count, out int outIndex, out int outCount)
	{
		CreateSecurityHandler();
		// The null-forgiving access relies on CreateSecurityHandler having assigned the handler on
		// this call or an earlier one.
		return securityHandler!.DecryptString(id, bytes, index, count, out outIndex, out outCount);
	}

	protected internal override byte[] EncryptString(PdfIndirectObjectIdentifier id, byte[] bytes, int index, int count, out int outIndex, out int outCount)
	{
		CreateSecurityHandler();
		return securityHandler!.EncryptString(id, bytes, index, count, out outIndex, out outCount);
	}

	protected internal override byte[] DecryptStream(PdfIndirectObjectIdentifier id, PdfCryptFilter? cryptFilter, byte[] bytes, int index, int count, out int outIndex, out int outCount)
	{
		CreateSecurityHandler();
		return securityHandler!.DecryptStream(id, cryptFilter, bytes, index, count, out outIndex, out outCount);
	}

	protected internal override byte[] EncryptStream(PdfIndirectObjectIdentifier id, PdfCryptFilter? cryptFilter, byte[] bytes, int index, int count, out int outIndex, out int outCount)
	{
		CreateSecurityHandler();
		return securityHandler!.EncryptStream(id, cryptFilter, bytes, index, count, out outIndex, out outCount);
	}

	protected internal override byte[] DecryptEmbeddedFile(PdfIndirectObjectIdentifier id, PdfCryptFilter? cryptFilter, byte[] bytes, int index, int count, out int outIndex, out int outCount)
	{
		CreateSecurityHandler();
		return securityHandler!.DecryptEmbeddedFile(id, cryptFilter, bytes, index, count, out outIndex, out outCount);
	}

	protected internal override byte[] EncryptEmbeddedFile(PdfIndirectObjectIdentifier id, PdfCryptFilter? cryptFilter, byte[] bytes, int index, int count, out int outIndex, out int outCount)
	{
		CreateSecurityHandler();
		return securityHandler!.EncryptEmbeddedFile(id, cryptFilter, bytes, index, count, out outIndex, out outCount);
	}

	public void CreateSecurityHandler()
	{
		if (securityHandlerNotCreated)
		{
			securityHandlerNotCreated = false;

			var documentId = file.LastSection.TrailerCreationID;
			// The hook runs before Encryption.CreateSecurityHandler, so anything it changes on
			// Encryption can affect the handler that gets built.
			loadOptions.OnLoadingEncrypted(documentId, Encryption);
			securityHandler = Encryption.CreateSecurityHandler(documentId, file.Header.Version);
			file.SetFromLateLoadedSecurityHandler(securityHandler);
		}
	}
}
