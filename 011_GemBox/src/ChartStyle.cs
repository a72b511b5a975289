/// <summary>
/// Holds a mutable set of chart drawing settings: line settings for axis, grid, tick, minor grid
/// and frame, plus background, series palette, font and text color, each read and replaced through
/// a Get/Set pair. The constructor is private, so Create is the only way to get an instance. Field
/// initializers fill the palette, font and text color before the constructor body sets the line
/// settings and background. No setter checks its value, so null arrays or strings and any font size
/// are stored as given.
/// </summary>
internal sealed class ChartStyle
{
    public static ChartStyle Create()
    {
        return new();
    }

    public Bounds GetAxisStyle()
    {
        return this.axisStyle;
    }

    public void SetAxisStyle(Bounds value)
    {
        this.axisStyle = value;
    }

    public BackgroundType GetBackgroundColor()
    {
        return this.backgroundColor;
    }

    public void SetBackgroundColor(BackgroundType value)
    {
        this.backgroundColor = value;
    }

    public Bounds GetGridStyle()
    {
        return this.gridStyle;
    }

    public void SetGridStyle(Bounds value)
    {
        this.gridStyle = value;
    }

    public Bounds GetTickStyle()
    {
        return this.tickStyle;
    }

    public void SetTickStyle(Bounds value)
    {
        this.tickStyle = value;
    }

    public Bounds GetMinorGridStyle()
    {
        return this.minorGridStyle;
    }

    public void SetMinorGridStyle(Bounds value)
    {
        this.minorGridStyle = value;
    }

    public Bounds GetFrameStyle()
    {
        return this.frameStyle;
    }

    public void SetFrameStyle(Bounds value)
    {
        this.frameStyle = value;
    }

    public BackgroundType[] GetSeriesPalette()
    {
        return this.seriesPalette;
    }

    public void SetSeriesPalette(BackgroundType[] value)
    {
        this.seriesPalette = value;
    }

    public string GetFontFamily()
    {
        return this.fontFamily;
    }

    public void SetFontFamily(string value)
    {
        this.fontFamily = value;
    }

    public double GetFontSize()
    {
        return this.fontSize;
    }

    public void SetFontSize(double value)
    {
        this.fontSize = value;
    }

    public BackgroundType GetTextColor()
    {
        return this.textColor;
    }

    public void SetTextColor(BackgroundType value)
    {
        this.textColor = value;
    }

    public bool GetIsVisible()
    {
        return this.isVisible;
    }

    public void SetIsVisible(bool value)
    {
        this.isVisible = value;
    }

    private ChartStyle()
    {
        // The same line setting is assigned to all four fields in one chain; the minor grid
        // differs from it only in its color bytes.
        this.axisStyle = this.gridStyle = this.tickStyle = this.frameStyle = new(new BackgroundType(byte.MaxValue, (byte)134, (byte)134, (byte)134), 0.75d, LineCap.Flat, LineJoin.Miter, 10d, default);
        this.minorGridStyle = new(new BackgroundType(byte.MaxValue, (byte)183, (byte)183, (byte)183), 0.75d, LineCap.Flat, LineJoin.Miter, 10d, default);
        this.backgroundColor = NamedColors.White;
    }
    /// <summary>
    /// Six entries; unless SetSeriesPalette is called, every instance returns this one shared array
    /// from GetSeriesPalette.
    /// </summary>
    private static readonly BackgroundType[] DefaultPalette = new BackgroundType[]
    {
        new(byte.MaxValue, (byte)79, (byte)129, (byte)189),
        new(byte.MaxValue, (byte)192, (byte)80, (byte)77),
        new(byte.MaxValue, (byte)155, (byte)187, (byte)89),
        new(byte.MaxValue, (byte)128, (byte)100, (byte)162),
        new(byte.MaxValue, (byte)75, (byte)172, (byte)198),
        new(byte.MaxValue, (byte)247, (byte)150, (byte)70)
    };
    private Bounds axisStyle;
    private Bounds gridStyle;
    private Bounds tickStyle;
    private Bounds minorGridStyle;
    private Bounds frameStyle;
    private BackgroundType backgroundColor;
    private BackgroundType[] seriesPalette = DefaultPalette;
    private string fontFamily = StringTable.bvwc(-1060876420);
    private double fontSize = 10d;
    private BackgroundType textColor = NamedColors.Black;
    /// <summary>
    /// Left at the C# default, so a new style reports false until SetIsVisible(true) is called.
    /// </summary>
    private bool isVisible;
}
