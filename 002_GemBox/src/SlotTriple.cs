/// <summary>
/// Holds exactly three CharacterTable instances, each created empty up front, and exposes the array
/// itself.
/// </summary>
internal sealed class SlotTriple
{
    private readonly CharacterTable[] __fonts;

    public SlotTriple()
    {
        this.__fonts = new CharacterTable[3];
        for (int i = 0; i < 3; i++)
        {
            this.__fonts[i] = new CharacterTable();
        }
    }

    public CharacterTable[] GetSlots() => this.__fonts;
}
