/*
 * Bit flags that are powers of two so they can combine, e.g. OpenStart | LocalMax is 5.
 */
using System.Runtime.CompilerServices;

internal enum ExtremaFlags
{
    None = 0,
    OpenStart = 1,
    OpenEnd = 2,
    LocalMax = 4,
    LocalMin = 8
}
