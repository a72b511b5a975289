/*
 * Converts between PaintMode and PathPaintMode flag sets through two lookup tables, and tests or
 * toggles individual paint flags.
 */
#pragma warning disable 165

using System;

internal static class PaintOperatorExtensions
{
    private static readonly PathPaintMode[] RenderingModes = [PathPaintMode.Fill, PathPaintMode.Stroke, PathPaintMode.Fill | PathPaintMode.Stroke, PathPaintMode.None, PathPaintMode.Fill | PathPaintMode.Clip, PathPaintMode.Stroke | PathPaintMode.Clip, PathPaintMode.Fill | PathPaintMode.Stroke | PathPaintMode.Clip, PathPaintMode.Clip];

    /// <summary>
    /// A PaintMode's position in this table, cast to PathPaintMode, is its flag form; a value not
    /// listed gives -1.
    /// </summary>
    private static readonly PaintMode[] PaintModes = [PaintMode.None, PaintMode.Fill, PaintMode.Stroke, PaintMode.FillStroke, PaintMode.Clip, PaintMode.FillClip, PaintMode.StrokeClip, PaintMode.FillStrokeClip];

    public static bool HasPaint(this PaintMode paintMode, PathPaintMode mode)
    {
        return HasPaint((PathPaintMode)Array.IndexOf(PaintModes, paintMode), mode);
    }

    public static bool HasPaint(this PathPaintMode renderingMode, PathPaintMode mode)
    {
        // True only when every bit of mode is set: Fill|Stroke contains Fill, but it does not
        // contain Fill|Clip.
        return (renderingMode & mode) == mode;
    }

    public static PaintMode WithPaint(this PaintMode paintMode, PathPaintMode mode, bool add)
    {
        PathPaintMode renderingMode = (PathPaintMode)Array.IndexOf(PaintModes, paintMode);
        renderingMode = WithPaint(renderingMode, mode, add);

        // The result is the position of the new flags in RenderingModes, a differently ordered
        // table, cast to PaintMode; it is -1 if the flags are absent.
        return (PaintMode)Array.IndexOf(RenderingModes, renderingMode);
    }

    public static PathPaintMode WithPaint(this PathPaintMode renderingMode, PathPaintMode mode, bool add)
    {
        return add ? renderingMode | mode : renderingMode & ~mode;
    }
}
