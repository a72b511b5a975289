namespace GemBox.Spreadsheet
{
	/// <summary>
	/// An enum that provides the various options that can be used with
	/// ZipFile.UseZip64WhenSaving and ZipOutputStream.UseZip64WhenSaving properties.
	/// </summary>
	internal enum Zip64Option
	{
        /// <summary>
        /// Don't use Zip64 extensions when saving; throw an exception if an archive's contents require Zip64 semantics to save.
        /// </summary>
        Never = 0,
		/// <summary>
		/// Default has the same value as Never, so it means Never, and formatting the value 0 may
		/// produce either name.
		/// </summary>
		Default = 0,

        /// <summary>
        /// Zip64 extensions will be used when necessary; for example when files are over 0xFFFFFFFF bytes in size or there are more than 65535 files in an archive.
        /// </summary>
        AsNecessary = 1,

        /// <summary>
        /// Zip64 extensions will always be used when saving an archive, whether they are required to store the entries in the archive or not.
        /// </summary>
        Always = 2,
	}
}
