/*
 * Read-only contract for an object's position, size and bounding rectangle, which ISvgRenderer
 * accepts and hands back as a boundable.
 */
using System.Numerics;

namespace GemBox.Pdf.External.Svg
{
	internal interface ISvgBoundable
	{
		Vector2 Location
		{
			get;
		}

		DoubleSize Size
		{
			get;
		}

		PreciseRect Bounds
		{
			get;
		}
	}
}
