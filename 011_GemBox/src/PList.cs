/*
 * Hands the character span and font source to a new TextSink over the target, then returns that
 * same target so calls chain.
 */
using System;
using System.Runtime.CompilerServices;

internal static class TextWriteExtensions
{
    public static TextTarget WriteText(this TextTarget a, ReadOnlySpan<char>b, IFontSource2 c)
    {
        new TextSink(a).bdtk(b, c);
        return a;
    }
}
