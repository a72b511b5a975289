/*
 * Attaches a description and a color key to a field, with at most one such attribute per field.
 * Every constructor chains down to the five-argument form. That form wraps the kind, the integer
 * value and the tint in a ThresholdKey, which GetColorInfo later returns as stored.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
internal sealed class ColorDescriptionAttribute : DescriptionAttribute
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ThresholdKey colorInfo;
    public ColorDescriptionAttribute(string description, ThemeColor themeColor)
    : this(description, themeColor, 0.0)
    {
    }
    public ColorDescriptionAttribute(string description, ThemeColor themeColor, double tint)
    : this(description, ColorKind.Theme, (int)themeColor, tint)
    {
    }
    /// <summary>
    /// Sets the top eight bits of the value, so 0x123456 is stored as 0xFF123456 with kind Rgb and
    /// tint 0.
    /// </summary>
    public ColorDescriptionAttribute(string description, int rgb)
    : this(description, ColorKind.Rgb, -16777216 | rgb)
    {
    }
    public ColorDescriptionAttribute(string description, ColorKind kind, int value)
    : this(description, kind, value, 0.0)
    {
    }
    public ColorDescriptionAttribute(string description, ColorKind kind, int value, double tint)
    : base(description)
    {
        this.SetColorInfo(new ThresholdKey(kind, value, tint));
    }
    public ThresholdKey GetColorInfo()
    {
        return this.colorInfo;
    }
    private void SetColorInfo(ThresholdKey value)
    {
        this.colorInfo = value;
    }
}
