/*
 * SVG hkern element; DeepCopy returns a copy of this type.
 */
namespace External.Svg
{
	[SvgElement("hkern")]
	internal class SvgHorizontalKern : SvgKern
	{
		public SvgHorizontalKern()
		{
		}

		public override SvgElement DeepCopy()
		{
			return DeepCopy<SvgHorizontalKern>();
		}
	}
}
