using System.Collections.Generic;
using Contracts.Expressions.Clauses;
using Contracts.Expressions.Tokens;

namespace Contracts.Expressions
{
	/// <summary>
	/// Function signiture required of a function that turns a token and the tokens that follow it into a clause.
	/// </summary>
	/// <param name="token_text"></param>
	/// <param name="tokens"></param>
	/// <param name="parameters"></param>
	/// <returns></returns>
	public delegate Clause TokenParser(string token_text, Queue<Token> tokens, ParserParameters parameters);
}
