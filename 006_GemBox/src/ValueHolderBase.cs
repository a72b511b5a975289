internal abstract partial class ValueHolderBase<T0> : ElementBase where T0 : Element {
    /// <summary>
    /// Hands the value to the base class as an Element, then stores it in mjy so GetValue returns
    /// it typed.
    /// </summary>
    protected ValueHolderBase(T0 value, ElementContext context) : base((Element)value, context) {
        SetValue(value);
    }

    public T0 GetValue() {
        return mjy;
    }

    private void SetValue(T0 value) {
        mjy = value;
    }

    /// <summary>
    /// Overrides the base member by returning the stored value upcast to Element.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    protected override Element __ndeb7743627e8560ab2783519() {
        return (Element)GetValue();
    }
}
