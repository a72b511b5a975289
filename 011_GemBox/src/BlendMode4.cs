/// <summary>
/// Only Unknown has an explicit value; the rest count up from 0, Normal 0 through
/// OpacityMaskLuminosityAndTransferFunction 19. Inserting or moving a member shifts every later
/// value.
/// </summary>
internal enum BlendMode4 : int
{
    /// <summary>
    /// Unknown is -1, so default(BlendMode4) is Normal, not Unknown.
    /// </summary>
    Unknown = -1,

    /// <summary>
    /// Normal mode is what layers look like when they are untouched.
    /// </summary>
    Normal,

    Compatible,

    /// <summary>
    /// Multiply mode multiplies the color over the backdrop.
    /// </summary>
    Multiply,

    /// <summary>
    /// Screen mode inverts the colors, multiplies them, and then inverts those.
    /// </summary>
    Screen,

    Darken,

    Lighten,

    ColorDodge,

    ColorBurn,

    HardLight,

    SoftLight,

    Overlay,

    /// <summary>
    /// Shows the difference between the top and the bottom layer.
    /// </summary>
    Difference,

    /// <summary>
    /// Same as difference, but with less contrast.
    /// </summary>
    Exclusion,

    /// <summary>
    /// Deterimines the color of the image using the hue of the layer with the saturation and brightness of the background.
    /// </summary>
    Hue,

    /// <summary>
    /// Opposite of hue, this uses the saturation as the main color factor and the brightness and hue of the background.
    /// </summary>
    Saturation,

    Color,

    Luminosity,

    OpacityMaskLuminosity,

    OpacityMaskTransferFunction,

    OpacityMaskLuminosityAndTransferFunction,
}
