/*
 * Returns true when any of three probes succeeds, stopping at the first success.
 */
using System;

internal static class ImageSupport
{
    public static Boolean IsKnownFormat()
    {
        return ImageSignatureProbe.qlo() || BitmapProbe.wau() || ImageSignatureProbe.qlp();
    }
}
