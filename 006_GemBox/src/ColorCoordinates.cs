/*
 * Holds one color as alpha plus either linear RGB or HSB channels, converting between the two
 * lazily through ColorMath. NaN marks a stale channel set and -1 marks a stale 8-bit cache; a
 * getter rebuilds its set from the other set on first read. A setter first makes its own set
 * current, so the other two channels survive, then invalidates the opposite set and the affected
 * byte caches. Byte accessors convert between sRGB bytes and the linear values, and equality and
 * hashing compare only the four bytes.
 */
using System;
using System.Diagnostics;

internal sealed class ColorCoordinates : IEquatable<ColorCoordinates>
{
    /// <summary>
    /// Alpha stands apart from both channel sets and is never derived from or invalidated by them.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private double alpha = double.NaN;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private double red = double.NaN;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private double green = double.NaN;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private double blue = double.NaN;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private double hue = double.NaN;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private double brightness = double.NaN;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private double saturation = double.NaN;

    /// <summary>
    /// Byte caches are -1 when stale. A byte setter stores the exact byte it was given, so reading
    /// it back does not depend on the sRGB round trip.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int alphaByte = -1;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int redByte = -1;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int greenByte = -1;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int blueByte = -1;

    public double GetAlpha()
    {
        return alpha;
    }

    public void SetAlpha(double value)
    {
        alphaByte = -1;
        alpha = value;
    }

    public double GetRed()
    {
        if (double.IsNaN(red))
        {
            // One conversion fills all three RGB channels, so every byte cache built from earlier
            // values is dropped.
            ColorMath.HsbToRgb(hue, saturation, brightness, out red, out green, out blue);
            redByte = greenByte = blueByte = -1;
        }
        return red;
    }

    public void SetRed(double value)
    {
        if (value != red)
        {
            // Converting first keeps green and blue from HSB; clearing HSB without it would leave
            // them NaN.
            if (!double.IsNaN(hue))
                GetRed();
            hue = saturation = brightness = double.NaN;
            redByte = -1;
            red = value;
        }
    }

    public double GetGreen()
    {
        if (double.IsNaN(green))
        {
            ColorMath.HsbToRgb(hue, saturation, brightness, out red, out green, out blue);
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
            hue = saturation = brightness = double.NaN;
            greenByte = -1;
            green = value;
        }
    }

    public double GetBlue()
    {
        if (double.IsNaN(blue))
        {
            ColorMath.HsbToRgb(hue, saturation, brightness, out red, out green, out blue);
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
            hue = saturation = brightness = double.NaN;
            blueByte = -1;
            blue = value;
        }
    }

    public double GetHue()
    {
        if (double.IsNaN(hue))
            ColorMath.RgbToHsb(red, green, blue, out hue, out saturation, out brightness);
        return hue;
    }

    public void SetHue(double value)
    {
        if (value != hue)
        {
            // HSB is built from RGB before RGB is cleared, or the other two HSB components would
            // be lost.
            if (!double.IsNaN(red))
                GetHue();
            red = green = blue = double.NaN;
            redByte = greenByte = blueByte = -1;
            hue = value;
        }
    }

    public double GetSaturation()
    {
        if (double.IsNaN(saturation))
            ColorMath.RgbToHsb(red, green, blue, out hue, out saturation, out brightness);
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
            saturation = value;
        }
    }

    public double GetBrightness()
    {
        if (double.IsNaN(brightness))
            ColorMath.RgbToHsb(red, green, blue, out hue, out saturation, out brightness);
        return brightness;
    }

    public void SetBrightness(double value)
    {
        if (value != brightness)
        {
            if (!double.IsNaN(red))
                GetBrightness();
            red = green = blue = double.NaN;
            redByte = greenByte = blueByte = -1;
            brightness = value;
        }
    }

    public int GetAlphaByte()
    {
        if (alphaByte < 0)
            alphaByte = ColorMath.ToByte(GetAlpha());
        return alphaByte;
    }

    public void SetAlphaByte(int value)
    {
        SetAlpha(ColorMath.FromByte(value));
        alphaByte = value;
    }

    public int GetRedByte()
    {
        // Red is read through GetRed, so an HSB-only color is converted first, then encoded to
        // sRGB and quantized.
        if (redByte < 0 || double.IsNaN(red))
            redByte = ColorMath.ToByte(ColorMath.LinearToSrgb(GetRed()));
        return redByte;
    }

    public void SetRedByte(int value)
    {
        // The byte is decoded to sRGB, linearized and set. SetRed clears the cache, so it is then
        // overwritten with the given byte.
        SetRed(ColorMath.SrgbToLinear(ColorMath.FromByte(value)));
        redByte = value;
    }

    public int GetGreenByte()
    {
        if (greenByte < 0 || double.IsNaN(green))
            greenByte = ColorMath.ToByte(ColorMath.LinearToSrgb(GetGreen()));
        return greenByte;
    }

    public void SetGreenByte(int value)
    {
        SetGreen(ColorMath.SrgbToLinear(ColorMath.FromByte(value)));
        greenByte = value;
    }

    public int GetBlueByte()
    {
        if (blueByte < 0 || double.IsNaN(blue))
            blueByte = ColorMath.ToByte(ColorMath.LinearToSrgb(GetBlue()));
        return blueByte;
    }

    public void SetBlueByte(int value)
    {
        SetBlue(ColorMath.SrgbToLinear(ColorMath.FromByte(value)));
        blueByte = value;
    }

    public int ToArgb()
    {
        // Example: alpha 255 with pure red gives 0xFFFF0000, which as an int is -65536.
        return GetAlphaByte() << 24 | GetRgb();
    }

    public void FromArgb(int value)
    {
        // >> binds tighter than &, and masking with 255 undoes the sign extension of the
        // arithmetic shift, so -65536 yields alpha 255.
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

    public bool Equals(ColorCoordinates other)
    {
        if (other == null)
            return false;
        if (ReferenceEquals(this, other))
            return true;
        // Colors are equal when they quantize to the same bytes, even if their double channels
        // differ. The getters may fill caches on either object.
        return GetAlphaByte() == other.GetAlphaByte() && GetRedByte() == other.GetRedByte() && GetGreenByte() == other.GetGreenByte() && GetBlueByte() == other.GetBlueByte();
    }

    public override bool Equals(object obj)
    {
        return obj is ColorCoordinates other && Equals(other);
    }

    public override int GetHashCode()
    {
        // Built from the same bytes that Equals compares, so equal colors hash alike.
        return HashCombiner.Combine(GetAlphaByte(), GetRedByte(), GetGreenByte(), GetBlueByte());
    }
}
