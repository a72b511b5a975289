namespace Contracts.Constants
{
    /// <summary>
    /// The avif extension and MIME type lists must stay in step. "image/avif" starts with
    /// IMAGE_TYPE_PREFIX, so a prefix check alone would accept it.
    /// </summary>
    public static class DocManagement
    {
        /// <summary>
        /// CustomXmlPart Id for the docx template or the one being opened 
        /// </summary>
        public const string DOCX_SRC_TEMPLATE_ID = "original_src_template";

        /// <summary>
        /// Includes the braces, so a comparison needs the full string as written.
        /// </summary>
        public const string DOCX_FORMAT_ID = "{D5CDD505-2E9C-101B-9397-08002B2CF9AE}";

        /// <summary>
        /// CustomDocumentProperty that determines if a file was originally created by Synergy
        /// </summary> 
        public const string DOCX_CREATED_BY_SYNERGY_PROPERTY = "CreatedBy12dSynergy";

        public const string TYPE = "type";
        public const string CONTENT = "content";
        public const string NAME = "name";
        public const string TEXT_TYPE = "text/plain";
        public const string IMAGE_TYPE_PREFIX = "image/";
        /// <summary>
        /// Custom type name, not a registered MIME type. It must be matched exactly, angle brackets
        /// included.
        /// </summary>
        public const string SYNERGY_DOCTABLE_LIST = "oblazoSynergy/List<DocTable>";
        public const string LINK_TYPE = "application/x-msdownload";

        /// <summary>
        /// The file extensions for images that cannot be placed in Word via the Document Builder
        /// </summary>
        public static readonly string[] UNSUPPORTED_IMAGE_FILE_TYPES = new string[]
        {
            ".avif"
        };

        /// <summary>
        /// The mime types for images that cannot be placed in Word via the Document Builder
        /// </summary>
        public static readonly string[] UNSUPPORTED_IMAGE_MIME_TYPES = new string[]
        {
            "image/avif"
        };
    }
}
