/*
 * SvgIDException subtype named for an ID that already exists.
 */
namespace External.Svg
{
	internal class SvgIDExistsException : SvgIDException
	{
		public SvgIDExistsException(string message) : base(message)
		{
		}
	}
}
