/// <summary>
/// Metafile escape functions.
/// </summary>
internal enum ObjectIdentifier : uint
{
    /// <summary>
    /// Names keep the upper-case spelling of the Windows GDI escape constants, and each value is
    /// that escape's function number.
    /// </summary>
    NEWFRAME = 1u,
    ABORTDOC = 2u,
    NEXTBAND = 3u,
    SETCOLORTABLE = 4u,
    GETCOLORTABLE = 5u,
    FLUSHOUT = 6u,
    DRAFTMODE = 7u,
    QUERYESCSUPPORT = 8u,
    SETABORTPROC = 9u,
    STARTDOC = 10u,
    ENDDOC = 11u,
    GETPHYSPAGESIZE = 12u,
    GETPRINTINGOFFSET = 13u,
    GETSCALINGFACTOR = 14u,
    META_ESCAPE_ENHANCED_METAFILE = 15u,
    SETPENWIDTH = 16u,
    SETCOPYCOUNT = 17u,
    SETPAPERSOURCE = 18u,
    PASSTHROUGH = 19u,
    GETTECHNOLOGY = 20u,
    SETLINECAP = 21u,
    SETLINEJOIN = 22u,
    SETMITERLIMIT = 23u,
    BANDINFO = 24u,
    DRAWPATTERNRECT = 25u,
    GETVECTORPENSIZE = 26u,
    GETVECTORBRUSHSIZE = 27u,
    ENABLEDUPLEX = 28u,
    GETSETPAPERBINS = 29u,
    GETSETPRINTORIENT = 30u,
    ENUMPAPERBINS = 31u,
    SETDIBSCALING = 32u,
    EPSPRINTING = 33u,
    ENUMPAPERMETRICS = 34u,
    GETSETPAPERMETRICS = 35u,
    /// <summary>
    /// The numbering has gaps: 36 and 39 to 41 have no member. Because a C# enum accepts any value
    /// of its uint base type, a number read from data may match none of these names.
    /// </summary>
    POSTSCRIPT_DATA = 37u,
    POSTSCRIPT_IGNORE = 38u,
    GETDEVICEUNITS = 42u,
    /// <summary>
    /// From 256 up the values fall in separate ranges: 256 and 258, 512 to 514, 2049, 3073, 4096 to
    /// 4098, 4110 to 4112, 4115 to 4122, and 4568.
    /// </summary>
    GETEXTENDEDTEXTMETRICS = 256u,
    GETPAIRKERNTABLE = 258u,
    EXTTEXTOUT = 512u,
    GETFACENAME = 513u,
    DOWNLOADFACE = 514u,
    METAFILE_DRIVER = 2049u,
    QUERYDIBSUPPORT = 3073u,
    BEGIN_PATH = 4096u,
    CLIP_TO_PATH = 4097u,
    END_PATH = 4098u,
    OPENCHANNEL = 4110u,
    DOWNLOADHEADER = 4111u,
    CLOSECHANNEL = 4112u,
    POSTSCRIPT_PASSTHROUGH = 4115u,
    ENCAPSULATED_POSTSCRIPT = 4116u,
    POSTSCRIPT_IDENTIFY = 4117u,
    POSTSCRIPT_INJECTION = 4118u,
    CHECKJPEGFORMAT = 4119u,
    CHECKPNGFORMAT = 4120u,
    GET_PS_FEATURESETTING = 4121u,
    MXDC_ESCAPE = 4122u,
    SPCLPASSTHROUGH2 = 4568u
}
