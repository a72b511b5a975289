/// <summary>
/// Names the box types of JPEG 2000 (JP2) and JPX files, each member carrying a human-readable
/// System.ComponentModel.Description. Descriptions mark the boxes the format requires with
/// "(required)" and the container boxes that hold other boxes with "(superbox)". Member names mix
/// short lowercase labels and spelled-out names, so code must refer to them exactly as written.
/// Casting an integer that matches no member still yields an enum value, only one without a name or
/// description.
/// </summary>
internal enum JpegBoxType
{
	/// <summary>
	/// Entries whose description lacks the JPX prefix are base JP2 boxes; the rest belong to the
	/// extended JPX format.
	/// </summary>
	[System.ComponentModel.Description("JPEG 2000 Signature box (required)")]
	SignatureBox = 1783636000,
	[System.ComponentModel.Description("File Type box (required)")]
	ftyp = 1718909296,
	/// <summary>
	/// In the JP2 format this header superbox holds the image header, bits per component, colour,
	/// palette, component mapping, channel definition and resolution boxes listed next.
	/// </summary>
	[System.ComponentModel.Description("JP2 Header box (required superbox)")]
	Jp2HeaderBox = 1785737832,
	[System.ComponentModel.Description("Image Header box (required)")]
	ImageHeaderBox = 1768449138,
	[System.ComponentModel.Description("Bits Per Component box")]
	BitsPerComponentBox = 1651532643,
	[System.ComponentModel.Description("Colour Specification box (required)")]
	colr = 1668246642,
	[System.ComponentModel.Description("Palette box")]
	PaletteBox = 1885564018,
	[System.ComponentModel.Description("Component Mapping box")]
	cmap = 1668112752,
	[System.ComponentModel.Description("Channel Definition box")]
	cdef = 1667523942,
	/// <summary>
	/// The resolution superbox contains the capture (resc) and default display (resd) resolution
	/// boxes that follow.
	/// </summary>
	[System.ComponentModel.Description("Resolution box (superbox)")]
	res = 1919251232,
	[System.ComponentModel.Description("Capture Resolution box")]
	resc = 1919251299,
	[System.ComponentModel.Description("Default Display Resolution box")]
	resd = 1919251300,
	[System.ComponentModel.Description("Contiguous Codestream box (required)")]
	ContiguousCodestreamBox = 1785737827,
	[System.ComponentModel.Description("Intellectual Property box")]
	IntellectualPropertyBox = 1785737833,
	[System.ComponentModel.Description("XML box")]
	xml = 2020437024,
	[System.ComponentModel.Description("UUID box")]
	UuidBox = 1970628964,
	/// <summary>
	/// The UUID info superbox groups a UUID list box and a URL box.
	/// </summary>
	[System.ComponentModel.Description("UUID Info box (superbox)")]
	uinf = 1969843814,
	[System.ComponentModel.Description("UUID List box")]
	ulst = 1970041716,
	[System.ComponentModel.Description("URL box")]
	url = 1970433056,
	/// <summary>
	/// A JPX file carries a reader requirements box so a decoder can tell which features it must
	/// support.
	/// </summary>
	[System.ComponentModel.Description("JPX Reader Requirements box (required)")]
	rreq = 1920099697,
	[System.ComponentModel.Description("JPX Codestream Header box (superbox)")]
	CodestreamHeaderBox = 1785750376,
	[System.ComponentModel.Description("JPX Compositing Layer Header box (superbox)")]
	CompositingLayerHeaderBox = 1785752680,
	[System.ComponentModel.Description("JPX Colour Group box (superbox)")]
	ColourGroupBox = 1667723888,
	[System.ComponentModel.Description("JPX Opacity box")]
	opct = 1869636468,
	[System.ComponentModel.Description("JPX Codestream Registration box")]
	creg = 1668441447,
	[System.ComponentModel.Description("JPX Data Reference box")]
	DataReferenceBox = 1685348972,
	[System.ComponentModel.Description("JPX Fragment Table box")]
	FragmentTableBox = 1718903404,
	[System.ComponentModel.Description("JPX Fragment List box")]
	FragmentListBox = 1718383476,
	[System.ComponentModel.Description("JPX Cross-Reference box")]
	cref = 1668441446,
	[System.ComponentModel.Description("JPX Media Data box")]
	mdat = 1835295092,
	[System.ComponentModel.Description("JPX Composition box (superbox)")]
	comp = 1668246896,
	[System.ComponentModel.Description("JPX Composition Options box")]
	copt = 1668247668,
	[System.ComponentModel.Description("JPX Instruction Set box")]
	inst = 1768846196,
	[System.ComponentModel.Description("JPX Association box (superbox)")]
	asoc = 1634955107,
	[System.ComponentModel.Description("JPX Number List box")]
	NumberListBox = 1852601204,
	[System.ComponentModel.Description("JPX Label box")]
	LabelBox = 1818389536,
	[System.ComponentModel.Description("JPX Binary Filter box")]
	bfil = 1650878828,
	[System.ComponentModel.Description("JPX Desired Reproductions box (superbox)")]
	drep = 1685218672,
	[System.ComponentModel.Description("JPX Graphics Technology Standard Output box")]
	GraphicsTechnologyOutputBox = 1735684975,
	[System.ComponentModel.Description("JPX ROI Description box")]
	roid = 1919904100,
	[System.ComponentModel.Description("JPX Digital Signature box")]
	DigitalSignatureBox = 1667785579,
	[System.ComponentModel.Description("JPX MPEG-7 Binary box")]
	Mpeg7BinaryBox = 1836070754,
	/// <summary>
	/// Free boxes hold no meaningful data and may be skipped by a reader.
	/// </summary>
	[System.ComponentModel.Description("JPX Free box")]
	free = 1718773093,
	[System.ComponentModel.Description("JPX Pixel Format box")]
	PixelFormatBox = 1886938733,
	/// <summary>
	/// Compositing layer extension and multiple codestream boxes each come as a pair of a main box
	/// and an info box.
	/// </summary>
	[System.ComponentModel.Description("JPX Compositing Layer Extensions box")]
	CompositingLayerExtensionsBox = 1784900728,
	[System.ComponentModel.Description("JPX Compositing Layer Extensions Info box")]
	CompositingLayerExtensionsInfoBox = 1785493609,
	[System.ComponentModel.Description("JPX Multiple Codestream box")]
	MultipleCodestreamBox = 1781687160,
	[System.ComponentModel.Description("JPX Multiple Codestream Info box")]
	MultipleCodestreamInfoBox = 1781687145,
	[System.ComponentModel.Description("JPX Grouping box")]
	GroupingBox = 1735553056,
	[System.ComponentModel.Description("JPX Decomposed XML box")]
	DecomposedXmlBox = 2020437092,
	[System.ComponentModel.Description("JPX XML Header box")]
	XmlHeaderBox = 2020437096
}
