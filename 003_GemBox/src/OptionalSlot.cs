sealed partial class OptionalSlot<TColor> : ats<TColor> where TColor : unmanaged, IPixel<TColor>
{
    /// <summary>
    /// Both arguments are stored unchanged; a null alpha mode stays null.
    /// </summary>
    public OptionalSlot(AlphaDataMode? a, bool b)
    {
        nullableValue = a;
        enabled = b;
    }
}
