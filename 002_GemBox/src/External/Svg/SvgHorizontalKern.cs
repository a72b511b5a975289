/*
 * Maps the 'hkern' element to a SvgKern subtype that deep-copies as itself.
 */
namespace External.Svg;

[SvgElement("hkern")]
internal class SvgHorizontalKern : SvgKern
{
    public SvgHorizontalKern() { }
    public override SvgElement DeepCopy() => DeepCopy<SvgHorizontalKern>();
}
