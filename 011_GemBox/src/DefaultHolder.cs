/// <summary>
/// A HolderBase subclass that always passes null to its base constructor.
/// </summary>
internal sealed class DefaultHolder : HolderBase {
    public DefaultHolder()
        : base(null) {
    }
}
