/// <summary>
/// Box element that holds one layout item and one style object. When asked for layout or render
/// information it returns those same stored instances rather than building new ones. When no style
/// is given, one is created with its parameterless constructor.
/// </summary>
internal abstract class PairedHostBase<TLayout, TStyle> : BoxElement
    where TLayout : LayoutItem
    where TStyle : ItemStyle, new()
{
    private TLayout primary;
    private TStyle secondary;

    protected PairedHostBase(TLayout layout) : this(layout, new TStyle()) {
    }

    protected PairedHostBase(TLayout layout, TStyle style) {
        SetPrimary(layout);
        SetSecondary(style);
    }

    public TLayout GetPrimary() => primary;

    private void SetPrimary(TLayout layout) {
        primary = layout;
    }

    public TStyle GetSecondary() => secondary;

    private void SetSecondary(TStyle style) {
        secondary = style;
    }

    protected sealed override LayoutItem CreateLayoutInfo() => GetPrimary();

    protected sealed override ItemStyle CreateRenderInfo() => GetSecondary();
}
