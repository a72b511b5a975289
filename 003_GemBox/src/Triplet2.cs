/// <summary>
/// Holds three doubles and offers a computed Sum, value equality, a readable ToString and
/// deconstruction into three variables. Because it is a mutable struct, the setters change only the
/// copy they are called on. A triplet read from a property or a collection must therefore be stored
/// back after editing. Equality and hashing both go through EqualityComparer&lt;double&gt;.Default,
/// so the operators, Equals and GetHashCode agree with each other.
/// </summary>
internal struct Triplet2 : System.IEquatable<Triplet2> {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private double first;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private double second;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private double third;

    public Triplet2(double first, double second, double third) {
        this.first = first;
        this.second = second;
        this.third = third;
    }

    public double First() {
        return first;
    }

    public void SetFirst(double value) {
        first = value;
    }

    public double Second() {
        return second;
    }

    public void SetSecond(double value) {
        second = value;
    }

    public double Third() {
        return third;
    }

    public void SetThird(double value) {
        third = value;
    }

    /// <summary>
    /// Computed on each call from the current fields, so it follows any setter change.
    /// </summary>
    public double Sum() {
        return First() + Second() + Third();
    }

    public override string ToString() {
        System.Text.StringBuilder builder = new System.Text.StringBuilder(StringTable.GetLabel(-535806090));
        builder.Append(StringTable.GetLabel(-535621294));
        // AppendMembers always returns true, so a space always comes before the closing brace.
        if (AppendMembers(builder)) {
            builder.Append(' ');
        }
        builder.Append('}');
        return builder.ToString();
    }

    private bool AppendMembers(System.Text.StringBuilder builder) {
        builder.Append(StringTable.GetLabel(-535806305));
        builder.Append(First().ToString());
        builder.Append(StringTable.GetLabel(-535806275));
        builder.Append(Second().ToString());
        builder.Append(StringTable.GetLabel(-535806302));
        builder.Append(Third().ToString());
        builder.Append(StringTable.GetLabel(-535806269));
        builder.Append(Sum().ToString());
        return true;
    }

    public static bool operator !=(Triplet2 left, Triplet2 right) {
        return !(left == right);
    }

    public static bool operator ==(Triplet2 left, Triplet2 right) {
        return left.Equals(right);
    }

    public override int GetHashCode() {
        // Folds the three component hashes in first, second, third order, multiplying by a fixed
        // constant before adding the next one.
        return (System.Collections.Generic.EqualityComparer<double>.Default.GetHashCode(first) * -1521134295 + System.Collections.Generic.EqualityComparer<double>.Default.GetHashCode(second)) * -1521134295 + System.Collections.Generic.EqualityComparer<double>.Default.GetHashCode(third);
    }

    public override bool Equals(object obj) {
        return obj is Triplet2 && Equals((Triplet2)obj);
    }

    public bool Equals(Triplet2 other) {
        // EqualityComparer<double>.Default uses double.Equals, so two NaN components count as
        // equal here even though NaN == NaN is false.
        return System.Collections.Generic.EqualityComparer<double>.Default.Equals(first, other.first) && System.Collections.Generic.EqualityComparer<double>.Default.Equals(second, other.second) && System.Collections.Generic.EqualityComparer<double>.Default.Equals(third, other.third);
    }

    public void Deconstruct(out double first, out double second, out double third) {
        first = First();
        second = Second();
        third = Third();
    }
}
