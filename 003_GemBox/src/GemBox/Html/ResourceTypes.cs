/*
 * String constants naming the two resource kinds: images and style sheets.
 */
namespace GemBox.Html;

internal static class ResourceTypes
{
    public const string Image = "Image";

    public const string StyleSheet = "StyleSheet";
}
