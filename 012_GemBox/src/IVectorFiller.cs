/*
 * Fills a span of Vector4 pixels using a Cursor.
 */
using System;
using System.Numerics;

internal interface IVectorFiller
{
    void Fill(Span<Vector4> pixels, Cursor cursor);
}
