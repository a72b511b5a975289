/*
 * Four underline styles; Single is the zero default.
 */
using System;

internal enum UnderlineStyle
{
    Single,
    Double,
    Wavy,
    WavyDouble
}
