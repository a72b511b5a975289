namespace GemBox.Spreadsheet
{
	using System;

	/// <summary>
	/// A callback allowing the application to specify whether to compress a given file.
	/// </summary>
	/// 
	/// <remarks>
	/// <para>
	/// Some files are already compressed; it makes no sense to attempt compression of
	/// these files within the zip archive.  This delegate allows application logic to
	/// determine whether compression should be used on a file based on any arbitrary
	/// logic at runtime.
	/// </para>
	/// </remarks>
	/// <param name="localFilename">the filename for the file on the local filesystem</param>
	/// <param name="filenameInArchive">the name of the file as it would be stored in the archive.</param>
	/// <returns>true if the file should be compressed, false otherwise.</returns>
	internal delegate bool WantCompressionCallback(String localFilename, String filenameInArchive);
}
