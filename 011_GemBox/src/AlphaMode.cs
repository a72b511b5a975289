/// <summary>
/// Says whether alpha is associated, unassociated, or left unspecified at zero.
/// </summary>
internal enum AlphaMode
{
    Unspecified = 0,
    AssociatedAlpha = 1,
    UnassociatedAlpha = 2,
}
