/*
 * Blend modes mapped to XML names through XEnum attributes, with Normal marked as the fallback.
 */
using GemBox.Xml;

internal enum BlendMode2
{
    /// <summary>
    /// None is pinned to 0, so a default BlendMode2 is None, not the fallback Normal.
    /// </summary>
    [XEnum("none")] None = 0,
    [XEnum("norm", IsFallback = true)] Normal, // Fallback
    [XEnum("lighten")] Lighten,
    [XEnum("lightenLess")] LightenLess,
    [XEnum("darken")] Darken,
    [XEnum("darkenLess")] DarkenLess,
}
