/*
 * Holds the string vocabulary for web forms. The nested Tags class holds keys, type names and
 * literal values found in form definitions, plus custom element type names. The outer class holds
 * directory names, a storage key, default values and placeholder tokens.
 */
namespace Contracts.Constants
{
    public static class WebFormConstants
    {
        /// <summary>
        /// Keys are mostly camelCase, while FORM, SUBFORM, MATRIX and the entity names from JOB
        /// onward are capitalised.
        /// </summary>
        public static class Tags
        {
            public const string FORM = "Form";
            public const string SUBFORM = "SubForm";
            public const string MATRIX = "Matrix";
            public const string ENTITY_TYPE = "entityType";
            public const string NAME = "name";
            public const string NAMES = "names";
            public const string TYPE = "type";
            public const string TEXT_INPUT_TYPE = "inputType";
            /// <summary>
            /// These two values are the HTML input types date and datetime-local.
            /// </summary>
            public const string TEXT_INPUT_TYPE_DATE = "date";
            public const string TEXT_INPUT_TYPE_DATETIME = "datetime-local";
            public const string CELLTYPE = "cellType";
            public const string PAGES = "pages";
            public const string ELEMENTS = "elements";
            public const string VALUE = "value";
            public const string TEXT = "text";
            public const string IMAGELINK = "imageLink";
            public const string TEMPLATE_ELEMENTS = "templateElements";
            public const string CHOICES = "choices";
            public const string SIGNATURE = "signature";
            public const string RATE_MAX = "rateMax";
            public const string RATE_MIN = "rateMin";
            public const string COLUMNS = "columns";
            public const string ROWS = "rows";
            public const string TITLE = "title";

            public const string JOB = "Job";
            public const string PROJECT = "Project";
            public const string USER = "User";
            public const string CONTACT = "Contact";
            public const string DATE = "Date";
            public const string TIMESTAMP = "Timestamp";
            public const string TASK = "Task";

            public const string SHOW_OTHER_ITEM = "showOtherItem";
            /// <summary>
            /// Starts with a hyphen, so appended to a name such as q1 it gives q1-Comment.
            /// </summary>
            public const string COMMENT_SUFFIX = "-Comment";
            public const string OTHER = "other";

            public const string ACCEPTED_TYPES = "acceptedTypes";

            // These are the names of the element types which need to be rendered in a special way
            public const string COMPANY_PICKER = "forms-company-picker";
            public const string CONTACT_PICKER = "forms-contact-picker";
            public const string JOB_PICKER = "forms-job-picker";
            /// <summary>
            /// Unlike the other picker names, these two lack the forms- prefix.
            /// </summary>
            public const string LOCATION_PICKER = "location-picker";
            public const string ADDRESS = "address";
            public const string LIST_PICKER = "forms-list-picker";
            public const string SELECTED_ATTRIBUTE = "selectedAttribute";
            public const string SYNERGY_FILE_PICKER = "forms-synergy-file-picker";

            /// <summary>
            /// A pair of square brackets, e.g. the two ends of [text].
            /// </summary>
            public const string CONDITIONAL_START = "[";
            public const string CONDITIONAL_END = "]";
        }

        public const string FILES_DIRECTORY_NAME = "WebFormFiles";
        public const string FILES_TEMP_DIRECTORY_NAME = "WebFormFilesTemp";
        public const string FORM_JSON_LOCAL_STORAGE_KEY = "form-def-json";
        /// <summary>
        /// Kept as the string "5" rather than an integer.
        /// </summary>
        public const string DEFAULT_RATING = "5";
        /// <summary>
        /// Prefix of a base64 PNG data URI; appending base64 image data gives a full URI.
        /// </summary>
        public const string IMAGE_PREFIX = "data:image/png;base64,";
        /// <summary>
        /// A JSON object with the single property widthMode set to responsive.
        /// </summary>
        public const string DEFAULT_TEMPLATE = "{\"widthMode\": \"responsive\"}";

        public const string FILE_LINK_PLACEHOLDER = "Link";
        public const string FILE_WEB_LINK_PLACEHOLDER = "WebLink";
        public const string FILE_PREVIEW_PLACEHOLDER = "Preview";
        public const string ALL_FILENAMES_UPLOADED_TO_FILE_PLACEHOLDER = "Filename";
        /// <summary>
        /// The curly braces are part of the value.
        /// </summary>
        public const string FORM_FILL_ID_TAG = "{form_fill_id}";
        public const string FILE_EXTENSIONS_TO_EMBED_WILDCARD = "*";
        public const string IMAGE_PICKER_NAMES_PLACEHOLDER = "Names";
        /// <summary>
        /// Two distinct timestamp names, one for submission and one for output.
        /// </summary>
        public const string FORM_SUBMISSION_TIMESTAMP = "SubmissionTimestamp";
        public const string FORM_OUTPUT_TIMESTAMP = "OutputTimestamp";
    }
}
