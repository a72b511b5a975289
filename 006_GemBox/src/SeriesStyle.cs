/// <summary>
/// Stores the appearance settings of a series as private fields, each read and written through a
/// matching pair of overloads with the same name. CreateRenderer then picks the renderer from the
/// stored kind and passes this instance to it. The setters store values as given, without checks.
/// </summary>
internal sealed class SeriesStyle : BaseStyle {
    public SeriesStyle() {
    }
    public string Title() {
        return  title;
    }
    public void Title(string value) { 
    	title = value;
    }
    public SeriesKind Kind() {
        return  kind;
    }
    public void Kind(SeriesKind value) { 
    	kind = value;
    }
    public double Width() {
        return  width;
    }
    public void Width(double value) { 
    	width = value;
    }
    public double Opacity() {
        return  opacity;
    }
    public void Opacity(double value) { 
    	opacity = value;
    }
    public int Count() {
        return  count;
    }
    public void Count(int value) { 
    	count = value;
    }
    public Color Foreground() {
        return  foreground;
    }
    public void Foreground(Color value) { 
    	 foreground = value;
    }
    public Color Background() {
        return  background;
    }
    public void Background(Color value) { 
    	background = value;
    }
    public bool Visible() {
        return  visible;
    }
    public void Visible(bool value) { 
    	visible = value;
    }
    public bool Locked() {
        return  locked;
    }
    public void Locked(bool value) { 
    	locked = value;
    }
    public override ShapeRenderer CreateRenderer() {
        // Only SeriesKind.Bar yields a BarRenderer; every other kind, including the default kind
        // value, gets a LineRenderer.
        if (Kind() != SeriesKind.Bar)
        {
            return new LineRenderer(this);
        }
        else
        {
            return new BarRenderer(this);
        }
    }
    private string title;
    private SeriesKind kind;
    private double width;
    /// <summary>
    /// Opacity starts at 100 while width and count start at zero.
    /// </summary>
    private double opacity = 100d;
    private int count;
    private Color foreground = new Color(255, 0, 0, 0);
    private Color background = new Color(255, 255, 255, 255);
    /// <summary>
    /// Defaults to false, so Visible() returns false until Visible(true) is called.
    /// </summary>
    private bool visible;
    private bool locked;
}
