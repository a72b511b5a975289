/// <summary>
/// Base for elements with a width and height that only derived types may set, plus abstract queries
/// for fill, line, shadow, text, border and effect; locking defaults to off.
/// </summary>
internal abstract class SizedElementBase {
    double width;
    double height;
    public abstract bool HasFill();
    public abstract bool HasLine();
    public abstract bool HasShadow();
    public abstract bool HasText();
    public abstract bool HasBorder();
    public abstract bool HasEffect();
    protected SizedElementBase() { }
    public virtual bool IsLocked() => false;
    public double GetWidth() => this.width;
    protected void SetWidth(double value) => this.width = value;
    public double GetHeight() => this.height;
    protected void SetHeight(double value) => this.height = value;
}
