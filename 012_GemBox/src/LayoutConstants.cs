/*
 * Holds shared read-only values built once on first use of the class: four FourPartVersion values
 * and two pairs of resource-defined names.
 */
using System.Collections.Generic;

static class LayoutConstants
{
    public static readonly FourPartVersion OneBit = new FourPartVersion(1, 0, 0, 0);
    public static readonly FourPartVersion FourBit = new FourPartVersion(4, 0, 0, 0);
    public static readonly FourPartVersion EightBit = new FourPartVersion(8, 0, 0, 0);
    public static readonly FourPartVersion RgbEightBit = new FourPartVersion(8, 8, 8, 0);

    /// <summary>
    /// Each sequence is a fixed two-element array exposed only as IEnumerable.
    /// </summary>
    public static readonly IEnumerable<string> PrimaryNames = new[] { StringResources.GetString(1104330733), StringResources.GetString(1104330524) };
    public static readonly IEnumerable<string> SecondaryNames = new[] { StringResources.GetString(1104330504), StringResources.GetString(1104330557) };
}
