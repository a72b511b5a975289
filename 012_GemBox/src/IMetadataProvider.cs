/// <summary>
/// Encoding settings. Bit depth, color type, filter type, opacity, interlace method and chunk
/// exclusion come back as nullable values, so callers must handle null.
/// </summary>
internal interface IMetadataProvider
{
    PngBitDepth? GetBitDepth();
    PixelColorType? GetColorType();
    PngFilterType? GetFilterType();
    ITransformInfo GetTransform();
    int GetCount();
    float? GetOpacity();
    ParticleSettings GetParticleSettings();
    byte GetFlags();
    InterlaceMethod? GetInterlaceMethod();
    bool IsEnabled();
    PngChunkExclusion? GetChunkExclusion();
    ClearMode GetPath();
}
