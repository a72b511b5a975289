/*
 * Binds the macOS CoreText function listing available font URLs and returns its result as a raw
 * native pointer.
 */
using System.Runtime.InteropServices;

internal static class CoreTextNative
{
    /// <summary>
    /// By the CoreFoundation Copy naming rule, the caller owns the returned object and must release
    /// it.
    /// </summary>
    [DllImport("/System/Library/Frameworks/CoreText.framework/Versions/A/CoreText", EntryPoint = "CTFontManagerCopyAvailableFontURLs", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
    public static extern nint CTFontManagerCopyAvailableFontURLs();
}
