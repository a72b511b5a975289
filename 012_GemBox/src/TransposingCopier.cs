internal sealed partial class TransposingCopier< TTransform, TPixel > : PixelTransformCopierBase< TPixel > where TTransform : struct, IPointTransform where TPixel : unmanaged, IPixel< TPixel >
{
	public TransposingCopier(ComputeStream stream, TTransform pointTransform, PixelImage< TPixel > image, PixelBounds bounds) : base(stream, image, bounds)
	{
		// The plan is built once here and returned by every GetPlan call.
		transform = pointTransform; plan = pointTransform.CreatePlan();
	}

	protected override CopyPlan GetPlan()
	{
		return plan;
	}

	protected override void CopyTransposed(PixelRegion< TPixel > source, PixelRegion< TPixel > target)
	{
		// Walks the source row by row and writes each pixel at its transformed position, so the
		// target must cover every mapped point.
		var pixels = source.Pixels;
		var point = default(PixelPoint);
		point.SetY(0);
		while (point.GetY() < source.GetHeight())
		{
			var row = pixels.GetRow(point.GetY());
			point.SetX(0);
			while (point.GetX() < source.GetWidth())
			{
				// Calling Transform on a local copy keeps a mutating struct transform from
				// changing the stored field.
				var pointTransform = transform; var mapped = pointTransform.Transform(point); target[mapped.GetX(), mapped.GetY()] = row[point.GetX()];
				point.SetX(point.GetX() + 1);
			}

			point.SetY(point.GetY() + 1);
		}
	}
}
