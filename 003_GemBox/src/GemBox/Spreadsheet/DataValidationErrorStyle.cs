namespace GemBox.Spreadsheet
{
	/// <summary>
	/// Specifies the type of error that should be generated.
	/// </summary>
	public enum DataValidationErrorStyle
	{
		/// <summary>
		/// Stop.
		/// </summary>
		Stop,

		/// <summary>
		/// Warning.
		/// </summary>
		Warning,

		/// <summary>
		/// Information.
		/// </summary>
		Information,
	}
}
