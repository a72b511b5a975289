namespace GemBox.Drawing.Imaging.Png {
    /// <summary>
    /// Values are the PNG colour type byte, a sum of 1 for palette, 2 for colour and 4 for alpha;
    /// for example, Indexed is 3 = 1 + 2.
    /// </summary>
    internal enum PngColorType : byte {

        // Summary:
        //     Greyscale.
        Greyscale = 0,
        //
        // Summary:
        //     Truecolor.
        Truecolor = 2,
        //
        // Summary:
        //     Indexed.
        Indexed = 3,
        //
        // Summary:
        //     Greyscale with alpha.
        GreyscaleWithAlpha = 4,
        //
        // Summary:
        //     Truecolor with alpha.
        TruecolorWithAlpha = 6
    }
}
