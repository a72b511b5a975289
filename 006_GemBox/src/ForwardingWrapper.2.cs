/// <summary>
/// Wraps a Payload by handing it unchanged to the WrapperBase&lt;Payload&gt; constructor.
/// </summary>
internal sealed class ForwardingWrapper : WrapperBase<Payload> {
    public ForwardingWrapper(Payload payload) : base(payload) {
    }
}
