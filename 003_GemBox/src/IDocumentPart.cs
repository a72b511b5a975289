/// <summary>
/// Exposes a helper of type IAxisSettings through GetHelper; ISettingsHolder builds on it.
/// </summary>
internal interface IDocumentPart
{
    IAxisSettings GetHelper();
}
