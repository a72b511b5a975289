/*
 * Exception carrying only a message, which is passed unchanged to the base Exception.
 */
using System;

internal class ExpressionException : Exception
{
	public ExpressionException(string message) : base(message)
	{
	}
}
