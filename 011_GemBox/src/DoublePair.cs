/// <summary>
/// Immutable pair of doubles, set in the constructor and read through two getters.
/// </summary>
internal sealed class DoublePair {
    private readonly double first;
    private readonly double second;
    public DoublePair(double firstValue, double secondValue) {
        first = firstValue;
        second = secondValue;
    }
    public double GetFirst() {
        return first;
    }
    public double GetSecond() {
        return second;
    }
}
