/*
 * Flag groups of format data; All is 2|4|8|16|32 = 62, so it leaves out Opacity.
 */
using System;

namespace GemBox.Pdf.Content
{
	[Flags]
	internal enum PdfContentFormatTypes
	{
		None = 0,
		Opacity = 1,
		Fill = 2,
		Stroke = 4,
		Text = 8,
		DeviceIndependent = 16,
		DeviceDependent = 32,
		Device = DeviceIndependent | DeviceDependent,
		All = Fill | Stroke | Text | Device,
	}
}
