/// <summary>
/// Base node built with the default value from Defaults.GetWarm.
/// </summary>
internal sealed class DefaultContext2 : BaseNode
{
    public DefaultContext2() : base(Defaults.GetWarm())
    {
    }
}
