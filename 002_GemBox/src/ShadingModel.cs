internal interface ShadingModel {
    ContextType Blend(in ContextType first, in ContextType second, in ContextType third);
    void Blend(System.ReadOnlySpan<ContextType> source, System.Span<ContextType> destination, ContextType backdrop, in ContextType state);
}
