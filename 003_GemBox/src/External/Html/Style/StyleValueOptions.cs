/*
 * Flags that qualify a style value; Important and Default can combine into 3.
 */
using System;

namespace External.Html.Style
{
    [Flags]
    internal enum StyleValueOptions
    {
        None = 0,
        Important = 1,
        Default = 2
    }
}
