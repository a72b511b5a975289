/// <summary>
/// Connects a numeric value to ComparerBase. The value is read and written through
/// host.GetLayouts() and wrapped as NumericObject. SetStyle applies a source's value to a cache
/// item, using the type's default when the value is null. Operands are compared and hashed through
/// StopMarker.Sentinel.
/// </summary>
internal sealed class ValueComparerAdapter : ComparerBase {
    public ValueComparerAdapter() {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public PdfKeyDescriptor GetStyleSheet() {
        return DefaultValueSource.Descriptor;
    }

    public void SetStyle(CacheItem item, DefaultValueSource source) {
        ColorFactory.Apply(item, source.GetValue().GetValueOrDefault(), true);
    }

    public Operand GetValueAt(ServiceHost host) {
        return NumericObject.Create(host.GetLayouts().GetValue());
    }

    public void SetValueAt(ServiceHost host, Operand value) {
        host.GetLayouts().SetValue(((NumericObject)value).GetValue());
    }

    /// <summary>
    /// Both operands must be NumericObject, or the cast throws InvalidCastException.
    /// </summary>
    public bool AreEqual(Operand first, Operand second) {
        return StopMarker.Sentinel.Equals(((NumericObject)first).GetValue(), ((NumericObject)second).GetValue());
    }

    public int GetValueHashCode(Operand value) {
        return StopMarker.Sentinel.GetHashCode(((NumericObject)value).GetValue());
    }
}
