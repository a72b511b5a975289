namespace Contracts.Expressions.Clauses
{
	/// <summary>
	/// A binary logical operation between two expression clauses.
	/// (Not a unary operator like the 'Not' operation on a single operand expression.)
	/// </summary>
	public enum BooleanOperatorType
	{
		/// <summary>
		/// Operands of a binary operation; the unary Not is not part of this enum.
		/// </summary>
		AND,
		OR
	}
}
