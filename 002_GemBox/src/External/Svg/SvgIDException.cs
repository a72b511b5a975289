/*
 * FormatException subtype that only passes its message to the base.
 */
using System;

namespace External.Svg;

internal class SvgIDException : FormatException
{
    public SvgIDException(string message)
        : base(message)
    {
    }
}
