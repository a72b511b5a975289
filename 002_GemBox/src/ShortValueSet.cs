/// <summary>
/// Holds six 16-bit values for a record. Each has a public getter and an internal setter. Setters
/// store the value as given, with no validation and no effect on the other five.
/// </summary>
internal sealed class ShortValueSet : RecordBase
{
    private short first;
    private short second;
    private short third;
    private short fourth;
    private short fifth;
    private short sixth;

    public short First()
    {
        return first;
    }

    internal void SetFirst(short value)
    {
        first = value;
    }

    public short Second()
    {
        return second;
    }

    internal void SetSecond(short value)
    {
        second = value;
    }

    public short Third()
    {
        return third;
    }

    internal void SetThird(short value)
    {
        third = value;
    }

    public short Fourth()
    {
        return fourth;
    }

    internal void SetFourth(short value)
    {
        fourth = value;
    }

    public short Fifth()
    {
        return fifth;
    }

    internal void SetFifth(short value)
    {
        fifth = value;
    }

    public short Sixth()
    {
        return sixth;
    }

    internal void SetSixth(short value)
    {
        sixth = value;
    }
}
