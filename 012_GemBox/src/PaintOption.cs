/*
 * Flags enum where Both is Horizontal OR Vertical, which is 3.
 */
using System;

[Flags]
internal enum PaintOption
{
    None = 0,
    Horizontal = 1,
    Vertical = 2,
    Both = Horizontal | Vertical
}
