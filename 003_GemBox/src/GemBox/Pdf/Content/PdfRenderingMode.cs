/*
 * Text rendering modes 0 to 7, as set by Tr, together with their fill, stroke and clip flags.
 */
using System;

namespace GemBox.Pdf.Content
{
	internal enum PdfRenderingMode
	{
		Fill,
		Stroke,
		FillStroke,
		None,
		FillClip,
		StrokeClip,
		FillStrokeClip,
		Clip
	}

	[Flags]
	internal enum PdfRenderingModes
	{
		None = 0x00,
		Fill = 0x01,
		Stroke = 0x02,
		Clip = 0x04
	}
}
