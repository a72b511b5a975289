/// <summary>
/// Pairs a fixed ColorIndexType source with a ColorBase context that UpdateContext can replace.
/// Both the constructor and UpdateContext store the context through SetContextCore, with no checks.
/// </summary>
internal sealed class ResourceHolder2 {
    private readonly ColorIndexType source;
    private ColorBase context;

    internal ResourceHolder2(ColorIndexType source, ColorBase context) {
        this.source = source;
        SetContextCore(context);
    }

    public ColorIndexType GetSource() {
        return source;
    }

    internal ColorBase GetContext() {
        return context;
    }

    private void SetContextCore(ColorBase value) {
        context = value;
    }

    internal void UpdateContext(ColorBase value) {
        SetContextCore(value);
    }
}
