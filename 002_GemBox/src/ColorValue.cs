/*
 * Holds one color as an opacity plus either linear RGB or HSL components, converting between the
 * two lazily, with NaN marking a component that is not yet known. Setting an RGB component first
 * fills RGB from HSL if HSL is current, then clears HSL; setting an HSL component does the
 * reverse, so the other components keep their values. The byte getters cache 0–255 sRGB values,
 * with -1 meaning stale, and the byte setters store the exact byte so reading it back returns it
 * unchanged. Equality and hashing compare only the four bytes.
 */
#nullable enable

using System.Diagnostics;

internal sealed class ColorValue : System.IEquatable<ColorValue>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    double opacity = double.NaN;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    double red = double.NaN;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    double green = double.NaN;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    double blue = double.NaN;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    double hue = double.NaN;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    double lightness = double.NaN;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    double saturation = double.NaN;

    /// <summary>
    /// Cached 0–255 values; -1 means the value must be recomputed from the double components.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    int alphaByte = -1;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    int redByte = -1;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    int greenByte = -1;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    int blueByte = -1;

    public ColorValue()
    {
    }

    public double GetOpacity()
    {
        return opacity;
    }

    public void SetOpacity(double value)
    {
        alphaByte = -1;
        this.opacity = value;
    }

    public double GetRed()
    {
        if (double.IsNaN(red))
        {
            // Fills all three RGB components from HSL at once and drops the byte caches, because
            // they came from the earlier values.
            ArgbColorMath.HslToLinearRgb(hue, saturation, lightness, out red, out green, out blue);
            redByte = greenByte = blueByte = -1;
        }
        return red;
    }

    public void SetRed(double value)
    {
        // An equal value changes nothing; a NaN argument always gets through, since NaN never
        // compares equal.
        if (value != red)
        {
            // Completes RGB from HSL before HSL is discarded, so green and blue keep the color's
            // current values instead of staying NaN.
            if (!double.IsNaN(hue))
                GetRed();
            hue = saturation = lightness = double.NaN;
            redByte = -1;
            this.red = value;
        }
    }

    public double GetGreen()
    {
        if (double.IsNaN(green))
        {
            ArgbColorMath.HslToLinearRgb(hue, saturation, lightness, out red, out green, out blue);
            redByte = greenByte = blueByte = -1;
        }
        return green;
    }

    public void SetGreen(double value)
    {
        if (value != green)
        {
            if (!double.IsNaN(hue))
                GetGreen();
            hue = saturation = lightness = double.NaN;
            greenByte = -1;
            this.green = value;
        }
    }

    public double GetBlue()
    {
        if (double.IsNaN(blue))
        {
            ArgbColorMath.HslToLinearRgb(hue, saturation, lightness, out red, out green, out blue);
            redByte = greenByte = blueByte = -1;
        }
        return blue;
    }

    public void SetBlue(double value)
    {
        if (value != blue)
        {
            if (!double.IsNaN(hue))
                GetBlue();
            hue = saturation = lightness = double.NaN;
            blueByte = -1;
            this.blue = value;
        }
    }

    public double GetHue()
    {
        if (double.IsNaN(hue))
            ArgbColorMath.SrgbToHsl(red, green, blue, out hue, out saturation, out lightness);
        return hue;
    }

    public void SetHue(double value)
    {
        if (value != hue)
        {
            // Mirrors the RGB setters: the current RGB is converted to HSL first, so saturation
            // and lightness still hold values after RGB is cleared.
            if (!double.IsNaN(red))
                GetHue();
            red = green = blue = double.NaN;
            redByte = greenByte = blueByte = -1;
            this.hue = value;
        }
    }

    public double GetSaturation()
    {
        if (double.IsNaN(saturation))
            ArgbColorMath.SrgbToHsl(red, green, blue, out hue, out saturation, out lightness);
        return saturation;
    }

    public void SetSaturation(double value)
    {
        if (value != saturation)
        {
            if (!double.IsNaN(red))
                GetSaturation();
            red = green = blue = double.NaN;
            redByte = greenByte = blueByte = -1;
            this.saturation = value;
        }
    }

    public double GetLightness()
    {
        if (double.IsNaN(lightness))
            ArgbColorMath.SrgbToHsl(red, green, blue, out hue, out saturation, out lightness);
        return lightness;
    }

    public void SetLightness(double value)
    {
        if (value != lightness)
        {
            if (!double.IsNaN(red))
                GetLightness();
            red = green = blue = double.NaN;
            redByte = greenByte = blueByte = -1;
            this.lightness = value;
        }
    }

    public int GetAlphaByte()
    {
        if (alphaByte < 0)
        {
            // Opacity is scaled directly, with no sRGB conversion, unlike the color channels.
            alphaByte = ArgbColorMath.ToByte(GetOpacity());
        }
        return alphaByte;
    }

    public void SetAlphaByte(int value)
    {
        SetOpacity(ArgbColorMath.ToUnit(value));
        alphaByte = value;
    }

    public int GetRedByte()
    {
        if (redByte < 0 || double.IsNaN(red))
            redByte = ArgbColorMath.ToByte(ArgbColorMath.LinearToSrgb(GetRed()));
        return redByte;
    }

    public void SetRedByte(int value)
    {
        SetRed(ArgbColorMath.SrgbToLinear(ArgbColorMath.ToUnit(value)));
        // Stores the given byte after SetRed has cleared the cache, so a read returns exactly this
        // byte and not a round-tripped one.
        redByte = value;
    }

    public int GetGreenByte()
    {
        if (greenByte < 0 || double.IsNaN(green))
            greenByte = ArgbColorMath.ToByte(ArgbColorMath.LinearToSrgb(GetGreen()));
        return greenByte;
    }

    public void SetGreenByte(int value)
    {
        SetGreen(ArgbColorMath.SrgbToLinear(ArgbColorMath.ToUnit(value)));
        greenByte = value;
    }

    public int GetBlueByte()
    {
        if (blueByte < 0 || double.IsNaN(blue))
            blueByte = ArgbColorMath.ToByte(ArgbColorMath.LinearToSrgb(GetBlue()));
        return blueByte;
    }

    public void SetBlueByte(int value)
    {
        SetBlue(ArgbColorMath.SrgbToLinear(ArgbColorMath.ToUnit(value)));
        blueByte = value;
    }

    public int ToArgb()
    {
        // Alpha fills bits 24–31 with red, green and blue below it; an alpha above 127 makes the
        // result negative.
        return GetAlphaByte() << 24 | GetRgb();
    }

    public void SetArgb(int value)
    {
        // Masking after the shift is needed because >> on a negative int copies the sign bit: for
        // 0x80FF0000 it gives 128, not -128.
        SetAlphaByte(value >> 24 & 255);
        SetRgb(value);
    }

    public int GetRgb()
    {
        return GetRedByte() << 16 | GetGreenByte() << 8 | GetBlueByte();
    }

    public void SetRgb(int value)
    {
        SetRedByte(value >> 16 & 255);
        SetGreenByte(value >> 8 & 255);
        SetBlueByte(value & 255);
    }

    /// <inheritdoc/>
    public bool Equals(ColorValue? other)
    {
        if (other == null)
            return false;
        if (this == other)
            return true;
        // Colors that differ only below byte precision compare equal; GetHashCode uses the same
        // four bytes, so equal colors hash alike. The getters may fill caches on both objects.
        return GetAlphaByte() == other.GetAlphaByte() && GetRedByte() == other.GetRedByte() && GetGreenByte() == other.GetGreenByte() && GetBlueByte() == other.GetBlueByte();
    }

    /// <inheritdoc/>
    public override bool Equals(object? obj)
    {
        return obj is ColorValue other && Equals(other);
    }

    /// <inheritdoc/>
    public override int GetHashCode()
    {
        return System.HashCode.Combine(GetAlphaByte(), GetRedByte(), GetGreenByte(), GetBlueByte());
    }
}
