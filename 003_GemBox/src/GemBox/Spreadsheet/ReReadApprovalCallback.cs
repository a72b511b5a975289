namespace GemBox.Spreadsheet
{
	using System;

	/// <summary>
	/// Called during a Save when an entry delegates it's compressed data to the application.
	/// </summary>
	/// <remarks>
	/// <para>
	/// When a ZipEntry has FileName or InputStream set, the application can also specify the
	/// <c>CompressedSize</c> and <c>Crc</c> for the <see cref="ZipFile"/> to write in the Zip header.
	/// This value is also used by <see cref="DeflateStream"/> to reread the data if necessary (such as
	/// when the generated entry is slightly larger than the original.)  In that scenario, <see cref="DeflateStream"/>
	/// will call an application-provided callback to get another instance of the original uncompessed data, 
	/// through the same InputStream delegate that was invoked.
	/// </para>
	///
	/// <para>
	/// The callback should ensure that the Position property of the input stream is 0 before this callback exits.
	/// </para>
	/// </remarks>
	internal delegate bool ReReadApprovalCallback(Int64 uncompressedSize, Int64 compressedSize, String filename);
}
