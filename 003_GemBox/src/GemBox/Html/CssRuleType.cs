namespace GemBox.Html
{
	/// <summary>
	/// Specifies CSS rule type.
	/// </summary>
	internal enum CssRuleType
	{
		/// <summary>
		/// Style rule.
		/// </summary>
		Rule,

		/// <summary>
		/// Group rule.
		/// </summary>
		Group,

		/// <summary>
		/// Instruction rule.
		/// </summary>
		Instruction
	}
}
