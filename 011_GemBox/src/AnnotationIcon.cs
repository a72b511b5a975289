/// <summary>
/// Lists annotation icons; Microphone and Sound carry the CMapInfo names "Mic" and "Speaker".
/// </summary>
internal enum AnnotationIcon
{
    [CMapInfo(null, false)]
    Unknown = 0,
    Ear = 1,
    [CMapInfo("Mic", false)]
    Microphone = 2,
    [CMapInfo("Speaker", false)]
    Sound = 3,
}
