/// <summary>
/// ColorProfileBase subclass whose overrides answer true to five capability queries, including
/// CanWrite, CanSeek, CanFlush and CanTimeout, and false to IsReadOnly.
/// </summary>
internal sealed class DefaultCapabilities : ColorProfileBase {
    public DefaultCapabilities() { }
    public override bool __nacbabba2f789aa04213b352e() => true;
    public override bool CanWrite() => true;
    public override bool CanSeek() => true;
    public override bool CanFlush() => true;
    public override bool CanTimeout() => true;
    public override bool IsReadOnly() => false;
}
