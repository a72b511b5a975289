/*
 * Requires implementers to provide a parameterless OnPathUpdated method that returns nothing.
 */
namespace External.Svg.Pathing
{
	internal interface ISvgPathElement
	{
		void OnPathUpdated();
	}
}
