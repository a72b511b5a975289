/*
 * Lists the 32-bit box type codes of the JPEG 2000 file formats, JP2 and its JPX extension. Each
 * member has a Description that names the box and marks it as required or as a superbox.
 * System.ComponentModel is imported only for that attribute. No member is zero, so
 * default(JpxBoxType) names no box, and a code read from a file that is not listed casts to an
 * unnamed value.
 */
using System.ComponentModel;

internal enum JpxBoxType
{
	/// <summary>
	/// The signature box opens a JP2 file. Each value must stay exact, because changing it stops
	/// the matching box from being named.
	/// </summary>
	[Description("JPEG 2000 Signature box (required)")]
	SignatureBox = 1783636000,
	[Description("File Type box (required)")]
	ftyp = 1718909296,
	/// <summary>
	/// Superboxes, marked in their Description, hold other boxes in their payload, so a reader
	/// descends into them rather than skipping over them.
	/// </summary>
	[Description("JP2 Header box (required superbox)")]
	Jp2HeaderBox = 1785737832,
	/// <summary>
	/// Description text can be read through reflection or TypeDescriptor; it has no effect on the
	/// numeric value.
	/// </summary>
	[Description("Image Header box (required)")]
	ImageHeaderBox = 1768449138,
	[Description("Bits Per Component box")]
	BitsPerComponentBox = 1651532643,
	[Description("Colour Specification box (required)")]
	colr = 1668246642,
	[Description("Palette box")]
	PaletteBox = 1885564018,
	[Description("Component Mapping box")]
	cmap = 1668112752,
	[Description("Channel Definition box")]
	cdef = 1667523942,
	[Description("Resolution box (superbox)")]
	res = 1919251232,
	[Description("Capture Resolution box")]
	resc = 1919251299,
	[Description("Default Display Resolution box")]
	resd = 1919251300,
	[Description("Contiguous Codestream box (required)")]
	ContiguousCodestreamBox = 1785737827,
	[Description("Intellectual Property box")]
	IntellectualPropertyBox = 1785737833,
	[Description("XML box")]
	xml = 2020437024,
	[Description("UUID box")]
	UuidBox = 1970628964,
	[Description("UUID Info box (superbox)")]
	uinf = 1969843814,
	[Description("UUID List box")]
	ulst = 1970041716,
	[Description("URL box")]
	url = 1970433056,
	/// <summary>
	/// From here on, the entries are described as JPX boxes, belonging to the extended format
	/// rather than baseline JP2.
	/// </summary>
	[Description("JPX Reader Requirements box (required)")]
	rreq = 1920099697,
	[Description("JPX Codestream Header box (superbox)")]
	CodestreamHeaderBox = 1785750376,
	[Description("JPX Compositing Layer Header box (superbox)")]
	CompositingLayerHeaderBox = 1785752680,
	[Description("JPX Colour Group box (superbox)")]
	ColourGroupBox = 1667723888,
	[Description("JPX Opacity box")]
	opct = 1869636468,
	[Description("JPX Codestream Registration box")]
	creg = 1668441447,
	[Description("JPX Data Reference box")]
	DataReferenceBox = 1685348972,
	[Description("JPX Fragment Table box")]
	FragmentTableBox = 1718903404,
	[Description("JPX Fragment List box")]
	FragmentListBox = 1718383476,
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
	NumberListBox = 1852601204,
	[Description("JPX Label box")]
	LabelBox = 1818389536,
	[Description("JPX Binary Filter box")]
	bfil = 1650878828,
	[Description("JPX Desired Reproductions box (superbox)")]
	drep = 1685218672,
	[Description("JPX Graphics Technology Standard Output box")]
	GraphicsStandardOutputBox = 1735684975,
	[Description("JPX ROI Description box")]
	roid = 1919904100,
	[Description("JPX Digital Signature box")]
	DigitalSignatureBox = 1667785579,
	[Description("JPX MPEG-7 Binary box")]
	Mpeg7BinaryBox = 1836070754,
	[Description("JPX Free box")]
	free = 1718773093,
	[Description("JPX Pixel Format box")]
	PixelFormatBox = 1886938733,
	[Description("JPX Compositing Layer Extensions box")]
	CompositingLayerExtensionsBox = 1784900728,
	[Description("JPX Compositing Layer Extensions Info box")]
	CompositingLayerExtensionsInfoBox = 1785493609,
	[Description("JPX Multiple Codestream box")]
	MultipleCodestreamBox = 1781687160,
	[Description("JPX Multiple Codestream Info box")]
	MultipleCodestreamInfoBox = 1781687145,
	[Description("JPX Grouping box")]
	GroupingBox = 1735553056,
	[Description("JPX Decomposed XML box")]
	DecomposedXmlBox = 2020437092,
	[Description("JPX XML Header box")]
	XmlHeaderBox = 2020437096,
}
