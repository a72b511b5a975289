/// <summary>
/// Holds a path's visibility, opacity, brush, dash pattern and line cap as plain fields. The
/// get/set pairs do no validation, and the fields start at their type defaults because the only
/// constructor just passes the inner component to the base class.
/// </summary>
internal sealed class PathState : ChartComponent
{
    private Brush3 brush;
    private bool visible;
    private double opacity;
    private DashPattern dashPattern;
    private LineCapStyle lineCap;

    internal PathState(ChartComponent inner) : base(inner)
    {
    }

    public bool GetVisible() => visible;

    public void SetVisible(bool value) { visible = value; }

    public double GetOpacity() => opacity;

    public void SetOpacity(double value) { opacity = value; }

    public Brush3 GetBrush() => brush;

    public void SetBrush(Brush3 value) { brush = value; }

    public DashPattern GetDashPattern() => dashPattern;

    public void SetDashPattern(DashPattern value) { dashPattern = value; }

    public LineCapStyle GetLineCap() => lineCap;

    public void SetLineCap(LineCapStyle value) { lineCap = value; }
}
