/// <summary>
/// Whether a run holds glyphs or an embedded object.
/// </summary>
internal enum RunKind
{
    Glyphs = 0,
    EmbeddedObject = 1,
}
