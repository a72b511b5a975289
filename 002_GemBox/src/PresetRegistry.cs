/// <summary>
/// Holds fourteen PdfStore values, copied once from static members of axa and dzt, and returns each
/// through its own getter without further work.
/// </summary>
internal static class PresetRegistry
{
    private static readonly PdfStore       preset01;
    private static readonly PdfStore       preset02;
    private static readonly PdfStore       preset03;
    private static readonly PdfStore       preset04;
    private static readonly PdfStore       preset05;
    private static readonly PdfStore       preset06;
    private static readonly PdfStore       preset07;
    private static readonly PdfStore       preset08;
    private static readonly PdfStore       preset09;
    private static readonly PdfStore       preset10;
    private static readonly PdfStore       preset11;
    private static readonly PdfStore       preset12;
    private static readonly PdfStore       preset13;
    private static readonly PdfStore       preset14;

    /// <summary>
    /// Runs once, before the first getter call; the first five presets come from axa and the other
    /// nine from dzt, so every getter returns whatever those members held at that moment.
    /// </summary>
    static PresetRegistry()
    {
        preset01 =  axa.vkm;
        preset02    = axa.vkq;
        preset03      = axa.vkn;
        preset04   = axa.vko;
        preset05   = axa.vkp;
        preset06         = dzt.aoav;
        preset07    = dzt.aoaw;
        preset08  = dzt.aoax;
        preset09         = dzt.aoay;
        preset10        = dzt.aoaz;
        preset11  = dzt.aoba;
        preset12  = dzt.aobb;
        preset13 = dzt.aobc;
        preset14      = dzt.aobd;
    }

    /// <summary>
    /// Getters only read readonly fields, so repeated calls return the same value and cost no extra
    /// work.
    /// </summary>
    public static PdfStore GetPreset01()
    {
        return preset01;
    }
    public static PdfStore GetPreset02()
    {
        return preset02;
    }
    public static PdfStore GetPreset03()
    {
        return preset03;
    }
    public static PdfStore GetPreset04()
    {
        return preset04;
    }
    public static PdfStore GetPreset05()
    {
        return preset05;
    }
    public static PdfStore GetPreset06()
    {
        return preset06;
    }
    public static PdfStore GetPreset07()
    {
        return preset07;
    }
    public static PdfStore GetPreset08()
    {
        return preset08;
    }
    public static PdfStore GetPreset09()
    {
        return preset09;
    }
    public static PdfStore GetPreset10()
    {
        return preset10;
    }
    public static PdfStore GetPreset11()
    {
        return preset11;
    }
    public static PdfStore GetPreset12()
    {
        return preset12;
    }
    public static PdfStore GetPreset13()
    {
        return preset13;
    }
    public static PdfStore GetPreset14()
    {
        return preset14;
    }
}
