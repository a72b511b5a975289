// Point of the fixed-document content model (External.Fixed: paths, figures, segments, Rectangle, Matrix), in the shape its callers use.
namespace External.Fixed
{
	internal struct Point
	{
		public Point(double x, double y)
		{
			X = x;
			Y = y;
		}

		public double X { get; set; }

		public double Y { get; set; }
	}
}
