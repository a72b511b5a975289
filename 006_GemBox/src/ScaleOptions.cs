/// <summary>
/// A plain holder for a double and two flags, which default to 0 and false. ToString fills a
/// resource format string with the three values using the invariant culture, so the number's
/// decimal separator does not depend on the current culture.
/// </summary>
internal sealed class ScaleOptions
{
    private double value;
    private bool isEnabled;
    private bool isVisible;

    public ScaleOptions() { }

    public double GetValue() => this.value;

    public void SetValue(double value) => this.value = value;

    public bool GetIsEnabled() => this.isEnabled;

    public void SetIsEnabled(bool value) => this.isEnabled = value;

    public bool GetIsVisible() => this.isVisible;

    public void SetIsVisible(bool value) => this.isVisible = value;

    public override string ToString() => string.Format(System.Globalization.CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865414434), this.GetValue(), this.GetIsEnabled(), this.GetIsVisible());
}
