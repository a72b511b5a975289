/*
 * Loads a PDF from either a stream or a file path and connects its parsed contents to the base
 * document. Both internal constructors build a PdfDocumentStore over file access that is writable
 * unless the options are read-only. They then chain to the private constructor, which records the
 * options. The catalog and object cache come from the store's parsed contents, and encryption is
 * set up only when the first page is reached.
 */
using GemBox.Pdf;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Security;
using System;
using System.IO;

/// <summary>
/// Represents a PDF document loaded from a file or a stream.
/// </summary>
internal abstract partial class PdfDocumentLoader : PdfDocumentBase
{
	#region Constructor

	internal PdfDocumentLoader(Uri baseUri, Stream stream, PdfLoadOptions options)
		: this(new PdfDocumentStore(new PdfFileAccess(baseUri, stream, !options.ReadOnly)), options)
	{
	}

	internal PdfDocumentLoader(string filePath, PdfLoadOptions options)
		: this(new PdfDocumentStore(PdfFileAccess.Open(filePath, false, !options.ReadOnly)), options)
	{
	}

	private PdfDocumentLoader(PdfDocumentStore store, PdfLoadOptions options)
		: base(store)
	{
		// The options are stored here so that later calls to GetLoadOptions, including those made
		// during InitializeEncryption, see the values passed at construction.
		SetLoadOptions(options);
	}

	#endregion

	#region Properties

	/// <summary>
	/// Gets <see cref="PdfLoadOptions"/> used for loading the current <see cref="PdfDocumentLoader"/> instance.
	/// </summary>
	/// <returns>
	/// <see cref="PdfLoadOptions"/> used for loading the current <see cref="PdfDocumentLoader"/> instance.
	/// </returns>
	protected internal PdfLoadOptions GetLoadOptions()
	{
		return loadOptions;
	}

	#endregion

	#region Methods

	#region NonCloned

	private void SetLoadOptions(PdfLoadOptions options)
	{
		this.loadOptions = options;
	}

	#endregion

	#region Protected

	/// <inheritdoc/>
	protected sealed override PdfCatalog CreateCatalog()
	{
		return new PdfCatalog(GetContents().GetRootReference(), PdfLoadOptions.GetDefaultInstance());
	}

	/// <inheritdoc/>
	protected override PdfObjectCache GetXrefTable()
	{
		return GetContents().GetParser().GetObjectCache();
	}

	/// <inheritdoc/>
	protected override void OnFirstPage()
	{
		InitializeEncryption();
	}

	#endregion

	#region Private

	private void InitializeEncryption()
	{
		PdfDictionary encryptDictionary = GetContents().GetTrailer().Encrypt.GetDictionary();

		PdfSecurityHandler encryptionHandler = null;

		// With no Encrypt entry, both the dictionary and the handler stay null and are passed on
		// to the contents as null.
		if (encryptDictionary != null)
		{
			// Avoid modifying original encryption dictionary.
			encryptDictionary = encryptDictionary.Clone(false);

			encryptDictionary.RemoveFilter();
			PdfEncryption encryption = PdfEncryption.Create(encryptDictionary);

			// When authorizing on open, the options are checked at once against the trailer's file
			// identifier, and a handler is built for the header's version. Otherwise a
			// PdfPasswordHandler receives the options and contents instead.
			if (GetLoadOptions().AuthorizationOnDocumentOpen)
			{
				PdfString idArray = GetContents().GetTrailer().GetFileIdentifier();

				GetLoadOptions().Authorize(idArray, encryption);

				encryptionHandler = encryption.CreateHandler(idArray, GetContents().GetHeader().GetVersion());
			}
			else
			{
				encryptionHandler = new PdfPasswordHandler(encryption, GetLoadOptions(), GetContents());
			}
		}

		GetContents().InitializeEncryption(encryptDictionary, encryptionHandler);
	}

	#endregion

	#region Static

	internal static PdfDocumentLoader Create(string filePath, Stream stream, Uri baseUri, PdfLoadOptions options)
	{
		// A non-null stream takes precedence, so filePath is used only when stream is null.
		if (stream != null)
			return new PdfFileLoader(baseUri, stream, options);

		return new PdfFileLoader(filePath, options);
	}

	#endregion

	#endregion
}
