/// <summary>
/// Annotation icon kinds; CMapInfo gives Attachment the name PushPin and gives Unknown null.
/// </summary>
internal enum AnnotationIcon2
{
    [CMapInfo(null, false)]
    Unknown,
    Graph,
    Paperclip,
    [CMapInfo("PushPin", false)]
    Attachment,
    Tag,
}
