/*
 * Wraps a PDF dictionary and reads and writes four optional entries through it: a layout name, a
 * rotation name, an order number and an enabled flag. The static constructor builds the key
 * descriptors and registers a factory with DataSource2, so existing dictionaries are wrapped
 * through the private constructor, which links each dictionary back to its wrapper. Setters pass
 * null in place of a default value instead of writing it.
 */
using System.Diagnostics;

internal sealed partial class PageViewOptions : CidSystemInfoBase
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor layoutKey;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor rotationKey;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor orderKey;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor enabledKey;

    static PageViewOptions()
    {
        layoutKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864744808), PdfObjectType2.Name, 76, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));
        rotationKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864744818), PdfObjectType2.Name, 76, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));
        orderKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865160702), PdfObjectType2.Number, 76, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));
        enabledKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864744706), PdfObjectType2.Boolean, 77, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));
        DataSource2.Register(TypeFactory.Create<PageViewOptions>(source => new PageViewOptions(source)));
    }
    private PageViewOptions(PdfDictionary source)
    {
        dictionary = source;
        dictionary.Wrapper = this;
    }
    public PageViewOptions() : this(PdfDictionary.Create(3))
    {
    }

    internal sealed override DataSource2 Source
    {
        get
        {
            return dictionary;
        }
    }
    internal sealed override PdfDictionary GetSourceCore()
    {
        return dictionary;
    }
    internal override AccessFlags GetCryptFilter()
    {
        return AnnotationExtensions.TryGetFlagValue(dictionary, false, true, AccessFlags.CryptFilter).Value;
    }
    internal override void SetCryptFilter(AccessFlags value)
    {
        AnnotationExtensions.SetFlagValue(dictionary, value, false, AccessFlags.CryptFilter);
    }
    public void SetLayout(PageLayout value)
    {
        // PageLayout.None is passed as null rather than as a name; any other value is written as
        // its enum name.
        dictionary.SetInheritableValue(layoutKey, value == PageLayout.None ? null : EnumConverter.ToName<PageLayout>(value));
    }
    public void SetRotation(RotationMode value)
    {
        // The default RotationMode is passed as null; other values are written as their enum name.
        dictionary.SetInheritableValue(rotationKey, value == default(RotationMode) ? null : EnumConverter.ToName<RotationMode>(value));
    }
    public void SetOrder(int? value)
    {
        dictionary.SetInheritableValue(orderKey, CachedNumber.FromNullableInt32(value));
    }
    public bool IsEnabled()
    {
        // An absent entry reads as true.
        return ((BoolFlag)dictionary.GetInheritableValue(enabledKey))?.GetFlagValue() ?? true;
    }
    public void SetEnabled(bool value)
    {
        // Only false is stored; true passes null, which matches the true that IsEnabled reports
        // for an absent entry, so SetEnabled(true) followed by IsEnabled() returns true.
        dictionary.SetInheritableValue(enabledKey, value ? null : BoolFlag.GetFalse());
    }
}
