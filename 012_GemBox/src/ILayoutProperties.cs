/// <summary>
/// Declares three optional properties, each of which may return null.
/// </summary>
internal interface ILayoutProperties
{
    EncodingStyle? GetEncodingStyle();
    PbmColorType? GetColorType();
    SampleSize? GetSampleSize();
}
