/*
 * States a content stream can be in while its operators run; each Description attribute holds a
 * readable name.
 */
using System;
using System.ComponentModel;

namespace GemBox.Pdf.Content
{
	internal enum PdfContentContextState
	{
		[Description("Page description level")]
		PageDescriptionLevel,
		[Description("Type 3 font header")]
		Type3FontHeader,
		[Description("Text object")]
		TextObject,
		[Description("Path object")]
		PathObject,
		[Description("Clipping path object")]
		ClippingPathObject,
	}
}
