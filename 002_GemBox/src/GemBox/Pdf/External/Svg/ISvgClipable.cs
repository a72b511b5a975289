/*
 * Contract for elements that hold a clip path reference and a clip rule, and apply them to a
 * renderer through SetClip.
 */
using System;

namespace GemBox.Pdf.External.Svg
{
	internal interface ISvgClipable
	{
		Uri ClipPath { get; set; }
		SvgClipRule ClipRule { get; set; }

		void SetClip(ISvgRenderer renderer);
	}
}
