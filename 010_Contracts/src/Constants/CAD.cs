namespace Contracts.Constants
{
    /// <summary>
    /// Extensions are lower case with a leading dot, so any comparison against them needs the same
    /// form.
    /// </summary>
    public static class CAD
    {
        /// <summary>
        /// The name of the folder, settings or not, that oblazo Synergy will recognize
        /// as containing CAD/MicroStation Shortcuts
        /// </summary>
        public const string SHORTCUTS_FOLDER = "_Shortcuts";

        /// <summary>
        /// The name of the file that contains the users selection of shortcut folders
        /// </summary>
        public const string SHORTCUTS_FOLDERS_FILE = "ShortcutsFolders.xml";

        /// <summary>
        /// The name of the folder in the Synergy File Area where Plot Styles are saved
        /// </summary>
        public const string PLOT_STYLES_FOLDER_NAME = "CADPublishPlotStyles";

        /// <summary>
        /// V4 and V5 currently hold the same value. Changing one does not change the other.
        /// </summary>
        public const string CAD_PUBLISH_HELP_PAGE_V4 = "https://support.vendor.example/knowledge/display/1S/12.0+CAD+Publishing";
        public const string CAD_PUBLISH_HELP_PAGE_V5 = "https://support.vendor.example/knowledge/display/1S/12.0+CAD+Publishing";

        /// <summary>
        /// Extentions of files that CAD Publishing will ignore in order to avoid crashing T-Connect.
        /// </summary>
        public static readonly string[] UNSUPPORTED_PUBLISH_REF_TYPES = new string[]
        {
            ".ecw"
        };
    }
}
