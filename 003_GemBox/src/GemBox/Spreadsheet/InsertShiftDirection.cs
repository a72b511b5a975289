namespace GemBox.Spreadsheet
{
	/// <summary>
	/// Specifies the direction to shift existing cells to.
	/// </summary>
	public enum InsertShiftDirection
	{
		/// <summary>
		/// Shift the cells to the right.
		/// </summary>
		Right,

		/// <summary>
		/// Shift the cells downward.
		/// </summary>
		Down
	}
}
