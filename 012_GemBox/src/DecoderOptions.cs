/// <summary>
/// Reports image width, height, opacity, animation, interlacing and an optional PaletteEntry value.
/// </summary>
internal interface DecoderOptions
{
    int GetWidth();

    int GetHeight();

    bool IsOpaque();

    PaletteEntry? GetDuration();

    bool IsAnimated();

    bool IsInterlaced();
}
