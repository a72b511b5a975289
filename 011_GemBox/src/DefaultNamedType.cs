/// <summary>
/// A NamedBase whose only constructor always supplies the same name, taken from StringLookup.
/// </summary>
internal sealed class DefaultNamedType : NamedBase
{
    public DefaultNamedType() : base(StringLookup.ogo(-1326250688)) { }
}
