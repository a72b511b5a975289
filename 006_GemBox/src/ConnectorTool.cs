/// <summary>
/// Creates the initial state and completes connections, choosing Straight when ngh().fob() is true
/// and Elbow otherwise, then passing the configured result on to ngk.
/// </summary>
internal sealed class ConnectorTool : axl<ju, ajt, cxg>
{

    public ConnectorTool()
    {
    }
    [System.Runtime.CompilerServices.SpecialName()]
    public override to CreateInitialState()
    {
        to b = new to();
        b.htf(ngh().fob() ? aio.Straight : aio.Elbow);
        return b;
    }

    public override void CompleteConnection(ul b, cxg e)
    {
        ajt r = new ajt(ngh());
        r.exr().htf(ngh().fob() ? aio.Straight : aio.Elbow);
        // Both leading awq arguments take the same value from b, and the last two stay at their
        // defaults.
        r.exr().htf(new awq(b.__na556e8487023f699425993cb(), b.__na556e8487023f699425993cb(), default, default));
        ngk(r);
    }

    public override void __nfbe1311dfc7896967c18c5fd()
    {
    }

}
