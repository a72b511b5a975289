/// <summary>
/// Holds a shape's style settings in private fields, each read and written through a pair of
/// same-named getter and setter methods, and picks a renderer from the fill mode. The setters store
/// values exactly as given, with no range or null checks. CreateRenderer hands the style object
/// itself to the renderer it builds, so that renderer sees whatever values the style holds.
/// </summary>
internal sealed class ShapeStyle : StyleBase {
    private string text;
    private FillMode mode;
    private double angle;
    private double scale;
    private int count;
    private ArgbColor fillColor;
    private ArgbColor strokeColor;
    private bool visible;
    private bool enabled;

    public ShapeStyle() {
        // Scale starts at 100, while the other numeric and boolean fields keep their defaults of
        // zero or false, and text stays null until set.
        scale = 100d;
        fillColor = new ArgbColor((byte)255, (byte)0, (byte)0, (byte)0);
        strokeColor = new ArgbColor((byte)255, (byte)255, (byte)255, (byte)255);
    }

    public string Text() {
        return text;
    }

    public void Text(string value) {
        text = value;
    }

    public FillMode Mode() {
        return mode;
    }

    public void Mode(FillMode value) {
        mode = value;
    }

    public double Angle() {
        return angle;
    }

    public void Angle(double value) {
        angle = value;
    }

    public double Scale() {
        return scale;
    }

    public void Scale(double value) {
        scale = value;
    }

    public int Count() {
        return count;
    }

    public void Count(int value) {
        count = value;
    }

    public ArgbColor FillColor() {
        return fillColor;
    }

    public void FillColor(ArgbColor value) {
        fillColor = value;
    }

    public ArgbColor StrokeColor() {
        return strokeColor;
    }

    public void StrokeColor(ArgbColor value) {
        strokeColor = value;
    }

    public bool Visible() {
        return visible;
    }

    public void Visible(bool value) {
        visible = value;
    }

    public bool Enabled() {
        return enabled;
    }

    public void Enabled(bool value) {
        enabled = value;
    }

    public override Renderer CreateRenderer() {
        // Only FillMode.QR produces a GradientRenderer, and every other mode value falls through
        // to SolidRenderer.
        if (Mode() != FillMode.QR) {
            return new SolidRenderer(this);
        }
        return new GradientRenderer(this);
    }
}
