/*
 * Sorts content operators into five categories numbered 0 to 4; each carries a human-readable
 * label through the System.ComponentModel Description attribute.
 */
using System.ComponentModel;

/// <summary>
/// Specifies the operator category.
/// </summary>
internal enum ContentKind : int
{
    [Description("Page description level")]
    PageDescriptionLevel = 0,

    [Description("Type 3 font header")]
    Type3FontHeader = 1,

    [Description("Text object")]
    TextObject = 2,

    [Description("Path object")]
    PathObject = 3,

    [Description("Clipping path object")]
    ClippingPathObject = 4,
}
