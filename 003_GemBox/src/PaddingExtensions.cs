/// <summary>
/// Grows an IStyleContext's box to at least the requested size. Each side takes the larger of the
/// request and GetFormat's size, so 100×20 on an 80×30 box gives 100×30. BoxPad fit and the given
/// alignment are then applied through SheetRenderer.bmyk.
/// </summary>
internal static class PaddingExtensions
{
    public static IStyleContext AddPadding(this IStyleContext elementsEnumerable, int width, int height)
    {
        return AddPadding(elementsEnumerable, width, height, default(ColorValue3));
    }

    public static IStyleContext AddPadding(this IStyleContext elementsEnumerable, int width, int height, ColorValue3 alignment)
    {
        Header desiredSize = elementsEnumerable.GetFormat();

        Image sizeProperties = new Image();
        sizeProperties.camu(new Header(System.Math.Max(width, desiredSize.GetX()), System.Math.Max(height, desiredSize.GetY())));
        sizeProperties.camo(ImageFitMode.BoxPad);
        sizeProperties.camw(DefaultProvider.amim());
        sizeProperties.cane(alignment);

        return SheetRenderer.bmyk(elementsEnumerable, sizeProperties);
    }
}
