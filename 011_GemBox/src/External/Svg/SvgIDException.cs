/*
 * Base format exception for SVG ID errors, carrying only a message.
 */
namespace External.Svg
{
	using System;

	internal class SvgIDException : FormatException
	{
		public SvgIDException(string message) : base(message)
		{
		}
	}
}
