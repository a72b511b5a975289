/// <summary>
/// Tries to map a name and an index to a LineBreakClass.
/// </summary>
internal interface INameLookup
{
    bool TryLookup(string name, int index, out LineBreakClass result);
}
