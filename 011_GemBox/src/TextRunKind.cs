/// <summary>
/// Text run kinds: characters, an embedded object, an end of line or an end of paragraph.
/// </summary>
internal enum TextRunKind
{
    Characters,
    EmbeddedObject,
    EndOfLine,
    EndOfParagraph,
}
