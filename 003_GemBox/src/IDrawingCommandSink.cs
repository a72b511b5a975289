/*
 * Receiver of drawing commands: glyphs, rectangles and images placed by integer arguments, path
 * fill, stroke and close, and pen state set as one pen, as an array, or at an index.
 */
using System;

internal interface IDrawingCommandSink
{
    #region Methods

    void DrawGlyph(
        Int32 p0,
        Int32 p1,
        Int32 p2,
        Expression p3);

    void DrawRect(
        Int32 p0,
        Int32 p1,
        Int32 p2,
        IRangeProvider p3);

    void FillPath(
        CellReference p0,
        IRangeProvider p1);

    void StrokePath(
        IRangeProvider p0,
        Expression p1);

    void ClosePath();
    void SetPen(IRangeProvider p0);
    void SetPens(IRangeProvider[] p0);
    void SetPenAt(IRangeProvider p0, Int32 p1);

    void DrawImage(
        Int32 p0,
        Int32 p1,
        Int32 p2,
        CellReference p3,
        IRangeProvider p4);

    #endregion
}
