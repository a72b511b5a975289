/*
 * Bit set of value types with named unions; Any equals BooleanOrIntegerOrNumber (7) and leaves out
 * Expression (8).
 */
using System;

internal enum ValueTypeFlags
{
    None = 0,
    Boolean = 1 << 0,
    Integer = 1 << 1,
    Number = 1 << 2,
    Expression = 1 << 3,
    BooleanOrInteger = Boolean | Integer,
    IntegerOrNumber = Integer | Number,
    BooleanOrIntegerOrNumber = Boolean | Integer | Number,
    Any = BooleanOrIntegerOrNumber
}
