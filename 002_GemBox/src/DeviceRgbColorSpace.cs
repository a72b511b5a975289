/*
 * Describes the three-component RGB device color space as one shared object, because the private
 * constructor leaves Instance as the only instance. Conversion to RGB passes the first three
 * components through bkwo, and the two ContentWriter overrides emit those same components, or
 * three zeros for a pattern color, through the matching writer methods. Component names come from
 * resource strings, and the default color is fixed.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using GemBox.Pdf.Content.Colors;
using GemBox.Pdf.Objects;

internal sealed class DeviceRgbColorSpace : PdfColorSpace
{
    /// <summary>
    /// Built once per instance; since only Instance is ever created, every caller gets the same
    /// PdfName from GetNameObject.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly PdfName NameObject = EnumHelper.ayvo(PdfColorSpaceFamily.DeviceRGB);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly DeviceRgbColorSpace Instance = new DeviceRgbColorSpace();

    private DeviceRgbColorSpace()
    {
    }

    public override PdfColorSpaceFamily Family
    {
        get
        {
            return PdfColorSpaceFamily.DeviceRGB;
        }
    }

    [SpecialName]
    internal override bool __n383ae67f228e62eeed320110()
    {
        return true;
    }

    [SpecialName]
    internal override ColorValue3 GetDefaultColor()
    {
        // Always the zero-initialized ColorValue3, and SetDefaultColor below discards its
        // argument, so this default cannot be changed.
        return default(ColorValue3);
    }

    [SpecialName]
    internal override void SetDefaultColor(ColorValue3 var0)
    {
    }

    [SpecialName]
    internal override bool __n5eae092bcdea55764540a3b4()
    {
        return true;
    }

    public override int ColorantCount
    {
        get
        {
            return 3;
        }
    }

    [SpecialName]
    internal override ColorValue4 GetComponentRange()
    {
        return ColorSpaceDefaults.bdwk;
    }

    [SpecialName]
    internal override GemBox.Pdf.Objects.PdfBasicObject GetNameObject()
    {
        return NameObject;
    }

    internal override GemBox.Pdf.Objects.PdfBasicCollection Source
    {
        get
        {
            return null;
        }
    }

    internal override bool TryConvertToRgb(ColorValue4 var0,out double var1,out double var2,out double var3)
    {
        // Only indexes 0 to 2 are read, so any fourth component in var0 is ignored; the method
        // never reports failure.
        var1=bkwo(var0[0],ColorConstants.isa);
        var2=bkwo(var0[1],ColorConstants.isa);
        var3=bkwo(var0[2],ColorConstants.isa);
        return true;
    }

    internal override string GetComponentName(int var1)
    {
        switch (var1)
        {
            case 0: return ResourceStrings.ResolveString(1898443691);
            case 1: return ResourceStrings.ResolveString(1898446705);
            case 2: return ResourceStrings.ResolveString(1898444932);

            // Any other index, including a negative one, yields an empty name instead of an
            // exception.
            default: return string.Empty;
        }
    }

    internal override void __n6953ebde38512d68450585e6(ContentWriter var0,bool var1,bool var2,ColorValue4 var3)
    {
        // A pattern color carries no RGB values here, so three zeros are written in their place;
        // the second writer override does the same.
        if(var3.IsPatternColor())
            var0.__n6953ebde38512d68450585e6(0.0,0.0,0.0);
        else
            var0.__n6953ebde38512d68450585e6(var3[0],var3[1],var3[2]);
    }

    internal override void __ndab05d28ea569e42a1b29cd3(ContentWriter var0,bool var1,bool var2,ColorValue4 var3)
    {
        if(var3.IsPatternColor())
            var0.__ndab05d28ea569e42a1b29cd3(0.0,0.0,0.0);
        else
            var0.__ndab05d28ea569e42a1b29cd3(var3[0],var3[1],var3[2]);
    }
}
