/// <summary>
/// Both WithVolume overloads wrap factor b in a ScaleAction and apply it through ApplyEffect, one
/// with a Placement.
/// </summary>
internal static class
ParameterExtensions
{
    public static Element3
    WithVolume(this Element3 a, float b)
    {
        return a.ApplyEffect(new ScaleAction(b));
    }

    public static Element3
    WithVolume(this Element3 a, float b, Placement c)
    {
        return a.ApplyEffect(new ScaleAction(b), c);
    }
}
