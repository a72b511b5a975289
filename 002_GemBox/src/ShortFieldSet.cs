/// <summary>
/// Stores six short values and an enabled flag for a FieldSetBase, with public getters and internal
/// setters so only code in this assembly can change them.
/// </summary>
internal sealed class ShortFieldSet : FieldSetBase
{
    private short firstGlyph;
    private short offset;
    private short secondGlyph;
    private short value;
    private short value1;
    private short value2;
    private bool enabled;
    public ShortFieldSet()
    {
    }
    /// <summary>
    /// Getter names follow position, not the field names: First and Second map to firstGlyph and
    /// secondGlyph, Third to value, Fourth to offset, and Fifth and Sixth to value1 and value2.
    /// </summary>
    public short FirstShort()
    {
        return firstGlyph;
    }
    internal void SetFirstShort(short Value)
    {
        firstGlyph = Value;
    }
    public short SecondShort()
    {
        return secondGlyph;
    }
    internal void SetSecondShort(short Value)
    {
        secondGlyph = Value;
    }
    public short ThirdShort()
    {
        return value;
    }
    internal void SetThirdShort(short Value)
    {
        value = Value;
    }
    public short FourthShort()
    {
        return offset;
    }
    internal void SetFourthShort(short Value)
    {
        offset = Value;
    }
    public short FifthShort()
    {
        return value1;
    }
    internal void SetFifthShort(short Value)
    {
        value1 = Value;
    }
    public short SixthShort()
    {
        return value2;
    }
    internal void SetSixthShort(short Value)
    {
        value2 = Value;
    }
    internal bool GetEnabled()
    {
        return enabled;
    }
    internal void SetEnabled(bool value)
    {
        enabled = value;
    }
}
