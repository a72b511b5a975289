/// <summary>
/// Holds render options: an enabled flag (default true), a resolution (default 16, never negative),
/// an opacity (default 1, limited to 0 through 1), a sampler and a composite operator. The
/// resolution and opacity setters check their ranges through Guard before storing. GetValue returns
/// a new instance built by the private copy constructor, which copies each value through the
/// setters, so the same checks run on the copy.
/// </summary>
internal sealed class RenderSettings : IValueProvider<RenderSettings>
{
    private Sampler colorMap;
    private CompositeOperator matrix;
    private int resolution = 16;
    private float opacity = 1f;
    private bool enabled = true;

    public RenderSettings()
    {
    }
    private RenderSettings(RenderSettings source)
    {
        SetMatrix(source.GetMatrix());
        SetEnabled(source.GetEnabled());
        SetResolution(source.GetResolution());
        SetOpacity(source.GetOpacity());
        SetColorMap(source.GetColorMap());
    }

    public bool GetEnabled()
    {
        return enabled;
    }
    public void SetEnabled(bool value)
    {
        enabled = value;
    }
    public int GetResolution()
    {
        return resolution;
    }
    public void SetResolution(int value)
    {
        Guard.NotLessThan(value, 0, StringTable.GetString(-1060747557));
        resolution = value;
    }
    public float GetOpacity()
    {
        return opacity;
    }
    public void SetOpacity(float value)
    {
        Guard.InRange(value, 0f, 1f, StringTable.GetString(-1060747720));
        opacity = value;
    }
    public Sampler GetColorMap()
    {
        return colorMap;
    }
    public void SetColorMap(Sampler value)
    {
        colorMap = value;
    }
    public CompositeOperator GetMatrix()
    {
        return matrix;
    }
    public void SetMatrix(CompositeOperator value)
    {
        matrix = value;
    }
    public RenderSettings GetValue()
    {
        return new RenderSettings(this);
    }
}
