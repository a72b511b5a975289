namespace GemBox.Pdf.Security;

/// <summary>
/// Defines encryption algorithms.
/// </summary>
public enum PdfEncryptionAlgorithm
{
	/// <summary>
	/// The RC4 encryption, using the key lengths between 5 (40-bit) and 16 (128-bit).
	/// </summary>
	RC4,

	/// <summary>
	/// The AES 128-bit encryption.
	/// </summary>
	AES
}
