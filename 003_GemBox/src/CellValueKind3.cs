/*
 * Two kinds of cell value: a plain string or a cell reference.
 */
using System;

internal enum CellValueKind3
{
    String,
    CellReference,
}
