/// <summary>
/// Supplies an ffp object through one parameterless GetFont call.
/// </summary>
internal interface IFontSource
{
    ffp GetFont();
}
