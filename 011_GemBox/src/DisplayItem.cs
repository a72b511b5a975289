internal sealed partial class DisplayItem : dtk, ke, dnd
{
    public DisplayItem()
    {
        // Scale starts at 1 instead of the field's zero default.
        scale = 1d;
    }
}
