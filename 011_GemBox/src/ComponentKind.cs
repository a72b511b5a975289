/// <summary>
/// Four component kinds, valued 0 to 3 in declaration order.
/// </summary>
internal enum ComponentKind
{
    Procedural,
    Document,
    Class,
    Designer
}
