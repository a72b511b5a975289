/// <summary>
/// Gives access to a frame, its width and height, and export metadata.
/// </summary>
internal interface Extent
{
    PixelFormatInfo GetFrame();

    int Width();

    int Height();

    ExportSettings GetMetadata();
}
