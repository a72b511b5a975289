/*
 * Base for converters that map one ColorVector to another. It also builds Bradford chromatic
 * adaptation matrices: both white points go into cone space through the Bradford matrix, a
 * diagonal scales each channel by its destination/source ratio, and the inverse matrix maps the
 * result back.
 */
namespace GemBox.Drawing.ColorConversion;

internal abstract class ColorConverter
{
	private static readonly ColorMatrix BradfordMatrix = new ColorMatrix(0.8951, 0.2664, -0.1614, -0.7502, 1.7135, 0.0367, 0.0389, -0.0685, 1.0296);

	private static readonly ColorMatrix BradfordInvertedMatrix = new ColorMatrix(0.9869929, -0.1470543, 0.1599627, 0.4323053, 0.5183603, 0.0492912, -0.0085287, 0.0400428, 0.9684867);

	public abstract ColorVector Convert(ColorVector value);

	protected static ColorMatrix CalculateChromaticAdaptationMatrix(ColorVector whiteSource, ColorVector whiteDestination)
	{
		if (whiteDestination == whiteSource)
		{
			// Equal white points give the empty default matrix, not an identity.
			return default(ColorMatrix);
		}
		whiteSource = BradfordMatrix * whiteSource;
		whiteDestination = BradfordMatrix * whiteDestination;
		// A column vector times this product goes through Bradford first, then the diagonal, then
		// the inverse. For example, a source cone X of 0.5 and a destination cone X of 1.0 put 2
		// in the first diagonal slot.
		return BradfordInvertedMatrix * new ColorMatrix(whiteDestination.X / whiteSource.X, 0.0, 0.0, 0.0, whiteDestination.Y / whiteSource.Y, 0.0, 0.0, 0.0, whiteDestination.Z / whiteSource.Z) * BradfordMatrix;
	}
}
