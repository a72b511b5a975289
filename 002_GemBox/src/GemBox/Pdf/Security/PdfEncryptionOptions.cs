using System;

namespace GemBox.Pdf.Security;

/// <summary>
/// Defines encryption options.
/// </summary>
[Flags]
public enum PdfEncryptionOptions
{
	/// <summary>
	/// No options are applied.
	/// </summary>
	None = 0,

	/// <summary>
	/// Encrypts all strings in the PDF document, regardless of their context.
	/// In addition to document text, this includes document metadata, encryption-specific information,
	/// outline item titles, annotation text, interactive form field attributes, embedded file attributes, and so on.
	/// </summary>
	EncryptStrings = 1,

	/// <summary>
	/// Encrypts all streams in the PDF document, including those within metadata, embedded files, and content streams.
	/// </summary>
	EncryptStreams = 2,

	/// <summary>
	/// Encrypts strings and streams.
	/// </summary>
	EncryptContent = EncryptStrings | EncryptStreams,

	/// <summary>
	/// Encrypts embedded files.
	/// This option has a meaning only with the <see cref="PdfEncryptionAlgorithm.AES"/> algorithm.
	/// </summary>
	EncryptEmbeddedFiles = 4,

	/// <summary>
	/// Encrypts the document metadata.
	/// This option has a meaning only with the <see cref="PdfEncryptionAlgorithm.AES"/> algorithm.
	/// </summary>
	EncryptMetadata = 8,

	/// <summary>
	/// Encrypts content streams, embedded files and document metadata.
	/// </summary>
	EncryptAll = EncryptContent | EncryptEmbeddedFiles | EncryptMetadata
}
