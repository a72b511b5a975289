/*
 * Axis flags: Horizontal is 1 and Vertical is 2, so Both equals 3.
 */
using System;

[Flags]
internal enum AxisDirection
{
    None = 0,
    Horizontal,
    Vertical,
    Both = Horizontal | Vertical
}
