namespace GemBox.Spreadsheet
{
	/// <summary>
	/// Specifies what to do when free limits are reached.
	/// </summary>
	public enum FreeLimitReachedAction
	{
		/// <summary>
		/// Throw an exception.
		/// </summary>
		ThrowException,

		/// <summary>
		/// Trim worksheets and continue (save content or print).
		/// </summary>
		Stop,

		/// <summary>
		/// Trim worksheets and continue (save content or print) with a trial notification. Does not require a license.
		/// </summary>
		ContinueAsTrial
	}
}
