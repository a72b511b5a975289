/*
 * SvgIDException subtype that adds only a message-forwarding constructor.
 */
namespace External.Svg;

internal class SvgIDWrongFormatException : SvgIDException
{
    public SvgIDWrongFormatException(string message)
        : base(message)
    {
    }
}
