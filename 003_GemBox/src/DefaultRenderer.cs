/// <summary>
/// Style whose base is built from StyleFactory's default style; nothing else is added.
/// </summary>
internal sealed class DefaultRenderer : StyleBase {
    public DefaultRenderer() : base(StyleFactory.CreateDefault()) {
    }
}
