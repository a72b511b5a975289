/// <summary>
/// Holds five characters with plain get and set accessors, all set through the constructor, and can
/// render the first character's UTF-16 code as text.
/// </summary>
internal class CharacterGroup
{
    char first;
    char second;
    char third;
    char fourth;
    char fifth;

    public CharacterGroup(char first, char second, char third, char fourth, char fifth)
    {
        this.SetFirst(first);
        this.SetSecond(second);
        this.SetThird(third);
        this.SetFourth(fourth);
        this.SetFifth(fifth);
    }

    public char GetFirst()
    {
        return this.first;
    }

    public void SetFirst(char value)
    {
        this.first = value;
    }

    public char GetSecond()
    {
        return this.second;
    }

    public void SetSecond(char value)
    {
        this.second = value;
    }

    public char GetThird()
    {
        return this.third;
    }

    public void SetThird(char value)
    {
        this.third = value;
    }

    public char GetFourth()
    {
        return this.fourth;
    }

    public void SetFourth(char value)
    {
        this.fourth = value;
    }

    public char GetFifth()
    {
        return this.fifth;
    }

    public void SetFifth(char value)
    {
        this.fifth = value;
    }

    string GetRangeText()
    {
        // Both numbers come from the first character: its code is written once with default
        // formatting and once with a format string from resources, joined by a separator that is
        // also loaded from resources.
        return ((ushort)this.GetFirst()).ToString() + ResourceStrings.GetString(-1865303388) + ((ushort)this.GetFirst()).ToString(ResourceStrings.GetString(-1865222575));
    }
}
