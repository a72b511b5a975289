namespace GemBox.Html.Style;

/// <summary>
/// Flags, so Important and Default can be set together.
/// </summary>
[Flags]
internal enum StyleValueOptions
{
    /// <summary>
    /// No options.
    /// </summary>
    None = 0,

    /// <summary>
    /// Indicates that the property should override any other style
    /// of the same name that has not been set as important.
    /// </summary>
    Important = 0x01,

    /// <summary>
    /// Indicates that the property value is default.
    /// </summary>
    Default = 0x02,
}
