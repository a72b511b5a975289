internal sealed partial class ValueList<T> : ListBase<T> where T : struct, System.IEquatable<T> {
    public ValueList() {
    }

    public ValueList(System.Collections.Generic.IEnumerable<T> items) : base(items) {
    }

    /// <summary>
    /// Runs once for each closed T, before first use, and builds the single shared kfv instance.
    /// </summary>
    static ValueList() {
        ValueList<T>.kfv = ValueList<T>.CreateDefault();
    }

    /// <summary>
    /// The new list is passed null through the base method before it is stored.
    /// </summary>
    private static ValueList<T> CreateDefault() {
        ValueList<T> list = new ValueList<T>();
        list.__n7c21c57265cc4aa85b685702((object)null);
        return list;
    }

    /// <summary>
    /// This typed overload delegates to oiv and does not override object.Equals.
    /// </summary>
    public bool Equals(ValueList<T> other) {
        return oiv(other);
    }
}
