/*
 * Converts one color in three steps: an optional division by a matte, an optional multiplication
 * by an orientation matrix, and a white-point transform built once from the source and target
 * whites. The constructor drops a matte that reports IsOne. It also replaces a non-identity matrix
 * that reports IsNegligible with default(Matrix44). The multiplication runs only when the stored
 * matrix is not the identity.
 */
using System;

#nullable enable

internal sealed class PointTransform : ColorFilter
{
	private readonly RgbColor2? matteOpt;
	private readonly Matrix44 orientation;
	private readonly ColorTransform4 colorMap;

	public PointTransform(RgbColor2 sourceWhite, RgbColor2? targetWhite, RgbColor2? matteOpt, Matrix44 orientationOpt)
	{
		this.matteOpt = matteOpt is { } matteOptValue && matteOptValue.IsOne() ? null : matteOpt;
		this.orientation = !orientationOpt.IsIdentity() && orientationOpt.IsNegligible() ? default : orientationOpt;

		this.colorMap = ColorTransform4.Create(sourceWhite, targetWhite);
	}

	public override RgbColor2 Transform(RgbColor2 camColor)
	{
		if (matteOpt is not null)
			camColor.DivideBy(matteOpt.GetValueOrDefault());

		if (!orientation.IsIdentity())
			camColor *= orientation;

		return colorMap.Transform(camColor);
	}

	public void Transform(Span<double> buffer, Span<double> colorBuffer)
	{
		// Reads the first three values of buffer and writes the result's X, Y and Z into the first
		// three slots of colorBuffer.
		var camColor = Transform(new RgbColor2(buffer[0], buffer[1], buffer[2]));

		colorBuffer[0] = camColor.X;
		colorBuffer[1] = camColor.Y;
		colorBuffer[2] = camColor.Z;
	}
}
