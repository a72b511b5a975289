/*
 * Lists the picture content types, each tied by its ContentTypeDescription attribute to a MIME
 * type, a file extension, a compression flag and, for some, an alternative MIME type.
 */
namespace GemBox.Presentation
{
    using GemBox.DrawingML;

    /// <summary>
    /// Specifies the type of content in the picture.
    /// </summary>
    public enum PictureContentType
    {
        /// <summary>
        /// Unknown is the only member with a null extension.
        /// </summary>
        [ContentTypeDescription("image/unknown", null, ShouldCompress = false)]
        Unknown,

        [ContentTypeDescription("image/png", ".png", ShouldCompress = false)]
        Png,

        [ContentTypeDescription("image/jpeg", ".jpg", ShouldCompress = false, AlternativeContentType = "image/jpg")]
        Jpeg,

        [ContentTypeDescription("image/tiff", ".tif", ShouldCompress = false, AlternativeContentType = "image/tif")]
        Tiff,

        [ContentTypeDescription("image/gif", ".gif", ShouldCompress = false)]
        Gif,

        /// <summary>
        /// Pict, Svg and Emf are the only members with ShouldCompress set to true.
        /// </summary>
        [ContentTypeDescription("image/pict", ".pic", ShouldCompress = true)]
        Pict,

        [ContentTypeDescription("image/svg+xml", ".svg", ShouldCompress = true)]
        Svg,

        [ContentTypeDescription("image/x-emf", ".emf", ShouldCompress = true, AlternativeContentType = "image/emf")]
        Emf
    }
}
