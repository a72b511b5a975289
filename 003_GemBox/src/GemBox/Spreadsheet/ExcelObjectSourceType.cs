namespace GemBox.Spreadsheet
{
	/// <summary>
	/// Specifies the method of object source determination.
	/// </summary>
	public enum ExcelObjectSourceType
	{
		/// <summary>
		/// Object is embedded and contains the data of the source file.
		/// </summary>
		Embed,

		/// <summary>
		/// Object is linked to the source file.
		/// </summary>
		Link,

		/// <summary>
		/// Object is embedded and also linked to the source file.
		/// </summary>
		EmbedAndLink,
	}
}
