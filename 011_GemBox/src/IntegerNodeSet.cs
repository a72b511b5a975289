/// <summary>
/// Presents a PDF array of integer objects as a list of ints, converting each element on read and
/// write through ExtractValue and WrapValue. The set takes ownership of its array. A factory
/// registered in the static constructor lets arrays be turned into this type.
/// </summary>
internal sealed class IntegerNodeSet : EnumerableView<int> {
    internal readonly PdfArray array;

    static IntegerNodeSet() {
        // Runs once before the type is first used, registering an array factory with ObjectSource.
        ObjectSource.Register(PdfObjectFactory.ForArray<IntegerNodeSet>(items => new IntegerNodeSet(items)));
    }

    public IntegerNodeSet(PdfArray array, TypedEntry entry = null) : base(entry ?? NumberSeries.DefaultEntry) {
        this.array = array;
        // Marks the array as owned by this set; the same array instance is used, not a copy.
        this.array.Owner = this;
    }

    public IntegerNodeSet() : this(PdfArray.Create()) {
    }

    public static IntegerNodeSet FromList(global::System.Collections.Generic.IList<int> values) {
        if (values == null)
            return null;
        // An existing set is returned as is, so callers may get back the very instance they passed
        // in.
        if (values is IntegerNodeSet set)
            return set;

        // Any other list is copied element by element into a new array sized to its count.
        var items = PdfArray.Create(values.Count);
        for (int i = 0; i < values.Count; i++) {
            items.Add(PdfInteger.Create(values[i]));
        }
        return new IntegerNodeSet(items);
    }

    internal sealed override ObjectSource Source => array;

    [global::System.Runtime.CompilerServices.SpecialName]
    internal sealed override PdfArray GetSourceSet() => array;

    /// <summary>
    /// Assumes every element is a PdfInteger; any other value makes the cast throw
    /// InvalidCastException.
    /// </summary>
    private protected sealed override int ExtractValue(PdfValue value) => ((PdfInteger)value).GetValue();

    private protected sealed override PdfValue WrapValue(int value) => PdfInteger.Create(value);
}
