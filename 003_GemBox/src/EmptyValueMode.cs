/*
 * How empty values are treated: as Zero, which is the default, as a Gap, or spanned.
 */
using System;

internal enum EmptyValueMode
{
    Zero = 0,
    Gap = 1,
    Span = 2
}
