/// <summary>
/// Says whether pixel alpha is absent (0), associated (1) or unassociated (2).
/// </summary>
internal enum AlphaMode3
{
    None = 0,
    Associated = 1,
    Unassociated = 2
}
