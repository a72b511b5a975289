/*
 * Detects once, in the static constructor, whether the HarfBuzzSharp assembly can be loaded, and
 * declares the native hb_font_set_ptem entry point. A FileNotFoundException naming that assembly
 * sets HasHarfBuzz to false; any other exception is not caught here.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace GemBox.Drawing.Text.Formatting;

internal static class HarfBuzzInterop
{
    public static readonly bool HasHarfBuzz;

    static HarfBuzzInterop()
    {
        try
        {
            HasHarfBuzz = HasHarfBuzzCore();
        }
        catch (FileNotFoundException ex) when (ex.FileName.StartsWith("HarfBuzzSharp, Version=", StringComparison.Ordinal))
        {
            HasHarfBuzz = false;
        }
    }

    private static bool HasHarfBuzzCore() => typeof(HarfBuzzSharp.Buffer) is not null;

    private const string libHarfBuzzSharp = "libHarfBuzzSharp";

    [DllImport(libHarfBuzzSharp, CallingConvention = CallingConvention.Cdecl, ExactSpelling = false)]
    public static extern void hb_font_set_ptem(IntPtr font, float ptem);
}
