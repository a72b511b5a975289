/// <summary>
/// Converts a length in twips, at 20 per point and 1440 per inch, into points, inches, millimetres
/// and centimetres.
/// </summary>
internal sealed class TwipMeasure {
    private double twips;

    public TwipMeasure(double twips) {
        this.twips = twips;
    }

    public double GetPoints() {
        return twips / 20d;
    }

    public double GetInches() {
        return twips / 1440d;
    }

    public double GetMillimeters() {
        // Uses 25.399931 mm per inch, so 1440 twips give 25.399931 mm rather than 25.4.
        return GetInches() * 25.399931;
    }

    public double GetCentimeters() {
        return GetMillimeters() / 10d;
    }
}
