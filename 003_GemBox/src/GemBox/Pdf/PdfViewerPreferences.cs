using System.Diagnostics;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf
{
    /// <summary>
    /// Represents a set of style preferences that indicate what the document should look like when opened.
    /// </summary>
    internal sealed class PdfViewerPreferences : PdfObject
    {
        #region Fields

        /// <summary>
        /// The same entry descriptions drive both reads and writes, so a key name changed here
        /// changes the stored key for both.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfDictionaryEntryInfo HideToolbarEntryInfo = new PdfDictionaryEntryInfo("HideToolbar", PdfValueTypes.Boolean, 370, 
            PdfVersion.PDF_1_0, PdfValueOptions.Optional);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfDictionaryEntryInfo HideMenubarEntryInfo = new PdfDictionaryEntryInfo("HideMenubar", PdfValueTypes.Boolean, 370, 
            PdfVersion.PDF_1_0, PdfValueOptions.Optional);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfDictionaryEntryInfo HideWindowUIEntryInfo = new PdfDictionaryEntryInfo("HideWindowUI", PdfValueTypes.Boolean, 371, 
            PdfVersion.PDF_1_0, PdfValueOptions.Optional);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfDictionaryEntryInfo FitWindowEntryInfo = new PdfDictionaryEntryInfo("FitWindow", PdfValueTypes.Boolean, 371, 
            PdfVersion.PDF_1_0, PdfValueOptions.Optional);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfDictionaryEntryInfo CenterWindowEntryInfo = new PdfDictionaryEntryInfo("CenterWindow", PdfValueTypes.Boolean, 371, 
            PdfVersion.PDF_1_0, PdfValueOptions.Optional);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfDictionaryEntryInfo DisplayDocTitleEntryInfo = new PdfDictionaryEntryInfo("DisplayDocTitle", PdfValueTypes.Boolean, 371, 
            PdfVersion.PDF_1_0, PdfValueOptions.Optional);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfDictionaryEntryInfo NonFullScreenPageModeEntryInfo = new PdfDictionaryEntryInfo("NonFullScreenPageMode", PdfValueTypes.Name, 371,
            PdfVersion.PDF_1_0, PdfValueOptions.Optional);
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfDictionaryEntryInfo DirectionEntryInfo = new PdfDictionaryEntryInfo("Direction", PdfValueTypes.Name, 371,
            PdfVersion.PDF_1_0, PdfValueOptions.Optional);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfDictionaryEntryInfo ViewAreaEntryInfo = new PdfDictionaryEntryInfo("ViewArea", PdfValueTypes.Name, 371,
            PdfVersion.PDF_1_0, PdfValueOptions.Optional);        

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfDictionaryEntryInfo ViewClipEntryInfo = new PdfDictionaryEntryInfo("ViewClip", PdfValueTypes.Name, 372,
            PdfVersion.PDF_1_0, PdfValueOptions.Optional);                

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfDictionaryEntryInfo PrintAreaEntryInfo = new PdfDictionaryEntryInfo("PrintArea", PdfValueTypes.Name, 372,
            PdfVersion.PDF_1_0, PdfValueOptions.Optional);                
                                            
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfDictionaryEntryInfo PrintClipEntryInfo = new PdfDictionaryEntryInfo("PrintClip", PdfValueTypes.Name, 372,
            PdfVersion.PDF_1_0, PdfValueOptions.Optional);

        /// <summary>
        /// Interned once so the getter compares against, and the setter writes, a single shared
        /// name instance.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfName directionR2LName = PdfName.Intern("R2L");

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfDictionaryEntryInfo PrintScalingEntryInfo = new PdfDictionaryEntryInfo("PrintScaling", PdfValueTypes.Name, 372,
            PdfVersion.PDF_1_0, PdfValueOptions.Optional);        

        /// <summary>
        /// The one PrintScaling value this class interprets; everything else is treated as the
        /// application default.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfName printScalingNoneName = PdfName.Intern("None");

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly IPdfDictionaryProvider dictionaryProvider;

        #endregion

        #region Constructors

        /// <summary>
        /// The provider owns the underlying dictionary; this object only views it, so Source,
        /// Dictionary and every property reflect whatever dictionary the provider currently holds.
        /// </summary>
        internal PdfViewerPreferences(IPdfDictionaryProvider dictionaryProvider)
        {
            this.dictionaryProvider = dictionaryProvider;
            // Attaching here ties this object to the provider's dictionary from the start, so
            // reads and writes go through the same dictionary the provider exposes.
            this.AttachProviderDictionary(this.dictionaryProvider.Dictionary);
        }

        #endregion

        #region Properties

        internal override IPdfDictionaryProvider DictionaryProvider
        {
            get
            {
                return this.dictionaryProvider;
            }
        }

        internal override PdfBasicCollection Source
        {
            get { return this.dictionaryProvider.Dictionary; }
        }

        internal override PdfDictionary Dictionary
        {
            get { return this.dictionaryProvider.Dictionary; }
        }

        /// <summary>
        /// A flag specifying whether to hide the containing application's tool bars 
        /// when the document is active. The default value is false.
        /// </summary>
        /// <remarks>
        /// This property can be used only if the PDF version is 1.0 or higher.
        /// </remarks>
        public bool HideToolbar
        {
            // The null-conditional chain makes a missing dictionary, a missing entry and an entry
            // of another type all read as false.
            get { return this.GetProviderDictionary()?.GetValue<PdfBoolean>(HideToolbarEntryInfo)?.Value ?? false; }
            // CreateTrueOrNull means false is never written: setting false removes the entry, and
            // the getter's "?? false" turns that absence back into false.
            set { this.SetProviderDictionaryEntry(HideToolbarEntryInfo, PdfBoolean.CreateTrueOrNull(value)); }
        }

        /// <summary>
        /// A flag specifying whether to hide the containing application's menu bar 
        /// when the document is active. The default value is false.
        /// </summary>
        /// <remarks>
        /// This property can be used only if the PDF version is 1.0 or higher.
        /// </remarks>
        public bool HideMenubar
        {
            get { return this.GetProviderDictionary()?.GetValue<PdfBoolean>(HideMenubarEntryInfo)?.Value ?? false; }
            set { this.SetProviderDictionaryEntry(HideMenubarEntryInfo, PdfBoolean.CreateTrueOrNull(value)); }
        }

        /// <summary>
        /// A flag specifying whether to hide user interface elements in
        /// the document's window (such as scroll bars and navigation controls), leaving only
        /// the document's contents displayed. The default value is false.
        /// </summary>
        /// <remarks>
        /// This property can be used only if the PDF version is 1.0 or higher.
        /// </remarks>
        public bool HideWindowUI
        {
            get { return this.GetProviderDictionary()?.GetValue<PdfBoolean>(HideWindowUIEntryInfo)?.Value ?? false; }
            set { this.SetProviderDictionaryEntry(HideWindowUIEntryInfo, PdfBoolean.CreateTrueOrNull(value)); }
        }

        /// <summary>
        /// A flag specifying whether to resize the document's window to fit the size of
        /// the first page displayed. The default value is false.
        /// </summary>
        /// <remarks>
        /// This property can be used only if the PDF version is 1.0 or higher.
        /// </remarks>
        public bool FitWindow
        {
            get { return this.GetProviderDictionary()?.GetValue<PdfBoolean>(FitWindowEntryInfo)?.Value ?? false; }
            set { this.SetProviderDictionaryEntry(FitWindowEntryInfo, PdfBoolean.CreateTrueOrNull(value)); }
        }

        /// <summary>
        /// A flag specifying whether to position the document's window in the centre of the 
        /// screen. The default value is false.
        /// </summary>
        /// <remarks>
        /// This property can be used only if the PDF version is 1.0 or higher.
        /// </remarks>
        public bool CenterWindow
        {
            get { return this.GetProviderDictionary()?.GetValue<PdfBoolean>(CenterWindowEntryInfo)?.Value ?? false; }
            set { this.SetProviderDictionaryEntry(CenterWindowEntryInfo, PdfBoolean.CreateTrueOrNull(value)); }
        }

        /// <summary>
        /// A flag specifying whether the window's title bar should display the document title 
        /// taken from the "Title" entry of the document information dictionary. 
        /// If false, the title bar should instead display the name of the PDF file containing the document. 
        /// The default value is false.
        /// </summary>
        /// <remarks>
        /// This property can be used only if the PDF version is 1.0 or higher.
        /// </remarks>
        public bool DisplayDocTitle
        {
            get { return this.GetProviderDictionary()?.GetValue<PdfBoolean>(DisplayDocTitleEntryInfo)?.Value ?? false; }
            set { this.SetProviderDictionaryEntry(DisplayDocTitleEntryInfo, PdfBoolean.CreateTrueOrNull(value)); }
        }

        /// <summary>
        /// The page mode specifying how to display the document on exiting full-screen mode. 
        /// The default value is <see cref="PdfPageMode.NoOutlinesAndThumbnails"/>. 
        /// It is meaningful only if the page mode is <see cref="PdfPageMode.FullScreen"/>.
        /// </summary>
        /// <remarks>
        /// This property can be used only if the PDF version is 1.0 or higher.
        /// </remarks>
        public PdfPageMode NonFullScreenPageMode
        {
            get
            {
                var providerDictionary = this.GetProviderDictionary();
                // A missing, null or unmapped name falls back to NoOutlinesAndThumbnails, so a
                // read never fails on an absent entry; the cast to PdfName throws if the stored
                // value is some other object type.
                return PdfEnum.GetEnum<PdfPageMode>((PdfName)providerDictionary?[NonFullScreenPageModeEntryInfo]) ?? PdfPageMode.NoOutlinesAndThumbnails;
            }
            set
            {
                // The default is stored as a removed entry rather than written out, so setting
                // NoOutlinesAndThumbnails deletes the key and a later read returns the same value
                // through the fallback.
                this.SetProviderDictionaryEntry(NonFullScreenPageModeEntryInfo, value != PdfPageMode.NoOutlinesAndThumbnails ? PdfEnum.GetName(value) : null);
            }
        }

        /// <summary>
        /// A flag specifying whether the predominant reading order for text is right to left. 
        /// This property has no direct effect on the document's contents or page numbering, 
        /// but can be used to determine the relative positioning of pages when displayed side by side or printed n-up.
        /// The default value is false.
        /// </summary>
        public bool DirectionRightToLeft
        {
            get
            {
                var providerDictionary = this.GetProviderDictionary();
                var directionName = providerDictionary?[DirectionEntryInfo] as PdfName;
                // Any name other than R2L, including an unknown one, reads as left to right, and a
                // non-name value is treated as absent because of the "as" cast.
                return directionName == null ? false : directionName.Equals(directionR2LName);
            }
            // Only R2L is ever written; false removes the entry, so a document is never given an
            // explicit left-to-right name by this setter.
            set { this.SetProviderDictionaryEntry(DirectionEntryInfo, value ? directionR2LName : null); }
        }

        /// <summary>
        /// The boundary representing the page area that should be displayed when using 
        /// the application's "zoom to fit page" function. The default value is <see cref="PdfPageBoundaryType.CropBox"/>.
        /// </summary>
        public PdfPageBoundaryType ViewArea
        {
            get
            {
                var providerDictionary = this.GetProviderDictionary();
                // Unlike the Direction and PrintScaling getters, this uses a direct cast, so a
                // stored value that is not a PdfName throws here instead of reading as the
                // default.
                return PdfEnum.GetEnum<PdfPageBoundaryType>((PdfName)providerDictionary?[ViewAreaEntryInfo]) ?? PdfPageBoundaryType.CropBox;
            }
            set
            {
                // CropBox is the default and is represented by removing the entry; any other
                // boundary is written as its name.
                this.SetProviderDictionaryEntry(ViewAreaEntryInfo, value != PdfPageBoundaryType.CropBox ? PdfEnum.GetName(value) : null);
            }
        }

        /// <summary>
        /// The boundary to which the contents of the page should be clipped when displayed 
        /// in the application's user interface. The default value is <see cref="PdfPageBoundaryType.CropBox"/>.
        /// </summary>
        public PdfPageBoundaryType ViewClip
        {
            get
            {
                var providerDictionary = this.GetProviderDictionary();
                return PdfEnum.GetEnum<PdfPageBoundaryType>((PdfName)providerDictionary?[ViewClipEntryInfo]) ?? PdfPageBoundaryType.CropBox;
            }
            set
            {
                this.SetProviderDictionaryEntry(ViewClipEntryInfo, value != PdfPageBoundaryType.CropBox ? PdfEnum.GetName(value) : null);
            }
        }

        /// <summary>
        /// The boundary representing the page area that should be used by applications for printing the document content.
        /// The default value is <see cref="PdfPageBoundaryType.CropBox"/>.
        /// </summary>
        public PdfPageBoundaryType PrintArea
        {
            get
            {
                var providerDictionary = this.GetProviderDictionary();
                return PdfEnum.GetEnum<PdfPageBoundaryType>((PdfName)providerDictionary?[PrintAreaEntryInfo]) ?? PdfPageBoundaryType.CropBox;
            }
            set
            {
                this.SetProviderDictionaryEntry(PrintAreaEntryInfo, value != PdfPageBoundaryType.CropBox ? PdfEnum.GetName(value) : null);
            }
        }

        /// <summary>
        /// The boundary to which the contents of the page should be clipped when printed.
        /// The default value is <see cref="PdfPageBoundaryType.CropBox"/>.
        /// </summary>
        public PdfPageBoundaryType PrintClip
        {
            get
            {
                var providerDictionary = this.GetProviderDictionary();
                return PdfEnum.GetEnum<PdfPageBoundaryType>((PdfName)providerDictionary?[PrintClipEntryInfo]) ?? PdfPageBoundaryType.CropBox;
            }
            set
            {
                this.SetProviderDictionaryEntry(PrintClipEntryInfo, value != PdfPageBoundaryType.CropBox ? PdfEnum.GetName(value) : null);
            }
        }

        /// <summary>
        /// The page scaling option that shall be selected when a print dialog is displayed for this document. 
        /// Possible values are <see langword="true"/> for application's default page scaling option and 
        /// <see langword="false"/> for no page scaling option. The default value is <see langword="true"/>.
        /// </summary>
        public bool PrintScalingAppDefault
        {
            get
            {
                var providerDictionary = this.GetProviderDictionary();
                var printScalingName = providerDictionary?[PrintScalingEntryInfo] as PdfName;
                // Only the exact name "None" turns scaling off; an absent entry or any other name
                // reads as true, so unknown values keep the application default.
                return printScalingName == null ? true : !printScalingName.Equals(printScalingNoneName);
            }
            set 
            { 
                // Setting true removes the entry instead of storing a name, keeping the dictionary
                // minimal and matching the getter's fallback to true.
                this.SetProviderDictionaryEntry(PrintScalingEntryInfo, !value ? printScalingNoneName : null); 
            }
        }
        
        #endregion

        #region Methods

        /// <summary>
        /// Resets the viewer preferences to their default values.
        /// </summary>
        public void Clear()
        {
            // Removing the whole provider dictionary resets every property at once, because each
            // getter treats a missing dictionary as all defaults.
            this.RemoveProviderDictionary();
        }

        #region Internal

        /// <summary>
        /// Every device other than Printer uses the view settings, so a new output device type
        /// falls under ViewArea unless this comparison is changed.
        /// </summary>
        internal PdfPageBoundaryType GetArea(PdfOutputDeviceType outputDevice)
        {
            return outputDevice != PdfOutputDeviceType.Printer ? this.ViewArea : this.PrintArea;
        }

        /// <summary>
        /// Same device split as GetArea: printers use PrintClip, every other device uses ViewClip.
        /// </summary>
        internal PdfPageBoundaryType GetClip(PdfOutputDeviceType outputDevice)
        {
            return outputDevice != PdfOutputDeviceType.Printer ? this.ViewClip : this.PrintClip;
        }

        #endregion

        #endregion
    }
}
