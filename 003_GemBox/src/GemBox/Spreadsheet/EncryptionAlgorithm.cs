namespace GemBox.Spreadsheet
{
	/// <summary>
	/// The type of encryption to use.
	/// </summary>
	internal enum EncryptionAlgorithm
	{
		/// <summary>
		/// No encryption at all.
		/// </summary>
		None = 0,
        
		/// <summary>
		/// Traditional PKWare encryption.
		/// </summary>
		PkzipWeak,
        
		/// <summary>
		/// WinZip AES encryption (128 key bits).
		/// </summary>
		WinZipAes128,
        
		/// <summary>
		/// WinZip AES encryption (256 key bits).
		/// </summary>
		WinZipAes256,
	}
}
