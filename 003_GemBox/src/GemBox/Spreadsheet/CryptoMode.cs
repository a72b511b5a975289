namespace GemBox.Spreadsheet
{
	/// <summary>
	/// Describes whether the cryptographic transform will be used to encrypt or decrypt data when writing or reading a stream.
	/// </summary>           
	internal enum CryptoMode
	{
		/// <summary>
		/// Encrypt data
		/// </summary>
		Encrypt,
        
		/// <summary>
		/// Decrypt data
		/// </summary>
		Decrypt
	}
}
