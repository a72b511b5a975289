/*
 * Element tree contract: a parent, child elements, raw nodes, and a Render method that draws onto
 * an ISvgRenderer.
 */
using System.Collections.Generic;

namespace GemBox.Pdf.External.Svg
{
	internal interface ISvgElement
	{
		SvgElement Parent { get; }
		SvgElementCollection Children { get; }
		IList<ISvgNode> Nodes { get; }

		void Render(ISvgRenderer renderer);
	}
}
