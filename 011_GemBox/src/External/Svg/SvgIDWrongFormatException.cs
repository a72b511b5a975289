/*
 * SvgIDException subtype named for an ID in the wrong format.
 */
namespace External.Svg
{
	internal class SvgIDWrongFormatException : SvgIDException
	{
		public SvgIDWrongFormatException(string message) : base(message)
		{
		}
	}
}
