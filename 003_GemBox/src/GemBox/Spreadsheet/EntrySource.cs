namespace GemBox.Spreadsheet
{
	using System.IO;

	/// <summary>
	/// Indicates the source of an entry.
	/// </summary>
	internal enum EntrySource
	{
		/// <summary>
		/// Default value.
		/// </summary>
		None,
        
		/// <summary>
		/// The entry was read from a zip archive.
		/// </summary>
		Zipfile = 2,
        
		/// <summary>
		/// The entry was created from a file on the filesystem.
		/// </summary>
		Filesystem = 1,
        
		/// <summary>
		/// The entry was created from a stream.
		/// </summary>
		Stream = 3,
	}
}
