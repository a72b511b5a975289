/*
 * Resolves palette colors either by PaletteColorKey or by name. A name is first turned into a key
 * through a case-insensitive dictionary, which is built once from hcf.boaw over the key type. The
 * key's integer value then indexes a fixed table of ColorValue2 entries in DefaultPalette.
 * Unknown, null or empty names and out-of-range keys all return false with a default value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal static class ColorPalette
{
    /// <summary>
    /// Keyed by each item's Name with StringComparer.OrdinalIgnoreCase, so a lookup matches a name
    /// regardless of case.
    /// </summary>
    private static readonly Dictionary<string, PaletteColorKey> MapNameToColor = hcf.boaw(typeof(PaletteColorKey)).ToDictionary(h => h.Name, h => (PaletteColorKey)h.GetValue(null), StringComparer.OrdinalIgnoreCase);

    private static readonly IPaletteLookup Mapper = GetMapper();

    private static IPaletteLookup GetMapper() => new DefaultPalette();

    public static bool TryGetColor(PaletteColorKey namedColor, out ColorValue2 value) => Mapper.TryGetColor(namedColor, out value);

    public static bool TryGetColor(string namedColor, out ColorValue2 value)
    {
        if (!string.IsNullOrEmpty(namedColor) && MapNameToColor.TryGetValue(namedColor, out var color))
            return Mapper.TryGetColor(color, out value);

        value = default;
        return false;
    }

    private sealed class DefaultPalette : IPaletteLookup
    {
        /// <summary>
        /// The table holds 33 entries, so only keys whose integer value is 0 to 32 resolve.
        /// </summary>
        private readonly ColorValue2[] colorValuesTable =
        [
            new(255, 180, 180, 180),
            new(255, 153, 180, 209),
            new(255, 0, 0, 0),
            new(255, 171, 171, 171),
            new(255, 240, 240, 240),
            new(255, 255, 255, 255),
            new(255, 160, 160, 160),
            new(255, 240, 240, 240),
            new(255, 160, 160, 160),
            new(255, 105, 105, 105),
            new(255, 227, 227, 227),
            new(255, 255, 255, 255),
            new(255, 0, 0, 0),
            new(255, 0, 0, 0),
            new(255, 185, 209, 234),
            new(255, 215, 228, 242),
            new(255, 109, 109, 109),
            new(255, 51, 153, 255),
            new(255, 255, 255, 255),
            new(255, 0, 102, 204),
            new(255, 244, 247, 252),
            new(255, 191, 205, 219),
            new(255, 67, 78, 84),
            new(255, 255, 255, 225),
            new(255, 0, 0, 0),
            new(255, 240, 240, 240),
            new(255, 240, 240, 240),
            new(255, 51, 153, 255),
            new(255, 0, 0, 0),
            new(255, 200, 200, 200),
            new(255, 255, 255, 255),
            new(255, 100, 100, 100),
            new(255, 0, 0, 0),
        ];

        public bool TryGetColor(PaletteColorKey namedColor, out ColorValue2 value)
        {
            var index = (int)namedColor;
            // Rejects negative and past-the-end values instead of throwing; for example, a key
            // cast from 33 returns false.
            if (index is < 0 || index >= this.colorValuesTable.Length)
            {
                value = default;
                return false;
            }

            value = this.colorValuesTable[index];
            return true;
        }
    }

    private interface IPaletteLookup
    {
        bool TryGetColor(PaletteColorKey namedColor, out ColorValue2 value);
    }
}
