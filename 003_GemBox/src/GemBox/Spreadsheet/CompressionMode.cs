namespace GemBox.Spreadsheet
{
	/// <summary>
	/// Describes whether compression will be applied to streams read or written.
	/// </summary>
	internal enum CompressionMode
	{
		/// <summary>
		/// For writing, compression will be applied to the write operations; this wraps a stream using an <see cref="DeflateStream"/>.
		/// </summary>
		Compress,

		/// <summary>
		/// For reading, the data will be decompressed as it is read.
		/// </summary>
		Decompress
	}
}
