/*
 * Exposes optional boolean and name entries kept in the dictionary of an owning ElementNode rather
 * than in a dictionary of its own. Each setter goes through
 * AnnotationExtensions.SetDictionaryEntry with one of the key descriptors declared below, and a
 * default value is passed as null instead of being written. The two readers treat an absent entry
 * as the default: IsAppearanceSet reports false and IsVisible reports true. GetPrintBox and
 * GetDisplayBox choose which page-boundary getter to call from the output target.
 */
using System.Diagnostics;

internal sealed partial class PrintPageSettings : CidSystemInfoBase
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ElementNode owner;

    internal PrintPageSettings(ElementNode node)
    {
        owner = node;
        // Runs after owner is assigned, because the dictionary is taken from the owner.
        AnnotationExtensions.AttachDictionary(this, owner.GetSourceCore());
    }

    /// <summary>
    /// Key descriptors for the entries this class writes; all are optional, boolean for the six
    /// flags and name for the rest.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor hiddenKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864740201), PdfObjectType2.Boolean, 370, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor noViewKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864740219), PdfObjectType2.Boolean, 370, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor lockedKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864740109), PdfObjectType2.Boolean, 371, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor printableKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864740128), PdfObjectType2.Boolean, 371, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor readOnlyKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864740144), PdfObjectType2.Boolean, 371, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor exportableKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864740147), PdfObjectType2.Boolean, 371, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor orientationKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864740569), PdfObjectType2.Name, 371, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor appearanceKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864740581), PdfObjectType2.Name, 371, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor mediaBoxKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864740597), PdfObjectType2.Name, 371, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor cropBoxKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864740484), PdfObjectType2.Name, 372, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor bleedBoxKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864740499), PdfObjectType2.Name, 372, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor trimBoxKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864740515), PdfObjectType2.Name, 372, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor visibilityKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864740531), PdfObjectType2.Name, 372, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));
    /// <summary>
    /// Interned name values that the stored appearance and visibility entries are compared against.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly Utf8Sequence appearanceValue = Utf8Sequence.Intern(ResourceStrings.GetString(-1864740422));
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly Utf8Sequence invisibleValue = Utf8Sequence.Intern(ResourceStrings.GetString(-1865414120));

    internal override ElementNode Owner
    {
        get
        {
            return owner;
        }
    }
    internal override DataSource2 Source
    {
        get
        {
            return owner.GetSourceCore();
        }
    }

    internal override PdfDictionary GetSourceCore()
    {
        return owner.GetSourceCore();
    }

    public void SetHidden(bool value)
    {
        // The six boolean setters share this pattern; what is written for each bool is decided by
        // BoolFlag.FromBoolOrNull.
        AnnotationExtensions.SetDictionaryEntry(this, hiddenKey, BoolFlag.FromBoolOrNull(value));
    }
    public void SetNoView(bool value)
    {
        AnnotationExtensions.SetDictionaryEntry(this, noViewKey, BoolFlag.FromBoolOrNull(value));
    }
    public void SetLocked(bool value)
    {
        AnnotationExtensions.SetDictionaryEntry(this, lockedKey, BoolFlag.FromBoolOrNull(value));
    }
    public void SetPrintable(bool value)
    {
        AnnotationExtensions.SetDictionaryEntry(this, printableKey, BoolFlag.FromBoolOrNull(value));
    }
    public void SetReadOnlyFlag(bool value)
    {
        AnnotationExtensions.SetDictionaryEntry(this, readOnlyKey, BoolFlag.FromBoolOrNull(value));
    }
    public void SetExportable(bool value)
    {
        AnnotationExtensions.SetDictionaryEntry(this, exportableKey, BoolFlag.FromBoolOrNull(value));
    }
    public void SetOrientation(DocumentViewMode value)
    {
        // The default DocumentViewMode is passed as null; other values are written as their enum
        // name.
        AnnotationExtensions.SetDictionaryEntry(this, orientationKey, value != default(DocumentViewMode) ? EnumConverter.ToName<DocumentViewMode>(value) : null);
    }
    public bool IsAppearanceSet()
    {
        // A missing dictionary and an entry that is not a Utf8Sequence both give null here, so
        // both read as not set.
        Utf8Sequence name = AnnotationExtensions.EnsureDictionary(this)?.GetInheritableValue(appearanceKey) as Utf8Sequence;
        if (name == null)
        {
            return false;
        }
        // Only the exact appearanceValue name counts as set; any other stored name returns false.
        return name.Equals(appearanceValue);
    }
    public void SetAppearance(bool value)
    {
        // True writes appearanceValue and false passes null, so IsAppearanceSet reports back what
        // was set.
        AnnotationExtensions.SetDictionaryEntry(this, appearanceKey, value ? appearanceValue : null);
    }
    public void SetMediaBox(PageBoundary value)
    {
        // PageBoundary.CropBox is passed as null and every other boundary is written as its enum
        // name; the crop, bleed and trim setters below follow the same rule.
        AnnotationExtensions.SetDictionaryEntry(this, mediaBoxKey, value != PageBoundary.CropBox ? EnumConverter.ToName<PageBoundary>(value) : null);
    }
    public void SetCropBox(PageBoundary value)
    {
        AnnotationExtensions.SetDictionaryEntry(this, cropBoxKey, value != PageBoundary.CropBox ? EnumConverter.ToName<PageBoundary>(value) : null);
    }
    public void SetBleedBox(PageBoundary value)
    {
        AnnotationExtensions.SetDictionaryEntry(this, bleedBoxKey, value != PageBoundary.CropBox ? EnumConverter.ToName<PageBoundary>(value) : null);
    }
    public void SetTrimBox(PageBoundary value)
    {
        AnnotationExtensions.SetDictionaryEntry(this, trimBoxKey, value != PageBoundary.CropBox ? EnumConverter.ToName<PageBoundary>(value) : null);
    }
    public bool IsVisible()
    {
        // As in IsAppearanceSet, a missing dictionary or an entry that is not a name yields null.
        Utf8Sequence name = AnnotationExtensions.EnsureDictionary(this)?.GetInheritableValue(visibilityKey) as Utf8Sequence;
        if (name == null)
        {
            return true;
        }
        // Only the invisibleValue name hides; an absent entry or any other name reads as visible.
        return !name.Equals(invisibleValue);
    }
    public void SetVisible(bool value)
    {
        // False writes invisibleValue and true passes null, which matches the visible default in
        // IsVisible.
        AnnotationExtensions.SetDictionaryEntry(this, visibilityKey, !value ? invisibleValue : null);
    }
    public void ClearSettings()
    {
        AnnotationExtensions.ClearDictionary(this);
    }
    internal PageBoundary GetPrintBox(OutputTarget2 target)
    {
        // Printer output reads the bleed box setting; any other target reads the media box
        // setting.
        if (target != OutputTarget2.Printer)
        {
            return GetMediaBox();
        }
        return GetBleedBox();
    }
    internal PageBoundary GetDisplayBox(OutputTarget2 target)
    {
        // Printer output reads the trim box setting; any other target reads the crop box setting.
        if (target != OutputTarget2.Printer)
        {
            return GetCropBox();
        }
        return GetTrimBox();
    }
}
