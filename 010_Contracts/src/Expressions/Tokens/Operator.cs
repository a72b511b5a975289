namespace Contracts.Expressions.Tokens
{
	/// <summary>
	/// Note: ***Make sure the ordering in Lexer.cs matches this order in this enum***
	/// (while Lexer.cs maps this to multiple operator strings)
	/// </summary>
	public enum Operator
	{
		/// <summary>
		/// The numeric order of these members must match the order of the operator table in
		/// Lexer.cs. Two-character operators such as '&gt;=' and '!$' begin with single-character
		/// ones.
		/// </summary>
		OpenBracket,            // '('
		CloseBracket,           // ')'
		Equals,                 // '='
		NotEquals,              // '<>'
		And,                    // '&'
		Or,                     // '|'
		Comma,                  // ','
		Not,                    // '!'
		Contains,               // '$'
		GreaterThan,            // '>'
		LessThan,               // '<'
		GreaterThanOrEqualTo,   // '>='
		LessThanOrEqualTo,      // '<='
		DoesntContain,          // '!$'
	}
}
