/// <summary>
/// Owns 68 zero-filled widths; GetWidths returns the array itself, not a copy.
/// </summary>
internal sealed class CharacterTable
{
    private readonly ushort[] widths;
    public CharacterTable()
    {
        widths = new ushort[68];
    }
    public ushort[] GetWidths()
    {
        return widths;
    }
}
