/*
 * Extension methods that give a CacheBase a new HighContrastEffect, with or without a BoxRect
 * bounds, and return the CacheBase that call produces.
 */
using System.Windows;
using System.Windows.Controls.Primitives;

internal static class CmrExtensions {
    public static CacheBase ApplyCmr(this CacheBase cache) {
        return cache.__n2c1966897f8ba97701981968(new HighContrastEffect());
    }
    public static CacheBase ApplyCmr(this CacheBase cache, BoxRect bounds) {
        return cache.__n2c1966897f8ba97701981968(new HighContrastEffect(), bounds);
    }
}
