/*
 * Exception that passes its message unchanged to ParserBaseException.
 */
namespace GemBox.Document
{
	internal sealed class ParserException : ParserBaseException
	{
		public ParserException(string message)
			: base(message)
		{
		}
	}
}
