/// <summary>
/// A StyleBase whose style is built by StyleFactory.CreateDefault when constructed.
/// </summary>
internal sealed class DefaultRunner : StyleBase
{
    public DefaultRunner() : base(StyleFactory.CreateDefault()) { }
}
