/*
 * Holds mutable encoder settings, defaulting to enabled, level 16 and opacity 1, and produces
 * independent instances with the same five values through __nb2332646ceda3a97f383f964.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

internal sealed class EncoderOptions2 : CloneableBase2<EncoderOptions2>
{
    public EncoderOptions2()
    {
    }

    /// <summary>
    /// Copies through the public setters, so the guards in SetLevel and SetOpacity run again on the
    /// copied values.
    /// </summary>
    private EncoderOptions2(EncoderOptions2 other)
    {
        this.SetProfile(other.GetProfile());
        this.SetEnabled(other.GetEnabled());
        this.SetLevel(other.GetLevel());
        this.SetOpacity(other.GetOpacity());
        this.SetFilter(other.GetFilter());
    }

    public bool GetEnabled()
    {
        return this.enabled;
    }

    public void SetEnabled(bool value)
    {
        this.enabled = value;
    }

    public int GetLevel()
    {
        return this.level;
    }

    public void SetLevel(int value)
    {
        Guard2.RequireLessThan(value, 0, ResourceStrings.ResolveString(1898413018));
        this.level = value;
    }

    public float GetOpacity()
    {
        return this.opacity;
    }

    public void SetOpacity(float value)
    {
        // The guard is given the range 0 to 1, and the field is assigned only after the guard
        // returns.
        Guard2.RequireInRange(value, 0F, 1F, ResourceStrings.ResolveString(1898413055));
        this.opacity = value;
    }

    public Filter GetFilter()
    {
        return this.filter;
    }

    public void SetFilter(Filter value)
    {
        this.filter = value;
    }

    public ColorProfile GetProfile()
    {
        return this.profile;
    }

    public void SetProfile(ColorProfile value)
    {
        this.profile = value;
    }

    public EncoderOptions2 __nb2332646ceda3a97f383f964()
    {
        return new EncoderOptions2(this);
    }

    private bool enabled = true;

    private Filter filter;

    private ColorProfile profile;

    private int level = 16;

    private float opacity = 1F;
}
