/*
 * Base for PDF encryption handlers. Derived classes encrypt and decrypt byte ranges belonging to
 * an indirect object, either with the default settings or with a PdfCryptFilter, and a separate
 * pair handles stream data. The constructor reads the PdfEncryption settings once into read-only
 * flags and keeps the object for derived classes through GetEncryption.
 */
using System;
using System.Diagnostics;
using GemBox.Pdf.Filters;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Security;

internal abstract class CryptHandler : StreamFilter, IDisposable
{
#region Fields

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly bool encryptsStrings;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly bool usesCryptFilters;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly bool encryptsStreams;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly bool encryptsEmbeddedFiles;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly bool requiresCryptFilterInfo;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly PdfEncryption encryption;

#endregion

#region AbstractMethods

	/// <summary>
	/// The result lies in the returned array at resultOffset for resultCount bytes, so callers read
	/// that range rather than the whole array.
	/// </summary>
	protected internal abstract byte[] DecryptBytes(PdfIndirectObjectIdentifier id, byte[] data, int offset, int count, out int resultOffset, out int resultCount);

	protected internal abstract byte[] EncryptBytes(PdfIndirectObjectIdentifier id, byte[] data, int offset, int count, out int resultOffset, out int resultCount);

	/// <summary>
	/// The filter variants follow the same out-parameter contract but take the crypt filter to
	/// apply.
	/// </summary>
	protected internal abstract byte[] DecryptWithFilter(PdfIndirectObjectIdentifier id, PdfCryptFilter filter, byte[] data, int offset, int count, out int resultOffset, out int resultCount);

	protected internal abstract byte[] EncryptWithFilter(PdfIndirectObjectIdentifier id, PdfCryptFilter filter, byte[] data, int offset, int count, out int resultOffset, out int resultCount);

	protected internal abstract byte[] DecryptStreamWithFilter(PdfIndirectObjectIdentifier id, PdfCryptFilter filter, byte[] data, int offset, int count, out int resultOffset, out int resultCount);

	protected internal abstract byte[] EncryptStreamWithFilter(PdfIndirectObjectIdentifier id, PdfCryptFilter filter, byte[] data, int offset, int count, out int resultOffset, out int resultCount);

#endregion

#region NonPublicConstructors

	/// <summary>
	/// The flags are computed here only, so they reflect the encryption settings at construction
	/// time.
	/// </summary>
	protected CryptHandler(PdfEncryption encryption)
	{
		this.encryptsStrings = encryption.UsesEncryptedStrings();
		// The version is compared as a number: 4.0 and above sets the flag, and 2.0, for example,
		// does not.
		this.usesCryptFilters = encryption.GetVersion() >= 4.0;
		this.encryptsStreams = encryption.UsesEncryptedStreams();
		this.encryptsEmbeddedFiles = encryption.UsesEncryptedEmbeddedFiles();
		this.requiresCryptFilterInfo = encryption.RequiresCryptFilterInfo();

		this.encryption = encryption;
	}

#endregion

#region ProtectedMethods

	protected PdfEncryption GetEncryption()
	{
		return this.encryption;
	}

#endregion

#region PublicMethods

	/// <summary>
	/// Empty here; derived handlers may override it.
	/// </summary>
	public virtual void Dispose()
	{
	}
#endregion
}
