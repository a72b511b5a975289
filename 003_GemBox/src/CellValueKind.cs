/*
 * Tags what a cell holds; Empty is zero, so a default value means no content.
 */
using System;

internal enum CellValueKind
{
    Empty = 0,
    Double = 1,
    String = 2,
    Bool = 3,
    Error = 4,
    SharedStringIndex = 5
}
