/// <summary>
/// Mutable holder for two int values and two double values, each with a getter and a setter. The
/// empty constructor leaves all four at zero, and the setters store values without checks.
/// </summary>
internal sealed class LayoutMetrics3 {
    private int index;
    private int length;
    private double scale;
    private double offset;

    public LayoutMetrics3() {
    }

    public int GetIndex() {
        return this.index;
    }

    public void SetIndex(int value) {
        this.index = value;
    }

    public int GetLength() {
        return this.length;
    }

    public void SetLength(int value) {
        this.length = value;
    }

    public double GetScale() {
        return this.scale;
    }

    public void SetScale(double value) {
        this.scale = value;
    }

    public double GetOffset() {
        return this.offset;
    }

    public void SetOffset(double value) {
        this.offset = value;
    }
}
