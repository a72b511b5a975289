/// <summary>
/// Represents types of text underlines.
/// </summary>
internal enum BorderStyle
{
    /// <summary>
    /// None is zero and the default, and members have no explicit values, so inserting one
    /// renumbers every member after it.
    /// </summary>
    None,

    /// <summary>
    /// Single underline.
    /// </summary>
    Single,

    /// <summary>
    /// Underline only the words, not the spaces between words.
    /// </summary>
    Words,

    /// <summary>
    /// Dotted underline.
    /// </summary>
    Dotted,

    /// <summary>
    /// Dash underline.
    /// </summary>
    Dash,

    /// <summary>
    /// Dot - dash underline.
    /// </summary>
    DotDash,

    /// <summary>
    /// Dot - dot - dash underline.
    /// </summary>
    DotDotDash,

    /// <summary>
    /// Double underline.
    /// </summary>
    Double,
}
