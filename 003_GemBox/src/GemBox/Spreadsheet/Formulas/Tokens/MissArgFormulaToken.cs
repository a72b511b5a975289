#region Using directives


#endregion

namespace GemBox.Spreadsheet.Formulas.Tokens
{
	#region MissArgFormulaToken

	/// <summary>
	/// Represents the ptgMissArg token.
	/// </summary>
	/// <remarks>
	/// This token doesn't have additional bytes.<br/>
	/// Example: If no value for IF is specified in formula IF(A1, , "empty"), then MissArgFormulaToken is used.
	/// </remarks>
	internal class MissArgFormulaToken : FormulaToken
	{
		#region Public constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="MissArgFormulaToken"/> class.
		/// </summary>
		public MissArgFormulaToken()
			: base(FormulaTokenCode.MissArg, 1, FormulaTokenType.Operand)
		{
		}

		#endregion

		#region ToString

		/// <summary>
		/// Empty text, so a left-out argument shows as nothing between its commas.
		/// </summary>
		public override string ToString()
		{
			return string.Empty;
		}

		#endregion
	}

	#endregion
}
