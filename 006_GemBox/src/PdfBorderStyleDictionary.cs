/*
 * Wraps a PDF border-style dictionary holding a width number, a dash-style name and a dash array.
 * The static constructor defines the three keys and a default dash of Weights(0, [3]), and
 * registers a factory for wrapping existing dictionaries. Each setter passes null when its value
 * equals the default: width 1, no style, or a dash equal to DefaultDash. HasDefaultDash checks all
 * three defaults together.
 */
using System;
using System.Diagnostics;

internal sealed partial class PdfBorderStyleDictionary : CidSystemInfoBase
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor WidthKey;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor StyleKey;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor DashKey;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly Weights DefaultDash;

    static PdfBorderStyleDictionary()
    {
        WidthKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865222540), PdfObjectType2.Number, 394, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));
        StyleKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865222272), PdfObjectType2.Name, 395, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));
        DashKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865223779), PdfObjectType2.Array, 395, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));
        DefaultDash = new Weights(0d, new double[] { 3d });
        DataSource2.Register(TypeFactory.Create<PdfBorderStyleDictionary>(dictionary => new PdfBorderStyleDictionary(dictionary)));
    }

    private PdfBorderStyleDictionary(PdfDictionary dictionary)
    {
        this.dictionary = dictionary;
        this.dictionary.Owner = this;
    }

    internal static PdfBorderStyleDictionary Create()
    {
        var result = new PdfBorderStyleDictionary(PdfDictionary.Create());
        // A new dictionary gets DashKind.Solid through SetArrayValue. It is therefore written to
        // the dictionary unless it equals DefaultDash.
        result.SetArrayValue(DashKind.Solid);
        return result;
    }

    internal override DataSource2 Source
    {
        get { return dictionary; }
    }

    internal override PdfDictionary AsDictionary()
    {
        return dictionary;
    }

    public void SetNumberValue(double width)
    {
        // A width of 1 is passed as null, while another width, such as 2.5, is stored as a number.
        dictionary.SetInheritableValue(WidthKey, width != 1d ? NumericObject.Create(width) : null);
    }

    public void SetNameValue(BorderDashStyle? style)
    {
        // A null style is passed as null; otherwise the enum value is converted to a name.
        dictionary.SetInheritableValue(StyleKey, style.HasValue ? EnumConverter.ToName<BorderDashStyle>(style.GetValueOrDefault()) : null);
    }

    public void SetArrayValue(Weights dash)
    {
        PdfArray value;
        if (dash == DefaultDash)
            value = null;
        else
            value = dash.ToVector() ?? PdfArray.Empty();

        dictionary.SetInheritableValue(DashKey, value);
    }

    public bool HasDefaultDash()
    {
        // Despite its name, this returns true only when the width is 1, no style is set, and the
        // dash equals DefaultDash.
        return GetWidth() == 1d && !GetStyle().HasValue && GetDash() == DefaultDash;
    }
}
