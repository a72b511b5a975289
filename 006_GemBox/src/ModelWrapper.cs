internal abstract partial class ModelWrapper<TElement> : ElementBase where TElement : LayoutElement {
    /// <summary>
    /// The element goes to the base and is also kept typed as TElement, so Element() returns it
    /// without a cast.
    /// </summary>
    protected ModelWrapper(TElement element, ekf context) : base(element, context) {
        SetElement(element);
    }

    public TElement Element() {
        return element;
    }

    private void SetElement(TElement value) {
        element = value;
    }

    protected override LayoutElement __na308c9e31a867ad7d3eb8aa7() {
        return Element();
    }
}
