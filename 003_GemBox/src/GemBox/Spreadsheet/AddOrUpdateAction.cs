namespace GemBox.Spreadsheet
{
	/// <summary>
	/// A settable flag to control the behavior of Add or Update operations.
	/// </summary>
	internal enum AddOrUpdateAction
	{
		/// <summary>
		/// Only add an entry to the archive.
		/// </summary>    
		AddOnly,

		/// <summary>
		/// Add an entry to the archive, or update it if it already exists.
		/// </summary>
		AddOrUpdate
	}
}
