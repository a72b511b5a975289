/*
 * Abstract exception base that only derived types construct, with an optional inner exception.
 */
using System;

internal abstract class ParseException4 : Exception
{
	private protected ParseException4(string message, Exception innerException = null)
		: base(message, innerException)
	{
	}
}
