
internal sealed class LayoutNode2
{
    public int Level, Index, Offset, Length, Count;
    public int[] Values;
    /// <summary>
    /// The first argument becomes Index and the second becomes Level.
    /// </summary>
    public LayoutNode2(int w, int h)
    {
        Index = w;
        Level = h;
    }
    public override string ToString() => ResourceStrings.ResolveString(1898374111) + Level.ToString() + ResourceStrings.ResolveString(1898374093) + Index.ToString() + ResourceStrings.ResolveString(1898374082) + Offset.ToString() + ResourceStrings.ResolveString(1898379853) + Length.ToString() + ResourceStrings.ResolveString(1898374135) + Count.ToString() + ResourceStrings.ResolveString(1898366549);
}
