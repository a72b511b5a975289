/// <summary>
/// Glyph positioning phases, before or after, or None, implicitly numbered 0 to 2.
/// </summary>
internal enum GposPhase
{
    PreGPos,
    PostGpos,
    None
}
