/*
 * Lists the raster and vector formats that an image on a shape can have.
 */
namespace External.Rendering.DocumentObjectModel.Shapes
{
    internal enum ImageFormat
    {
        Bmp,
        Exif,
        Ico,
        Jpeg,
        Gif,
        Png,
        Tiff,
        Emf,
        Wmf
    }
}
