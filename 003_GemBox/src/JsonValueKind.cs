/*
 * JSON value kinds, with Number as the zero default and Null last at 4.
 */
using System;

internal enum JsonValueKind
{
    Number = 0,
    Bool = 1,
    String = 2,
    Object = 3,
    Null = 4
}
