/*
 * Lists the box types of the JPEG 2000 file format and its JPX extension, each value being the
 * box's 32-bit type code. The Description on each member gives a readable name and marks the boxes
 * described as required and those that are superboxes, whose content is a sequence of further
 * boxes. The enum is int-sized, so a type code read as an unsigned 32-bit value maps onto a member
 * only while it stays below int's maximum of 2147483647; the largest listed value, 2020437096,
 * does.
 */
using System.ComponentModel;

internal enum JpxBoxType
{
    /// <summary>
    /// Per the file format, a file starts with this box, followed by the File Type box.
    /// </summary>
    [Description("JPEG 2000 Signature box (required)")]
    Signature = 1783636000,
    [Description("File Type box (required)")]
    ftyp = 1718909296,
    /// <summary>
    /// A superbox: its content is header boxes such as the image header and colour specification,
    /// not raw data.
    /// </summary>
    [Description("JP2 Header box (required superbox)")]
    JP2Header = 1785737832,
    [Description("Image Header box (required)")]
    ImageHeader = 1768449138,
    [Description("Bits Per Component box")]
    BitsPerComponent = 1651532643,
    [Description("Colour Specification box (required)")]
    colr = 1668246642,
    [Description("Palette box")]
    Palette = 1885564018,
    [Description("Component Mapping box")]
    cmap = 1668112752,
    [Description("Channel Definition box")]
    cdef = 1667523942,
    /// <summary>
    /// Resolution superbox that holds the capture and default display resolution boxes below it.
    /// </summary>
    [Description("Resolution box (superbox)")]
    res = 1919251232,
    [Description("Capture Resolution box")]
    resc = 1919251299,
    [Description("Default Display Resolution box")]
    resd = 1919251300,
    /// <summary>
    /// Carries the compressed codestream that the header boxes describe.
    /// </summary>
    [Description("Contiguous Codestream box (required)")]
    ContiguousCodestream = 1785737827,
    [Description("Intellectual Property box")]
    IntellectualProperty = 1785737833,
    [Description("XML box")]
    xml = 2020437024,
    [Description("UUID box")]
    Uuid = 1970628964,
    [Description("UUID Info box (superbox)")]
    uinf = 1969843814,
    [Description("UUID List box")]
    ulst = 1970041716,
    [Description("URL box")]
    url = 1970433056,
    /// <summary>
    /// From here on every description begins with JPX, the extended format; this box is also marked
    /// required.
    /// </summary>
    [Description("JPX Reader Requirements box (required)")]
    rreq = 1920099697,
    [Description("JPX Codestream Header box (superbox)")]
    CodestreamHeader = 1785750376,
    [Description("JPX Compositing Layer Header box (superbox)")]
    CompositingLayerHeader = 1785752680,
    [Description("JPX Colour Group box (superbox)")]
    ColourGroup = 1667723888,
    [Description("JPX Opacity box")]
    opct = 1869636468,
    [Description("JPX Codestream Registration box")]
    creg = 1668441447,
    [Description("JPX Data Reference box")]
    DataReference = 1685348972,
    [Description("JPX Fragment Table box")]
    FragmentTable = 1718903404,
    [Description("JPX Fragment List box")]
    FragmentList = 1718383476,
    [Description("JPX Cross-Reference box")]
    cref = 1668441446,
    [Description("JPX Media Data box")]
    mdat = 1835295092,
    [Description("JPX Composition box (superbox)")]
    comp = 1668246896,
    [Description("JPX Composition Options box")]
    copt = 1668247668,
    [Description("JPX Instruction Set box")]
    inst = 1768846196,
    [Description("JPX Association box (superbox)")]
    asoc = 1634955107,
    [Description("JPX Number List box")]
    NumberList = 1852601204,
    [Description("JPX Label box")]
    Label = 1818389536,
    [Description("JPX Binary Filter box")]
    bfil = 1650878828,
    [Description("JPX Desired Reproductions box (superbox)")]
    drep = 1685218672,
    [Description("JPX Graphics Technology Standard Output box")]
    GraphicsTechnologyOutput = 1735684975,
    [Description("JPX ROI Description box")]
    roid = 1919904100,
    [Description("JPX Digital Signature box")]
    DigitalSignature = 1667785579,
    [Description("JPX MPEG-7 Binary box")]
    Mpeg7Binary = 1836070754,
    /// <summary>
    /// Free boxes carry no meaningful content and are meant to be skipped.
    /// </summary>
    [Description("JPX Free box")]
    free = 1718773093,
    [Description("JPX Pixel Format box")]
    PixelFormat = 1886938733,
    [Description("JPX Compositing Layer Extensions box")]
    CompositingLayerExtensions = 1784900728,
    [Description("JPX Compositing Layer Extensions Info box")]
    CompositingLayerExtensionsInfo = 1785493609,
    [Description("JPX Multiple Codestream box")]
    MultipleCodestream = 1781687160,
    [Description("JPX Multiple Codestream Info box")]
    MultipleCodestreamInfo = 1781687145,
    [Description("JPX Grouping box")]
    Grouping = 1735553056,
    [Description("JPX Decomposed XML box")]
    DecomposedXml = 2020437092,
    [Description("JPX XML Header box")]
    XmlHeader = 2020437096,
}
