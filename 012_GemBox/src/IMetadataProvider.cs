/// <summary>
/// Most getters return nullable values, so callers must handle null before use.
/// </summary>
internal interface IMetadataProvider
{
    PngBitDepth? GetBounds();
    PixelColorType? GetOffset();
    PngFilterType? GetLayer();
    ITransformInfo GetTransform();
    int GetCount();
    float? GetOpacity();
    ParticleSettings GetParticleSettings();
    byte GetFlags();
    InterlaceMethod? GetDetail();
    bool IsEnabled();
    PngChunkExclusion? GetStyle();
    ClearMode GetPath();
}
