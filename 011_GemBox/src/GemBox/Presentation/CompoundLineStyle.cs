/*
 * Maps each compound line style to the XML token in its XEnum attribute, such as sng for Single.
 */
using GemBox.Xml;

namespace GemBox.Presentation;

enum CompoundLineStyle
{
	[XEnum("sng")]
	Single,
	[XEnum("dbl")]
	Double,
	[XEnum("thickThin")]
	ThickThin,
	[XEnum("thinThick")]
	ThinThick,
	[XEnum("tri")]
	Triple,
}
