/// <summary>
/// Converts a stroke's dash pattern to and from a two-element PDF array holding the element array
/// and the offset, so elements [3 1] with offset 2 become [[3 1] 2]. GetNode puts in an empty array
/// when the pattern has no elements, and SetNode resolves both entries with ToDirect before
/// rebuilding the pattern. AreEqual compares the offset first, then the elements pair by pair with
/// Comparers.Double, and fails when the lengths differ. GetDepth combines hashes of the same values
/// through the same comparer.
/// </summary>
internal sealed class PairSerializer : IGeometryStore
{
    public PairSerializer()
    {
    }

    public ValueDescriptor GetRoot()
    {
        return ClipShape.Descriptor;
    }

    public void Draw(IColorProperty target, ClipShape shape)
    {
        EntryApplier.Apply(target, shape.GetValue().GetValueOrDefault(), true);
    }

    public Value2 GetNode(GraphicsStateCache state)
    {
        var pattern = state.GetStroke().GetPattern();
        var array = PdfArray2.Create(2);
        array.Add(pattern.GetElements() ?? PdfArray2.Create());
        array.Add(NumericLiteral.Create(pattern.GetOffset()));
        return array;
    }

    public void SetNode(GraphicsStateCache state, Value2 value)
    {
        var array = (PdfArray2)value;
        state.GetStroke().SetPattern(FontDescriptor2.Create((PdfArray2)array[0].ToDirect(), ((NumericLiteral)array[1].ToDirect()).GetDouble()));
    }

    public bool AreEqual(Value2 first, Value2 second)
    {
        var firstArray = (PdfArray2)first;
        var secondArray = (PdfArray2)second;

        return Comparers.Double.Equals(((NumericLiteral)firstArray[1]).GetDouble(), ((NumericLiteral)secondArray[1]).GetDouble()) &&
               ElementsEqual((PdfArray2)firstArray[0], (PdfArray2)secondArray[0]);
    }

    public int GetDepth(Value2 value)
    {
        var array = (PdfArray2)value;
        var hash = default(HashBuilder);

        foreach (NumericLiteral number in (PdfArray2)array[0])
        {
            hash.Add(Comparers.Double.GetHashCode(number.GetDouble()));
        }

        hash.Add(Comparers.Double.GetHashCode(((NumericLiteral)array[1]).GetDouble()));
        return hash.ToHashCode();
    }

    private static bool ElementsEqual(PdfArray2 first, PdfArray2 second)
    {
        if (first.Count != second.Count)
            return false;

        for (var i = 0; i < first.Count; i++)
        {
            if (!Comparers.Double.Equals(((NumericLiteral)first[i]).GetDouble(), ((NumericLiteral)second[i]).GetDouble()))
                return false;
        }

        return true;
    }
}
