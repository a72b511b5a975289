namespace GemBox.Pdf.Security;

using System.Diagnostics;
using GemBox.Pdf.Objects;

internal sealed class PdfLoadingEncryptedEventArgs : EventArgs
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal PdfString DocumentId { get; }

	public PdfEncryption Encryption { get; }

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal PdfSetPasswordResult SetPasswordResult { get; private set; }

	internal PdfLoadingEncryptedEventArgs(PdfString documentId, PdfEncryption encryption)
	{
		DocumentId = documentId;
		Encryption = encryption;
	}

	/// <summary>
	/// Sets the password for decrypting the document's encrypted content.
	/// Returns <c>true</c> if the password is the user or owner password, otherwise <c>false</c>.
	/// </summary>
	/// <param name="password">The password to set for decrypting the document's encrypted content.</param>
	/// <returns><c>true</c> if the password is the user or owner password, otherwise <c>false</c>.</returns>
	/// <exception cref="ArgumentNullException">The <paramref name="password"/> is <c>null</c>.</exception>
	public bool SetPassword(string password)
	{
		// For any encryption other than password-based, the password is ignored and the result is
		// the default, so the method returns false.
		SetPasswordResult = Encryption is PdfPasswordEncryption passwordEncryption
			? passwordEncryption.SetPassword(password ?? throw new ArgumentNullException(nameof(password)), DocumentId)
			: default;

		// Only a result of Correct counts as success; the result itself is kept for the code that
		// raised the event.
		return SetPasswordResult == PdfSetPasswordResult.Correct;
	}
}
