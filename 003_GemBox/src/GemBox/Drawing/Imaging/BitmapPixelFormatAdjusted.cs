using System.Diagnostics.CodeAnalysis;

namespace GemBox.Drawing.Imaging;

#region Documentation

/// <summary>
/// Represents a pixel format value and a converter that can adjust the pixel format to a native pixel format.
/// </summary>
#endregion
internal readonly struct BitmapPixelFormatAdjusted<TPixelFormat>
{
    #region Documentation

    /// <summary>
    /// The pixel format.
    /// </summary>
    #endregion
    public readonly TPixelFormat PixelFormat;
    #region Documentation

    /// <summary>
    /// The pixel format converter that can adjust the pixel format to a native pixel format.
    /// </summary>
    #endregion
    public readonly BitmapPixelFormatConverter AdjustingConverter;
    #region Documentation

    /// <summary>
    /// The pixel format converter that reverts an adjusted pixel format to the original pixel format.
    /// </summary>
    #endregion
    public readonly BitmapPixelFormatConverter RevertingConverter;

    #region Documentation

/// <summary>
/// Initializes a new instance of the <see cref="BitmapPixelFormatAdjusted{TPixelFormat}"/> struct.
/// </summary>
/// <param name="pixelFormat">The pixel format.</param>
/// <param name="adjustingConverter">The pixel format converter that adjusts the pixel format to a native pixel format.</param>
    #endregion
    public BitmapPixelFormatAdjusted(TPixelFormat pixelFormat, BitmapPixelFormatConverter adjustingConverter)
    {
        this.PixelFormat = pixelFormat;
        this.AdjustingConverter = adjustingConverter;
        // The reverting converter is worked out once here, so both converters are null together or
        // set together.
        this.RevertingConverter = adjustingConverter is not null ? adjustingConverter.GetCounterpart() : null;
    }

    #region Documentation

    /// <summary>
    /// Returns the <see cref="string"/> representation of this instance.
    /// </summary>
    /// <returns>The <see cref="string"/> representation.</returns>
    #endregion
    public override string ToString()
    {
        string s = this.PixelFormat.ToString();

        if (this.AdjustingConverter is not null)
            s += " adjusted with " + this.AdjustingConverter.ToString();

        return s;
    }
}
