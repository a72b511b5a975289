/// <summary>
/// Converts a twip count to points (divide by 20), inches (divide by 1440), millimetres (inches
/// times 25.399931) and centimetres; e.g. 1440 twips gives 72 points and 1 inch.
/// </summary>
internal sealed class TwipsLength
{
    private double twips;

    public TwipsLength(double twip)
    {
        twips = twip;
    }

    public double ToPoints()
    {
        return this.twips / 20;
    }

    public double ToInches()
    {
        return this.twips / 1440;
    }

    public double ToMillimeters()
    {
        return this.ToInches() * 25.399931;
    }

    public double ToCentimeters()
    {
        return this.ToMillimeters() / 10;
    }
}
