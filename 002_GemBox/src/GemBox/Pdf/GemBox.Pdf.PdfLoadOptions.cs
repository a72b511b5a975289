using System;
using System.IO;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Security;
namespace GemBox.Pdf;

/// <summary>
/// Specifies load options for loading from a PDF document file or stream.
/// </summary>
public sealed class PdfLoadOptions : LoadOptions
{
	private static readonly PdfLoadOptions defaultOptions;

	private string password;
	private bool isReadOnly;
	private int pageNumber;
	private int pageLimit;
	private bool authorizationOnOpen;

	/// <summary>
	/// Initializes a new instance of the <see cref="PdfLoadOptions"/> class.
	/// </summary>
	public PdfLoadOptions()
	{
		password = string.Empty;
		pageLimit = int.MaxValue;
	}

	static PdfLoadOptions()
	{
		defaultOptions = new PdfLoadOptions();
	}

	/// <summary>
	/// Gets the default options used when loading from a PDF document file or stream.
	/// This instance contains the default property values,
	/// has properties set to default values only if there is no ongoing load operation,
	/// and shouldn't be modified.
	/// </summary>
	/// <value>The default options used when loading from a PDF document file or stream.</value>
	public static PdfLoadOptions Default => defaultOptions;

	/// <summary>
	/// Gets or sets a value indicating whether to load document in read-only mode,
	/// which means that changing it and saving will throw an <see cref="InvalidOperationException"/>.
	/// Default value is <see langword="false" />.
	/// </summary>
	/// <value>
	/// <see langword="true" /> if loading document in read-only mode; otherwise, <see langword="false" />.
	/// </value>
	public bool ReadOnly
	{
		get => isReadOnly;
		set => isReadOnly = value;
	}

	/// <summary>
	/// Gets or sets a page number to load only single page and others pages specified with the current or following <see cref="PageCount"/>, where the first page instead of zero is one.
	/// Loaded single page uses different reference and while library saves again that page data, references of other pages from a loaded document aren't kept.
	/// This property should be set to value greater than zero.
	/// Default value is zero, which means that all pages defined with <see cref="PageCount"/> are loaded.
	/// </summary>
	/// <value>
	/// A page number to load only single page and others pages specified with the current or following <see cref="PageCount"/>, where the first page instead of zero is one.
	/// </value>
	public int PageNumber
	{
		get => pageNumber;
		set => pageNumber = value;
	}

	/// <summary>
	/// Gets or sets a count of pages to load if a <see cref="PageNumber"/> is set to greater than zero or the number of pages to skip if set to less than zero.
	/// Default value is <see cref="Int32.MaxValue"/>, which means that all pages will be loaded.
	/// </summary>
	/// <value>The number of pages to load if a <see cref="PageNumber"/> is set to greater than zero or the number of pages to skip if set to less than zero.</value>
	public int PageCount
	{
		get => pageLimit;
		set => pageLimit = value;
	}

	/// <summary>
	/// Gets or sets a PDF encryption password.
	/// The specified password type can be user or owner password.
	/// The specified password is used to open and authorize a password-protected PDF document.
	/// Space characters in the password are not trimmed.
	/// Default value is <see cref="String.Empty" />.
	/// </summary>
	/// <value>A PDF encryption password.</value>
	/// <exception cref="ArgumentNullException">
	/// Cannot set property: value cannot be <see langword="null" />.
	/// </exception>
	public string Password
	{
		get => password;
		set => password = value ?? throw new ArgumentNullException(ResourceStrings.ResolveString(1898108024));
	}

	/// <summary>
	/// Gets or sets a value indicating whether to try authorize the <see cref="Password"/> or permissions set by user right after the loading document's trailer.
	/// This is need only if an application wants to process an invalid password event manually with <see cref="LoadingEncrypted"/> event, because otherwise the password is handled when needed.
	/// Default value is <see langword="false" />.
	/// </summary>
	/// <value>
	/// <see langword="true" /> if trying to authorize <see cref="Password"/> or permissions set by user right after loading trailer; otherwise, <see langword="false" />.
	/// </value>
	public bool AuthorizationOnDocumentOpen
	{
		get => authorizationOnOpen;
		set => authorizationOnOpen = value;
	}

	/// <summary>
	/// If they exist, occurs when loading document's incoming data is determined that it is password protected.
	/// This also occurs in other cases and it indicates if the document contains or may contain links to the external data as well.
	/// In case an invalid <see cref="Password"/> has been specified, an <see cref="InvalidPdfPasswordException"/> is thrown.
	/// </summary>
	public event EventHandler<PdfLoadingEncryptedEventArgs>? LoadingEncrypted;

	internal void ValidatePassword(PdfString? filter, PdfEncryption encryption)
	{
		// NotSet means no handler decided, so the stored Password is tried next.
		var result = AuthenticationResult.NotSet;
		var isTryingDocumentPassword = true;

		// The event field is copied to a local so a handler unsubscribing during the check cannot
		// make the invocation throw.
		var loadingEncrypted = LoadingEncrypted;
		if (loadingEncrypted is not null)
		{
			var eventArgs = new PdfLoadingEncryptedEventArgs(filter, encryption);
			loadingEncrypted(this, eventArgs);
			result = eventArgs.GetResult();
		}

		// The stored Password is only tried when no handler set a result; a handler's decision
		// always takes precedence.
		if (result == AuthenticationResult.NotSet)
		{
			if (encryption is PdfPasswordEncryption passwordEncryption)
			{
				result = passwordEncryption.Authenticate(Password, filter);
				// Once the stored password has been tried, error messages describe it rather than
				// the document password.
				isTryingDocumentPassword = false;
			}
		}

		// Results other than Invalid and InvalidEncoding return normally, including NotSet for
		// encryption that is not password based.
		switch (result)
		{
			case AuthenticationResult.Invalid:
				throw new InvalidPdfPasswordException(MessageFormatter.FormatExpectation(isTryingDocumentPassword ? ResourceStrings.ResolveString(1898108042) : ResourceStrings.ResolveString(1898108019)));
			case AuthenticationResult.InvalidEncoding:
				throw new InvalidPdfPasswordException(MessageFormatter.FormatLocation(string.Concat(ResourceStrings.ResolveString(1898108112), isTryingDocumentPassword ? ResourceStrings.ResolveString(1898108042) : ResourceStrings.ResolveString(1898108019), ResourceStrings.ResolveString(1898437031))));
		}
	}

	/// <summary>
	/// Shallow copy: event subscribers and all fields are shared with the copy, so the copy behaves
	/// like the original during a load.
	/// </summary>
	internal PdfLoadOptions CopyOptions()
	{
		return (PdfLoadOptions)MemberwiseClone();
	}

	internal PdfSaveOptions ToSaveOptions(PdfCrossReferenceType? crossReferenceType, PdfEncryption? encryption, BufferWriter objectWriter, BufferWriter streamWriter)
	{
		// Starts from a clone of the default save options so changes here never touch the shared
		// default instance.
		PdfSaveOptions options = PdfSaveOptions.Default.Clone();

		// Check if there is a cross-reference type set in the file loading to not set the new file saving.
		if (!options.crossReferenceTypeValue.HasValue)
			options.crossReferenceTypeValue = crossReferenceType;

		options.Encryption = encryption;
		options.objectCache = objectWriter;
		options.streamCache = streamWriter;

		return options;
	}

	internal static ChangeNotifier CreateDefaultSettings()
	{
		return new ChangeNotifier(new BufferWriter(), new BufferWriter(), true, true, false, true, true, null);
	}

	/// <summary>
	/// The stream position is restored in the finally block even when the check throws, so callers
	/// can go on reading from where they were.
	/// </summary>
	internal bool IsPdfFile(Stream stream)
	{
		long origPos = stream.Position;
		try
		{
			stream.Position = 0;
			return PdfDocumentParser.HasXrefStart(stream, true, out _);
		}
		finally
		{
			stream.Position = origPos;
		}
	}

	/// <summary>
	/// Passes this instance as the options, so its password, page range and event apply to the
	/// load.
	/// </summary>
	internal override PdfDocument LoadDocument2(string? path, Stream stream, Uri? uri, bool isLocal)
	{
		return PdfDocument.Load(path, stream, uri, this, isLocal);
	}

	/// <summary>
	/// Only the first page becomes the form; a document with no pages yields null instead of
	/// throwing.
	/// </summary>
	internal override PdfExternalObject? LoadAsForm(PdfDocument containerDoc, string? path, Stream stream, Uri? uri, bool isLocal)
	{
		using (PdfDocument doc = LoadDocument(path, stream, uri, isLocal))
		{
			// Closes the underlying stream on dispose only for locally opened input.
			doc.CloseStream = isLocal;
			if (doc.Pages.Count > 0)
			{
				PdfForm attachment = doc.Pages[0].ConvertToForm(containerDoc);
				string? metaValue = doc.Metadata.Value;
				// Metadata is copied only when present, so an existing form metadata value is not
				// cleared by a null.
				if (metaValue is not null)
					attachment.Metadata.Value = metaValue;
				return attachment;
			}
			else
			{
				return null;
			}
		}
	}
}
