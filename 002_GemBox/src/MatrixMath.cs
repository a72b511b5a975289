/*
 * Implements IPdfMatrixOps over PdfMatrix values held as six doubles, mapping a point (x, y) to
 * (x*scaleX + y*skewX + offsetX, x*skewY + y*scaleY + offsetY). Most methods change a matrix in
 * place through ref. The combining and comparing methods branch on the kind field to take shorter
 * paths, so their results hold only when kind matches the stored numbers. Several methods copy
 * fields into locals before overwriting them, because later lines still need the old values.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using GemBox.Pdf.Content;

internal sealed class MatrixMath : IPdfMatrixOps {
	public MatrixMath() {
	}

	public double Determinant(in PdfMatrix a) {
		return a.scaleX * a.scaleY - a.skewY * a.skewX;
	}

	/// <summary>
	/// Divides the adjugate by the determinant, saving offsetX and scaleX first because they are
	/// overwritten before their last use. Example: scale 2, 2 with offset 4, 6 gives determinant 4,
	/// scale 0.5, 0.5 and offset -2, -3. A determinant near zero leaves a unchanged and returns
	/// false.
	/// </summary>
	public bool TryInvert(ref PdfMatrix a) {
		double num = a.scaleX * a.scaleY - a.skewY * a.skewX;
		if (FloatingPointHelpers.IsZero(num)) {
			return false;
		}
		double num2 = 1.0 / num;
		double offsetX = a.offsetX;
		double scaleX = a.scaleX;
		a.offsetX = (a.skewX * a.offsetY - a.scaleY * offsetX) * num2;
		a.offsetY = (a.skewY * offsetX - a.scaleX * a.offsetY) * num2;
		a.scaleX = a.scaleY * num2;
		a.skewY = -a.skewY * num2;
		a.skewX = -a.skewX * num2;
		a.scaleY = scaleX * num2;
		return true;
	}

	/// <summary>
	/// Replaces b with a followed by b, so a point goes through a first. a's kind picks the path,
	/// and the Translation and Scaling paths treat a's absent parts as identity. An Identity a
	/// matches no case and leaves b unchanged.
	/// </summary>
	public void Prepend(in PdfMatrix a, ref PdfMatrix b) {
		switch (a.kind) {
		case MatrixKind.Unknown:
		{
			// Offsets are updated first because they need b's linear part before it changes.
			b.offsetX += a.offsetX * b.scaleX + a.offsetY * b.skewX;
			b.offsetY += a.offsetX * b.skewY + a.offsetY * b.scaleY;
			// Each new linear term reads b's old values, so all four go into locals before any is
			// assigned.
			double scaleX = a.scaleX * b.scaleX + a.skewY * b.skewX;
			double skewY = a.scaleX * b.skewY + a.skewY * b.scaleY;
			double skewX = a.skewX * b.scaleX + a.scaleY * b.skewX;
			double scaleY = a.skewX * b.skewY + a.scaleY * b.scaleY;
			b.scaleX = scaleX;
			b.skewY = skewY;
			b.skewX = skewX;
			b.scaleY = scaleY;
			break;
		}
		case MatrixKind.Translation:
			b.offsetX += a.offsetX * b.scaleX + a.offsetY * b.skewX;
			b.offsetY += a.offsetX * b.skewY + a.offsetY * b.scaleY;
			break;
		case MatrixKind.Scaling:
			b.scaleX *= a.scaleX;
			b.skewY *= a.scaleX;
			b.skewX *= a.scaleY;
			b.scaleY *= a.scaleY;
			break;
		case MatrixKind.TranslationScaling:
			b.offsetX += a.offsetX * b.scaleX + a.offsetY * b.skewX;
			b.offsetY += a.offsetX * b.skewY + a.offsetY * b.scaleY;
			b.scaleX *= a.scaleX;
			b.skewY *= a.scaleX;
			b.skewX *= a.scaleY;
			b.scaleY *= a.scaleY;
			break;
		}
	}

	/// <summary>
	/// Replaces a with a followed by b, with b's kind choosing the path. Example for Translation: a
	/// with offset 1, 2 and b with offset 3, 4 gives offset 4, 6, and a's linear part is unchanged.
	/// </summary>
	public void Append(ref PdfMatrix a, in PdfMatrix b) {
		switch (b.kind) {
		case MatrixKind.Unknown:
		{
			// scaleX, scaleY and offsetX are saved because the lines below overwrite them before
			// later lines read their old values, so the assignment order matters.
			double scaleX = a.scaleX;
			double scaleY = a.scaleY;
			double offsetX = a.offsetX;
			a.scaleX = a.scaleX * b.scaleX + a.skewY * b.skewX;
			a.skewY = scaleX * b.skewY + a.skewY * b.scaleY;
			a.scaleY = a.skewX * b.skewY + a.scaleY * b.scaleY;
			a.skewX = a.skewX * b.scaleX + scaleY * b.skewX;
			a.offsetX = a.offsetX * b.scaleX + a.offsetY * b.skewX + b.offsetX;
			a.offsetY = offsetX * b.skewY + a.offsetY * b.scaleY + b.offsetY;
			break;
		}
		case MatrixKind.Translation:
			a.offsetX += b.offsetX;
			a.offsetY += b.offsetY;
			break;
		case MatrixKind.Scaling:
			// With b diagonal, each column of a scales by b's matching factor, offsets included:
			// offset 1, 2 under scale 3, 4 becomes 3, 8.
			a.scaleX *= b.scaleX;
			a.skewY *= b.scaleY;
			a.skewX *= b.scaleX;
			a.scaleY *= b.scaleY;
			a.offsetX *= b.scaleX;
			a.offsetY *= b.scaleY;
			break;
		case MatrixKind.TranslationScaling:
			a.scaleX *= b.scaleX;
			a.skewY *= b.scaleY;
			a.skewX *= b.scaleX;
			a.scaleY *= b.scaleY;
			a.offsetX = a.offsetX * b.scaleX + b.offsetX;
			a.offsetY = a.offsetY * b.scaleY + b.offsetY;
			break;
		}
	}

	/// <summary>
	/// Moves by b in the matrix's own coordinates, adding b passed through the linear part to the
	/// offset. With scale 2, a step of 1, 1 adds 2, 2.
	/// </summary>
	public void TranslateBy(ref PdfMatrix a, in PdfPoint b) {
		a.offsetX += b.X * a.scaleX + b.Y * a.skewX;
		a.offsetY += b.X * a.skewY + b.Y * a.scaleY;
	}

	/// <summary>
	/// Shifts the offset by b along the transformed x axis, the same as TranslateBy with (b, 0).
	/// The linear part is untouched.
	/// </summary>
	public void Scale(ref PdfMatrix a, double b) {
		a.offsetX += b * a.scaleX;
		a.offsetY += b * a.skewY;
	}

	/// <summary>
	/// Shifts along the transformed y axis, the same as TranslateBy with (0, b).
	/// </summary>
	public void Rotate(ref PdfMatrix a, double b) {
		a.offsetX += b * a.skewX;
		a.offsetY += b * a.scaleY;
	}

	public void TransformCoordinates(in PdfMatrix a, double b, double c, ref double d, ref double e) {
		d = b * a.scaleX + c * a.skewX + a.offsetX;
		e = b * a.skewY + c * a.scaleY + a.offsetY;
	}

	public PdfPoint TransformPoint2(in PdfMatrix a, in PdfPoint b) {
		return new PdfPoint(b.X * a.scaleX + b.Y * a.skewX + a.offsetX, b.X * a.skewY + b.Y * a.scaleY + a.offsetY);
	}

	/// <summary>
	/// Maps all four corners and keeps their axis-aligned bounds, because a rotation or skew can
	/// move any corner to an extreme. Example: a 90 degree turn (scaleX 0, skewY 1, skewX -1,
	/// scaleY 0) of the unit rect gives left -1, bottom 0, width 1, height 1.
	/// </summary>
	public void TransformRect2(in PdfMatrix a, ref PdfRect b) {
		double left = b.left;
		double bottom = b.bottom;
		double num = b.left + b.width;
		double num2 = b.bottom + b.height;
		double num3 = left * a.scaleX + bottom * a.skewX + a.offsetX;
		double num4 = left * a.skewY + bottom * a.scaleY + a.offsetY;
		double num5 = num * a.scaleX + bottom * a.skewX + a.offsetX;
		double num6 = num * a.skewY + bottom * a.scaleY + a.offsetY;
		double num7 = num * a.scaleX + num2 * a.skewX + a.offsetX;
		double num8 = num * a.skewY + num2 * a.scaleY + a.offsetY;
		double num9 = left * a.scaleX + num2 * a.skewX + a.offsetX;
		double num10 = left * a.skewY + num2 * a.scaleY + a.offsetY;
		b.left = Math.Min(Math.Min(num3, num5), Math.Min(num7, num9));
		b.bottom = Math.Min(Math.Min(num4, num6), Math.Min(num8, num10));
		b.width = Math.Max(Math.Max(num3, num5), Math.Max(num7, num9)) - b.left;
		b.height = Math.Max(Math.Max(num4, num6), Math.Max(num8, num10)) - b.bottom;
	}

	/// <summary>
	/// Finds t with t*(scaleX, skewY) equal to b's offset minus a's offset. With scaleX zero under
	/// c it divides by skewY alone, and with both zero it gives NaN and false. Otherwise it uses
	/// dx/scaleX and, when skewY is nonzero, also requires dy/skewY to match under c. Example:
	/// scaleX 2, skewY 0 and dx 6 give 3.
	/// </summary>
	public bool TryComputeXIntercept(in PdfMatrix a, in PdfMatrix b, IEqualityComparer<double> c, out double d) {
		if (c.Equals(a.scaleX, 0.0)) {
			if (c.Equals(a.skewY, 0.0)) {
				d = double.NaN;
				return false;
			}
			d = (b.offsetY - a.offsetY) / a.skewY;
			return true;
		}
		d = (b.offsetX - a.offsetX) / a.scaleX;
		// This zero test is exact, not through c like the ones above.
		if (a.skewY != 0.0) {
			return c.Equals((b.offsetY - a.offsetY) / a.skewY, d);
		}
		return true;
	}

	/// <summary>
	/// Same solve along a's other column, (skewX, scaleY).
	/// </summary>
	public bool TryComputeYIntercept(in PdfMatrix a, in PdfMatrix b, IEqualityComparer<double> c, out double d) {
		if (c.Equals(a.scaleY, 0.0)) {
			if (c.Equals(a.skewX, 0.0)) {
				d = double.NaN;
				return false;
			}
			d = (b.offsetX - a.offsetX) / a.skewX;
			return true;
		}
		d = (b.offsetY - a.offsetY) / a.scaleY;
		if (a.skewX != 0.0) {
			return c.Equals((b.offsetX - a.offsetX) / a.skewX, d);
		}
		return true;
	}

	/// <summary>
	/// Solves the 2x2 system by Cramer's rule for the point that a's linear part maps onto the
	/// offset difference. A determinant equal to zero under c gives false and a default point.
	/// </summary>
	public bool TryIntersectPoint(in PdfMatrix a, in PdfMatrix b, IEqualityComparer<double> c, out PdfPoint d) {
		double num = a.scaleX * a.scaleY - a.skewY * a.skewX;
		if (c.Equals(num, 0.0)) {
			d = default(PdfPoint);
			return false;
		}
		double num2 = 1.0 / num;
		d = new PdfPoint((a.scaleY * (b.offsetX - a.offsetX) - a.skewX * (b.offsetY - a.offsetY)) * num2, (a.scaleX * (b.offsetY - a.offsetY) - a.skewY * (b.offsetX - a.offsetX)) * num2);
		return true;
	}

	/// <summary>
	/// Compares only the linear parts, with b's kind choosing how; offsets never count. For
	/// Identity or Translation, a must be 1, 0, 0, 1 under c, and a match relabels a as
	/// Translation. For the scaling kinds, a also needs zero skew, and a match relabels a as
	/// TranslationScaling. Unknown compares all four terms and leaves kind alone. A kind with no
	/// case gives false.
	/// </summary>
	public bool AreEqual(ref PdfMatrix a, ref PdfMatrix b, IEqualityComparer<double> c) {
		switch (b.kind) {
		case MatrixKind.Identity:
		case MatrixKind.Translation:
			if (c.Equals(1.0, a.scaleX) && c.Equals(0.0, a.skewY) && c.Equals(0.0, a.skewX) && c.Equals(1.0, a.scaleY)) {
				a.kind = MatrixKind.Translation;
				return true;
			}
			break;
		case MatrixKind.Scaling:
		case MatrixKind.TranslationScaling:
			if (c.Equals(b.scaleX, a.scaleX) && c.Equals(b.scaleY, a.scaleY) && c.Equals(0.0, a.skewY) && c.Equals(0.0, a.skewX)) {
				a.kind = MatrixKind.TranslationScaling;
				return true;
			}
			break;
		case MatrixKind.Unknown:
			return c.Equals(b.scaleX, a.scaleX) && c.Equals(b.skewY, a.skewY) && c.Equals(b.skewX, a.skewX) && c.Equals(b.scaleY, a.scaleY);
		}
		return false;
	}

	/// <summary>
	/// Like AreEqual, but offsets count too. On a match in the Translation, Scaling and
	/// TranslationScaling cases, the terms matched against 1 or 0 are rewritten as exact 1 or 0 and
	/// a takes b's kind, which removes drift within c's tolerance.
	/// </summary>
	public bool AreEqualWithOffsets(ref PdfMatrix a, ref PdfMatrix b, IEqualityComparer<double> c) {
		switch (b.kind) {
		case MatrixKind.Identity:
			if (c.Equals(1.0, a.scaleX) && c.Equals(0.0, a.skewY) && c.Equals(0.0, a.skewX) && c.Equals(1.0, a.scaleY) && c.Equals(0.0, a.offsetX) && c.Equals(0.0, a.offsetY)) {
				a.scaleX = (a.skewY = (a.skewX = (a.scaleY = (a.offsetX = (a.offsetY = 0.0)))));
				a.kind = MatrixKind.Identity;
				return true;
			}
			break;
		case MatrixKind.Translation:
			if (c.Equals(b.offsetX, a.offsetX) && c.Equals(b.offsetY, a.offsetY) && c.Equals(1.0, a.scaleX) && c.Equals(0.0, a.skewY) && c.Equals(0.0, a.skewX) && c.Equals(1.0, a.scaleY)) {
				a.scaleX = (a.scaleY = 1.0);
				a.skewY = (a.skewX = 0.0);
				a.kind = MatrixKind.Translation;
				return true;
			}
			break;
		case MatrixKind.Scaling:
			if (c.Equals(b.scaleX, a.scaleX) && c.Equals(b.scaleY, a.scaleY) && c.Equals(0.0, a.skewY) && c.Equals(0.0, a.skewX) && c.Equals(0.0, a.offsetX) && c.Equals(0.0, a.offsetY)) {
				a.skewY = (a.skewX = (a.offsetX = (a.offsetY = 0.0)));
				a.kind = MatrixKind.Scaling;
				return true;
			}
			break;
		case MatrixKind.TranslationScaling:
			if (c.Equals(b.scaleX, a.scaleX) && c.Equals(b.scaleY, a.scaleY) && c.Equals(b.offsetX, a.offsetX) && c.Equals(b.offsetY, a.offsetY) && c.Equals(0.0, a.skewY) && c.Equals(0.0, a.skewX)) {
				a.skewY = (a.skewX = 0.0);
				a.kind = MatrixKind.TranslationScaling;
				return true;
			}
			break;
		case MatrixKind.Unknown:
			return c.Equals(b.scaleX, a.scaleX) && c.Equals(b.skewY, a.skewY) && c.Equals(b.skewX, a.skewX) && c.Equals(b.scaleY, a.scaleY) && c.Equals(b.offsetX, a.offsetX) && c.Equals(b.offsetY, a.offsetY);
		}
		return false;
	}

	/// <summary>
	/// Length of the image of the unit x vector: scaleX 3 with skewY 4 gives 5.
	/// </summary>
	public double GetXScale(in PdfMatrix a) {
		return Math.Sqrt(a.scaleX * a.scaleX + a.skewY * a.skewY);
	}

	/// <summary>
	/// Area factor, always positive: a 2 by 3 scale and its mirror both give 6.
	/// </summary>
	public double GetAbsoluteDeterminant(in PdfMatrix a) {
		return Math.Abs(a.scaleX * a.scaleY - a.skewY * a.skewX);
	}

	/// <summary>
	/// Splits a into a scalar b, a normalized linear part left in a, and a point c that this part
	/// maps onto the old offset; the offsets are then cleared. b is |det| over the length of the x
	/// column. Example: scale 2, 3 with offset 4, 6 gives b 3, a scaled to 2/3, 1 and c (6, 6). On
	/// false, a is unchanged, b is 0 and c is default.
	/// </summary>
	public bool TryDecompose(ref PdfMatrix a, out double b, out PdfPoint c) {
		double num = a.scaleX * a.scaleY - a.skewY * a.skewX;
		if (num != 0.0) {
			double num2 = Math.Sqrt(a.scaleX * a.scaleX + a.skewY * a.skewY);
			if (num2 != 0.0) {
				double num3 = (b = Math.Abs(num) / num2);
				double d = num3 * (a.scaleY * a.offsetX - a.skewX * a.offsetY) / num;
				bool flag = !(a.scaleY == 0.0);
				if (flag || a.skewX != 0.0) {
					double num4 = 1.0 / num3;
					a.scaleX *= num4;
					a.skewY *= num4;
					a.skewX *= num4;
					a.scaleY *= num4;
					// c.y comes from the second row when scaleY is nonzero, and otherwise from the
					// first row through skewX.
					c = (flag ? new PdfPoint(d, (a.offsetY - d * a.skewY) / a.scaleY) : new PdfPoint(d, (a.offsetX - d * a.scaleX) / a.skewX));
					a.offsetX = (a.offsetY = 0.0);
					return true;
				}
			}
		}
		b = 0.0;
		c = default(PdfPoint);
		return false;
	}

	/// <summary>
	/// Same split but with b = sqrt(|det|), so the normalized part has determinant 1 or -1. c is
	/// that part's inverse applied to the old offset, and the sign flip below covers -1. Example:
	/// scale 2, 8 with offset 4, 8 gives b 4, a scaled to 0.5, 2 and c (8, 4).
	/// </summary>
	public bool TryDecomposeAffine(ref PdfMatrix a, out double b, out PdfPoint c) {
		double num = a.scaleX * a.scaleY - a.skewY * a.skewX;
		b = Math.Sqrt(Math.Abs(num));
		if (FloatingPointHelpers.IsZero(b)) {
			c = default(PdfPoint);
			return false;
		}
		double num2 = 1.0 / b;
		a.scaleX *= num2;
		a.skewY *= num2;
		a.skewX *= num2;
		a.scaleY *= num2;
		c = new PdfPoint(-a.skewX * a.offsetY + a.scaleY * a.offsetX, a.scaleX * a.offsetY - a.skewY * a.offsetX);
		if (num < 0.0) {
			c = new PdfPoint(-c.X, -c.Y);
		}
		a.offsetX = (a.offsetY = 0.0);
		return true;
	}

	/// <summary>
	/// Passes scaleX, negated skewY, negated skewX and scaleY, and folds b into the last two
	/// values. Scale 2, 2 with zero offset and b (10, 10) gives 10 and -10 there.
	/// </summary>
	public Matrix3x2 ToMatrix3x2Around(in PdfMatrix a, PdfPoint b) {
		return GeometryHelpers.CreateMatrix(a.scaleX, -a.skewY, -a.skewX, a.scaleY, a.offsetX + (a.scaleX - 1.0) * b.X + a.skewX * b.Y, (1.0 - a.scaleY) * b.Y - (a.offsetY + a.skewY * b.X));
	}

	/// <summary>
	/// Reports no bounds for any input: false and a default rect.
	/// </summary>
	public bool TryGetClipBounds(in PdfMatrix a, out PdfRect b) {
		b = default(PdfRect);
		return false;
	}

	/// <summary>
	/// Each explicit member below forwards to one public method. For example, InvertTo runs Prepend
	/// and GetScaleY returns the absolute determinant.
	/// </summary>
	double IPdfMatrixOps.GetDeterminant(in PdfMatrix a) {
		return Determinant(in a);
	}

	void IPdfMatrixOps.InvertTo(in PdfMatrix a, ref PdfMatrix b) {
		Prepend(in a, ref b);
	}

	void IPdfMatrixOps.MultiplyBy(ref PdfMatrix a, in PdfMatrix b) {
		Append(ref a, in b);
	}

	void IPdfMatrixOps.Translate(ref PdfMatrix a, in PdfPoint b) {
		TranslateBy(ref a, in b);
	}

	void IPdfMatrixOps.TransformPointScaled(in PdfMatrix a, double b, double c, ref double d, ref double e) {
		TransformCoordinates(in a, b, c, ref d, ref e);
	}

	PdfPoint IPdfMatrixOps.TransformPoint(in PdfMatrix a, in PdfPoint b) {
		return TransformPoint2(in a, in b);
	}

	void IPdfMatrixOps.TransformRect(in PdfMatrix a, ref PdfRect b) {
		TransformRect2(in a, ref b);
	}

	bool IPdfMatrixOps.TryGetDifference(in PdfMatrix a, in PdfMatrix b, IEqualityComparer<double> c, out double d) {
		return TryComputeXIntercept(in a, in b, c, out d);
	}

	bool IPdfMatrixOps.TryGetDistance(in PdfMatrix a, in PdfMatrix b, IEqualityComparer<double> c, out double d) {
		return TryComputeYIntercept(in a, in b, c, out d);
	}

	bool IPdfMatrixOps.TryGetOffset(in PdfMatrix a, in PdfMatrix b, IEqualityComparer<double> c, out PdfPoint d) {
		return TryIntersectPoint(in a, in b, c, out d);
	}

	double IPdfMatrixOps.GetScaleX(in PdfMatrix a) {
		return GetXScale(in a);
	}

	double IPdfMatrixOps.GetScaleY(in PdfMatrix a) {
		return GetAbsoluteDeterminant(in a);
	}

	Matrix3x2 IPdfMatrixOps.ToMatrix3x2(in PdfMatrix a, PdfPoint b) {
		return ToMatrix3x2Around(in a, b);
	}

	bool IPdfMatrixOps.TryGetBounds(in PdfMatrix a, out PdfRect b) {
		return TryGetClipBounds(in a, out b);
	}
}
