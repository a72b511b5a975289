/*
 * Flags where BoldItalicSimulation equals BoldSimulation | ItalicSimulation, that is 1 | 2 = 3.
 */
using System;

[Flags]
internal enum FontSimulation : int
{
    None = 0,

    BoldSimulation = 1,

    ItalicSimulation = 2,

    BoldItalicSimulation = 3,
}
