/// <summary>
/// A null return means that property has no value.
/// </summary>
internal interface ILayoutProperties
{
    EncodingStyle? GetLayoutBox();
    PbmColorType? GetLayoutSpacing();
    SampleSize? GetSampleSize();
}
