using System;

internal sealed class SectionKind
{
    private int value;
    private SectionKind(int value)
    {
        this.value = value;
    }
    public static readonly SectionKind Primary = new SectionKind(1);
    public static readonly SectionKind Secondary = new SectionKind(2);
    public static readonly SectionKind Tertiary = new SectionKind(3);
    public int GetValue()
    {
        return value;
    }
    /// <summary>
    /// Any value other than 2 or 3 maps to Primary, including 1 and all unknown values.
    /// </summary>
    public static SectionKind FromValue(int value)
    {
        switch (value)
        {
            case 1: { return Primary; }
            case 2: { return Secondary; }
            case 3: { return Tertiary; }
        }
        return Primary;
    }
}
