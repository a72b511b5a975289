/// <summary>
/// Holds one shadow setting: a kind and a placement that setters can change later, plus a name and
/// an integer value fixed at construction. The constructor sets kind and placement through those
/// same setters, and none of the four inputs is validated.
/// </summary>
internal sealed class ShadowStyle
{
    private ShadowOptions.ShadowKind kind;
    private ShadowOptions.ShadowPlacement placement;
    private readonly string name;
    private readonly int value;

    public ShadowStyle(ShadowOptions.ShadowKind kind, ShadowOptions.ShadowPlacement placement, string name, int value)
    {
        SetKind(kind);
        SetPlacement(placement);
        this.name = name;
        this.value = value;
    }

    public ShadowOptions.ShadowKind GetKind()
    {
        return kind;
    }

    public void SetKind(ShadowOptions.ShadowKind kind)
    {
        this.kind = kind;
    }

    public ShadowOptions.ShadowPlacement GetPlacement()
    {
        return placement;
    }

    public void SetPlacement(ShadowOptions.ShadowPlacement placement)
    {
        this.placement = placement;
    }

    public string GetName()
    {
        return name;
    }

    public int GetValue()
    {
        return value;
    }
}
