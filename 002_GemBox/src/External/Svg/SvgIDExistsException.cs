/*
 * SvgIDException subtype that adds only a message-forwarding constructor.
 */
namespace External.Svg;

internal class SvgIDExistsException : SvgIDException
{
    public SvgIDExistsException(string message)
        : base(message)
    {
    }
}
