/*
 * Lists the box types of the JPEG 2000 file formats as 32-bit integer values. Each value has a
 * DescriptionAttribute text that code can read through reflection for display. The descriptions
 * mark which boxes are required and which are superboxes that hold other boxes, but the enum
 * itself enforces neither rule.
 */
using System.ComponentModel;

/// <summary>
/// No member is 0, so default(BoxType) names no box. An unlisted value cast to this enum stays a
/// plain number, and Enum.IsDefined returns false for it.
/// </summary>
internal enum BoxType
{
	[Description("JPEG 2000 Signature box (required)")]
	jP = 1783636000,
	[Description("File Type box (required)")]
	ftyp = 1718909296,
	[Description("JP2 Header box (required superbox)")]
	jp2h = 1785737832,
	[Description("Image Header box (required)")]
	ihdr = 1768449138,
	[Description("Bits Per Component box")]
	bpcc = 1651532643,
	[Description("Colour Specification box (required)")]
	colr = 1668246642,
	[Description("Palette box")]
	pclr = 1885564018,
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
	jp2c = 1785737827,
	[Description("Intellectual Property box")]
	jp2i = 1785737833,
	[Description("XML box")]
	xml = 2020437024,
	[Description("UUID box")]
	uuid = 1970628964,
	[Description("UUID Info box (superbox)")]
	uinf = 1969843814,
	[Description("UUID List box")]
	ulst = 1970041716,
	[Description("URL box")]
	url = 1970433056,
	[Description("JPX Reader Requirements box (required)")]
	rreq = 1920099697,
	[Description("JPX Codestream Header box (superbox)")]
	jpch = 1785750376,
	[Description("JPX Compositing Layer Header box (superbox)")]
	jplh = 1785752680,
	[Description("JPX Colour Group box (superbox)")]
	cgrp = 1667723888,
	[Description("JPX Opacity box")]
	opct = 1869636468,
	[Description("JPX Codestream Registration box")]
	creg = 1668441447,
	[Description("JPX Data Reference box")]
	dtbl = 1685348972,
	[Description("JPX Fragment Table box")]
	ftbl = 1718903404,
	[Description("JPX Fragment List box")]
	flst = 1718383476,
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
	nlst = 1852601204,
	[Description("JPX Label box")]
	lbl = 1818389536,
	[Description("JPX Binary Filter box")]
	bfil = 1650878828,
	[Description("JPX Desired Reproductions box (superbox)")]
	drep = 1685218672,
	[Description("JPX Graphics Technology Standard Output box")]
	gtso = 1735684975,
	[Description("JPX ROI Description box")]
	roid = 1919904100,
	[Description("JPX Digital Signature box")]
	chck = 1667785579,
	[Description("JPX MPEG-7 Binary box")]
	mp7b = 1836070754,
	[Description("JPX Free box")]
	free = 1718773093,
	[Description("JPX Pixel Format box")]
	pxfm = 1886938733,
	[Description("JPX Compositing Layer Extensions box")]
	jclx = 1784900728,
	[Description("JPX Compositing Layer Extensions Info box")]
	jlxi = 1785493609,
	[Description("JPX Multiple Codestream box")]
	j2cx = 1781687160,
	[Description("JPX Multiple Codestream Info box")]
	j2ci = 1781687145,
	[Description("JPX Grouping box")]
	grp = 1735553056,
	[Description("JPX Decomposed XML box")]
	dxml = 2020437092,
	[Description("JPX XML Header box")]
	hxml = 2020437096,
}
