/*
 * Node contract that exposes text content and produces a deep copy of itself.
 */
using System;

namespace GemBox.Pdf.External.Svg
{
	internal interface ISvgNode
	{
		String Content { get; }

		ISvgNode DeepCopy();
	}
}
