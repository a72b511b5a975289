/// <summary>
/// Document part with Edge3 settings and an enabled flag, each with a getter and a setter.
/// </summary>
internal interface ISettingsHolder : IDocumentPart
{
    Edge3 GetSettings();
    void SetSettings(Edge3 settings);
    bool IsEnabled();
    void SetEnabled(bool enabled);
}
