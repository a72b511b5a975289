/*
 * Flag set naming which axes apply; Both combines Horizontal and Vertical.
 */
using System;

[Flags]
internal enum AxisFlags
{
    None        = 0,
    Horizontal  = 1 << 0,
    Vertical    = 1 << 1,
    Both        = Horizontal | Vertical,
}
