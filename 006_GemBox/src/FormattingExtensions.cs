/*
 * Extension overloads that set a font filter on a Canvas2 and return what SetFilter returns. Each
 * builds a FontFilter from a font key, with an optional float and an optional color list. The
 * overloads that take a Context pass it on to SetFilter. Overloads without a key use
 * FontKeys.GetDefault().
 */
using System;

internal static class FormattingExtensions
{
    public static Canvas2 ApplyFormat(this Canvas2 a) => ApplyFormat(a, FontKeys.GetDefault());

    public static Canvas2 ApplyFormat(this Canvas2 a, FontKey b) => a.SetFilter(new FontFilter(b));

    public static Canvas2 ApplyFormat(this Canvas2 a, FontKey b, float c) => a.SetFilter(new FontFilter(b, c));

    public static Canvas2 ApplyFormat(this Canvas2 a, FontKey b, ReadOnlyMemory<Color2> c) => a.SetFilter(new FontFilter(b, c));

    public static Canvas2 ApplyFormat(this Canvas2 a, FontKey b, float c, ReadOnlyMemory<Color2> d) => a.SetFilter(new FontFilter(b, c, d));

    public static Canvas2 ApplyFormat(this Canvas2 a, Context b) => ApplyFormat(a, FontKeys.GetDefault(), b);

    public static Canvas2 ApplyFormat(this Canvas2 a, FontKey b, Context c) => a.SetFilter(new FontFilter(b), c);

    public static Canvas2 ApplyFormat(this Canvas2 a, FontKey b, float c, Context d) => a.SetFilter(new FontFilter(b, c), d);

    public static Canvas2 ApplyFormat(this Canvas2 a, FontKey b, ReadOnlyMemory<Color2> c, Context d) => a.SetFilter(new FontFilter(b, c), d);

    public static Canvas2 ApplyFormat(this Canvas2 a, FontKey b, float c, ReadOnlyMemory<Color2> d, Context e) => a.SetFilter(new FontFilter(b, c, d), e);
}
