/*
 * Wraps a PDF dictionary that holds a border-effect style name and an intensity number. The static
 * constructor defines both keys and the interned names, and registers a factory so existing
 * dictionaries can be wrapped. The setters pass null in place of default values: unchecked for the
 * style, zero for the intensity. IsOff combines IsChecked with GetNumberValue.
 */
using System.Diagnostics;

internal sealed partial class PdfBorderEffectDictionary : CidSystemInfoBase
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor StyleKey;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor IntensityKey;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly Utf8Sequence NoEffectName;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly Utf8Sequence CheckedName;

    static PdfBorderEffectDictionary()
    {
        StyleKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865222272), PdfObjectType2.Name, 395, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));
        IntensityKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865224082), PdfObjectType2.Number, 395, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));
        NoEffectName = Utf8Sequence.Intern(ResourceStrings.GetString(-1865222272));
        CheckedName = Utf8Sequence.Intern(ResourceStrings.GetString(-1865220367));
        // Registration happens once, when the type is first used, so the factory is available
        // before any wrapping is requested.
        DataSource2.Register(TypeFactory.Create<PdfBorderEffectDictionary>(dictionary => new PdfBorderEffectDictionary(dictionary)));
    }

    private PdfBorderEffectDictionary(PdfDictionary dictionary)
    {
        // The dictionary is linked back to this wrapper through Owner, so the wrapper can be
        // reached from the raw dictionary.
        this.dictionary = dictionary;
        this.dictionary.Owner = this;
    }

    internal static PdfBorderEffectDictionary Create()
    {
        return new PdfBorderEffectDictionary(PdfDictionary.Create());
    }

    internal override DataSource2 Source
    {
        get { return dictionary; }
    }

    internal override PdfDictionary AsDictionary()
    {
        return dictionary;
    }

    public void SetChecked(bool value)
    {
        // Passing false stores null under the style key rather than any name.
        dictionary.SetInheritableValue(StyleKey, value ? CheckedName : null);
    }

    public void SetNumberValue(double intensity)
    {
        // An intensity of exactly 0 is passed as null, while any other value, such as 0.5, is
        // stored as a number.
        dictionary.SetInheritableValue(IntensityKey, intensity != 0d ? NumericObject.Create(intensity) : null);
    }

    /// <summary>
    /// True only when the style is unchecked and the intensity reads back as exactly 0.
    /// </summary>
    public bool IsOff()
    {
        return !IsChecked() && GetNumberValue() == 0d;
    }
}
