internal sealed class PlaceholderSlot
{
    public PlaceholderSlot() { }
}
