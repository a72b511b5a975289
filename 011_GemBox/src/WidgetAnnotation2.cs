internal sealed partial class WidgetAnnotation2 : ObjectBase
{
    /// <summary>
    /// The owning NodeFactory. Page, Source and GetSourceObject all return it or its source
    /// dictionary, so this object reads and writes the owner's dictionary rather than one of its
    /// own.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly NodeFactory page;

    internal WidgetAnnotation2(NodeFactory owner)
    {
        page = owner;

        // Initialization runs on the owner's source dictionary, which every later SetEntry and
        // GetDictionary call works against.
        PdfObjectHelper.Initialize(this, page.GetSourceObject());
    }

    /// <summary>
    /// Each key pairs a name from the string table with the PDF object type its value must have, a
    /// number, PDF 1.0 as the lowest version and the Optional flag. The first six keys hold Boolean
    /// values and the rest hold names.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly VersionedName HiddenKey = new VersionedName(StringTable.GetString(-1061129116), PdfObjectType.Boolean, 370, PdfVersion.PDF_1_0, ReferenceFlags.Optional);
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly VersionedName PrintKey = new VersionedName(StringTable.GetString(-1061129098), PdfObjectType.Boolean, 370, PdfVersion.PDF_1_0, ReferenceFlags.Optional);
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly VersionedName NoViewKey = new VersionedName(StringTable.GetString(-1061129152), PdfObjectType.Boolean, 371, PdfVersion.PDF_1_0, ReferenceFlags.Optional);
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly VersionedName ReadOnlyKey = new VersionedName(StringTable.GetString(-1061129133), PdfObjectType.Boolean, 371, PdfVersion.PDF_1_0, ReferenceFlags.Optional);
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly VersionedName LockedKey = new VersionedName(StringTable.GetString(-1061128797), PdfObjectType.Boolean, 371, PdfVersion.PDF_1_0, ReferenceFlags.Optional);
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly VersionedName LockedContentsKey = new VersionedName(StringTable.GetString(-1061128818), PdfObjectType.Boolean, 371, PdfVersion.PDF_1_0, ReferenceFlags.Optional);
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly VersionedName RotateKey = new VersionedName(StringTable.GetString(-1061128812), PdfObjectType.Name, 371, PdfVersion.PDF_1_0, ReferenceFlags.Optional);
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly VersionedName CheckedKey = new VersionedName(StringTable.GetString(-1061128712), PdfObjectType.Name, 371, PdfVersion.PDF_1_0, ReferenceFlags.Optional);
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly VersionedName MediaBoxKey = new VersionedName(StringTable.GetString(-1061128760), PdfObjectType.Name, 371, PdfVersion.PDF_1_0, ReferenceFlags.Optional);
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly VersionedName CropBoxKey = new VersionedName(StringTable.GetString(-1061128737), PdfObjectType.Name, 372, PdfVersion.PDF_1_0, ReferenceFlags.Optional);
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly VersionedName BleedBoxKey = new VersionedName(StringTable.GetString(-1061128914), PdfObjectType.Name, 372, PdfVersion.PDF_1_0, ReferenceFlags.Optional);
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly VersionedName TrimBoxKey = new VersionedName(StringTable.GetString(-1061128898), PdfObjectType.Name, 372, PdfVersion.PDF_1_0, ReferenceFlags.Optional);
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly VersionedName AppearanceKey = new VersionedName(StringTable.GetString(-1061128946), PdfObjectType.Name, 372, PdfVersion.PDF_1_0, ReferenceFlags.Optional);
    /// <summary>
    /// The name values stored under CheckedKey and AppearanceKey; reads compare against them with
    /// BinarySequence.Equals.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly BinarySequence OnValue = BinarySequence.Intern(StringTable.GetString(-1061128935));
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly BinarySequence OffValue = BinarySequence.Intern(StringTable.GetString(-1060876698));

    internal override NodeFactory Page
    {
        get
        {
            return page;
        }
    }

    internal override ObjectSource Source
    {
        get
        {
            return page.GetSourceObject();
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override PdfDictionary GetSourceObject()
    {
        return page.GetSourceObject();
    }

    /// <summary>
    /// Each boolean setter stores BooleanValue.FromBoolOrNull(value) under its own key through
    /// PdfObjectHelper.SetEntry; the five setters that follow have the same shape with other keys.
    /// </summary>
    public void SetHidden(bool value)
    {
        {
            PdfObjectHelper.SetEntry(this, HiddenKey, BooleanValue.FromBoolOrNull(value));
        }
    }

    public void SetPrinted(bool value)
    {
        {
            PdfObjectHelper.SetEntry(this, PrintKey, BooleanValue.FromBoolOrNull(value));
        }
    }

    public void SetNoView(bool value)
    {
        {
            PdfObjectHelper.SetEntry(this, NoViewKey, BooleanValue.FromBoolOrNull(value));
        }
    }

    public void SetReadOnly(bool value)
    {
        {
            PdfObjectHelper.SetEntry(this, ReadOnlyKey, BooleanValue.FromBoolOrNull(value));
        }
    }

    public void SetLocked(bool value)
    {
        {
            PdfObjectHelper.SetEntry(this, LockedKey, BooleanValue.FromBoolOrNull(value));
        }
    }

    public void SetLockedContents(bool value)
    {
        {
            PdfObjectHelper.SetEntry(this, LockedContentsKey, BooleanValue.FromBoolOrNull(value));
        }
    }

    public void SetRotate(RotationAngle value)
    {
        {
            // RotationAngle.None is written as null, so no name is stored for it; other angles are
            // converted through EnumMapper.ToInvCode.
            PdfObjectHelper.SetEntry(this, RotateKey, value != RotationAngle.None ? EnumMapper.ToInvCode<RotationAngle>(value) : null);
        }
    }

    public bool IsChecked()
    {
        {
            // A missing dictionary, a missing entry or a value that isn't a BinarySequence all
            // read as unchecked; only a value equal to OnValue reads as checked.
            BinarySequence state = PdfObjectHelper.GetDictionary(this)?.GetValue(CheckedKey) as BinarySequence;
            if (state == null)
            {
                return false;
            }

            return state.Equals(OnValue);
        }
    }

    public void SetChecked(bool value)
    {
        {
            // true stores OnValue and false stores null, which IsChecked then reads back as false.
            PdfObjectHelper.SetEntry(this, CheckedKey, value ? OnValue : null);
        }
    }

    public void SetMediaBox(PageBoundary value)
    {
        {
            // CropBox is the default for all four box setters: it is written as null, while every
            // other boundary is stored as its EnumMapper.ToInvCode name.
            PdfObjectHelper.SetEntry(this, MediaBoxKey, value != PageBoundary.CropBox ? EnumMapper.ToInvCode<PageBoundary>(value) : null);
        }
    }

    public void SetCropBox(PageBoundary value)
    {
        {
            PdfObjectHelper.SetEntry(this, CropBoxKey, value != PageBoundary.CropBox ? EnumMapper.ToInvCode<PageBoundary>(value) : null);
        }
    }

    public void SetBleedBox(PageBoundary value)
    {
        {
            PdfObjectHelper.SetEntry(this, BleedBoxKey, value != PageBoundary.CropBox ? EnumMapper.ToInvCode<PageBoundary>(value) : null);
        }
    }

    public void SetTrimBox(PageBoundary value)
    {
        {
            PdfObjectHelper.SetEntry(this, TrimBoxKey, value != PageBoundary.CropBox ? EnumMapper.ToInvCode<PageBoundary>(value) : null);
        }
    }

    public bool IsAppearanceOn()
    {
        {
            // The default is the reverse of IsChecked: a missing entry reads as on, and only
            // OffValue turns it off.
            BinarySequence state = PdfObjectHelper.GetDictionary(this)?.GetValue(AppearanceKey) as BinarySequence;
            if (state == null)
            {
                return true;
            }

            return !state.Equals(OffValue);
        }
    }

    public void SetAppearanceOn(bool value)
    {
        {
            // false stores OffValue and true stores null, which IsAppearanceOn reads back as true.
            PdfObjectHelper.SetEntry(this, AppearanceKey, !value ? OffValue : null);
        }
    }

    public void Refresh()
    {
        {
            PdfObjectHelper.Refresh(this);
        }
    }

    /// <summary>
    /// Printers get the bleed box; every other device kind gets the media box.
    /// </summary>
    internal PageBoundary GetPrintBox(DeviceKind device)
    {
        if (device != DeviceKind.Printer)
        {
            return GetMediaBox();
        }

        return GetBleedBox();
    }

    /// <summary>
    /// Printers get the trim box; every other device kind gets the crop box.
    /// </summary>
    internal PageBoundary GetViewBox(DeviceKind device)
    {
        if (device != DeviceKind.Printer)
        {
            return GetCropBox();
        }

        return GetTrimBox();
    }
}
