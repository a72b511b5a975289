/*
 * Builds a Bradford chromatic adaptation matrix between two white points. Both whites are mapped
 * into the Bradford response space, each axis is scaled by the ratio of destination to source, and
 * the result is mapped back with the inverse matrix. Subclasses supply ApplyAdaptation.
 */
namespace GemBox.Presentation
{
	internal abstract class ChromaticAdaptationBase
	{
		#region Static fields

		private static readonly CalibrationMatrix bradford = new CalibrationMatrix(new double[]
		{
			 0.8951, 0.2664, -0.1614,
			-0.7502, 1.7135, 0.0367,
			 0.0389, -0.0685, 1.0296
		});

		private static readonly CalibrationMatrix bradfordInverse = new CalibrationMatrix(new double[]
		{
			 0.9869929, -0.1470543, 0.1599627,
			 0.4323053, 0.5183603, 0.0492912,
			-0.0085287, 0.0400428, 0.9684867
		});

		#endregion

		#region Methods

		protected static CalibrationMatrix ComputeAdaptationMatrix(Color2 sourceWhite, Color2 destinationWhite)
		{
			// Identical white points return default(CalibrationMatrix) rather than an identity
			// matrix.
			if (destinationWhite == sourceWhite)
			{
				return default;
			}

			sourceWhite = bradford * sourceWhite;
			destinationWhite = bradford * destinationWhite;

			// The product reads right to left: bradford first, then the diagonal scaling, then
			// bradfordInverse.
			return bradfordInverse * new CalibrationMatrix(new double[]
			{
				destinationWhite.X / sourceWhite.X, 0, 0,
				0, destinationWhite.Y / sourceWhite.Y, 0,
				0, 0, destinationWhite.Z / sourceWhite.Z
			}) * bradford;
		}

		public abstract Color2 ApplyAdaptation(Color2 sourceWhite);

		#endregion
	}
}
