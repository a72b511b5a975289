/*
 * Implements operations on a PDF affine matrix of general form, without assuming any coefficient
 * is zero. Points are row vectors: x' = x·m11 + y·m21 + offsetX and y' = x·m12 + y·m22 + offsetY.
 * Prepend and Append multiply by a second matrix and switch on that matrix's type, so cheaper
 * formulas apply when it is identity, translation or scaling. Matrices are passed by ref, so every
 * mutating method changes the caller's value in place. The comparison methods can also rewrite the
 * type and coefficients of a matrix that matches a simpler form.
 */
using System;
using System.Collections.Generic;

namespace GemBox.Pdf.Content.Matrices
{
	internal sealed class PdfUnknownMatrixExtender : IPdfMatrixExtender
	{
		/// <summary>
		/// Inverts in place using the 2x2 determinant. A zero determinant leaves the matrix
		/// untouched and returns false. Example: scale 2 with offset (4, 6) gives det 4, m11 = m22
		/// = 0.5, offsetX = (0·6 − 2·4)/4 = −2 and offsetY = (0·4 − 2·6)/4 = −3.
		/// </summary>
		public bool Invert(ref PdfMatrix matrix)
		{
			var det = (matrix.m11 * matrix.m22) - (matrix.m12 * matrix.m21);

			if (det == 0d)
				return false;

			var inverseDet = 1 / det;

			// The old offsetX and m11 are saved because they are overwritten before their last
			// use: the new offsetY needs the old offsetX, and the new m22 needs the old m11.
			var offsetX = matrix.offsetX;
			var m11 = matrix.m11;

			matrix.offsetX = ((matrix.m21 * matrix.offsetY) - (matrix.m22 * offsetX)) * inverseDet;
			matrix.offsetY = ((matrix.m12 * offsetX) - (matrix.m11 * matrix.offsetY)) * inverseDet;

			matrix.m11 = matrix.m22 * inverseDet;
			matrix.m12 = -matrix.m12 * inverseDet;
			matrix.m21 = -matrix.m21 * inverseDet;
			matrix.m22 = m11 * inverseDet;

			return true;
		}

		/// <summary>
		/// Stores additionalTransform × transform in transform. Under the row-vector convention,
		/// the additional transform is applied to points first.
		/// </summary>
		public void Prepend(ref PdfMatrix additionalTransform, ref PdfMatrix transform)
		{
			switch (additionalTransform.type)
			{
				case PdfMatrixTypes.Identity:
					break;

				// A pure translation only moves the offset. The additional offset is mapped
				// through transform's linear part and added, so the linear coefficients stay
				// unchanged.
				case PdfMatrixTypes.Translation:

					transform.offsetX +=
						(additionalTransform.offsetX * transform.m11) +
						(additionalTransform.offsetY * transform.m21);

					transform.offsetY +=
						(additionalTransform.offsetX * transform.m12) +
						(additionalTransform.offsetY * transform.m22);

					break;

				// Scaling multiplies transform's first row by the x factor and its second row by
				// the y factor. The offsets are untouched.
				case PdfMatrixTypes.Scaling:

					transform.m11 *= additionalTransform.m11;
					transform.m12 *= additionalTransform.m11;

					transform.m21 *= additionalTransform.m22;
					transform.m22 *= additionalTransform.m22;

					break;

				case PdfMatrixTypes.TranslationScaling:

					transform.offsetX +=
						(additionalTransform.offsetX * transform.m11) +
						(additionalTransform.offsetY * transform.m21);

					transform.offsetY +=
						(additionalTransform.offsetX * transform.m12) +
						(additionalTransform.offsetY * transform.m22);

					transform.m11 *= additionalTransform.m11;
					transform.m12 *= additionalTransform.m11;

					transform.m21 *= additionalTransform.m22;
					transform.m22 *= additionalTransform.m22;

					break;

				// The offsets are updated first because they read only linear coefficients that
				// have not yet changed. The new linear part is built in locals, because each entry
				// reads several old coefficients.
				case PdfMatrixTypes.Unknown:

					transform.offsetX +=
						(additionalTransform.offsetX * transform.m11) +
						(additionalTransform.offsetY * transform.m21);

					transform.offsetY +=
						(additionalTransform.offsetX * transform.m12) +
						(additionalTransform.offsetY * transform.m22);

					var m11 =
						(additionalTransform.m11 * transform.m11) +
						(additionalTransform.m12 * transform.m21);

					var m12 =
						(additionalTransform.m11 * transform.m12) +
						(additionalTransform.m12 * transform.m22);

					var m21 =
						(additionalTransform.m21 * transform.m11) +
						(additionalTransform.m22 * transform.m21);

					var m22 =
						(additionalTransform.m21 * transform.m12) +
						(additionalTransform.m22 * transform.m22);

					transform.m11 = m11;
					transform.m12 = m12;

					transform.m21 = m21;
					transform.m22 = m22;

					break;
			}
		}

		/// <summary>
		/// Stores transform × additionalTransform in transform, so the additional transform is
		/// applied after transform, to the already mapped points.
		/// </summary>
		public void Append(ref PdfMatrix transform, ref PdfMatrix additionalTransform)
		{
			switch (additionalTransform.type)
			{
				case PdfMatrixTypes.Identity:
					break;

				case PdfMatrixTypes.Translation:

					transform.offsetX += additionalTransform.offsetX;
					transform.offsetY += additionalTransform.offsetY;

					break;

				// Scaling multiplies transform's first column (m11, m21, offsetX) by the x factor
				// and its second column by the y factor. Example: translation (3, 4) followed by
				// scale 2 gives offset (6, 8).
				case PdfMatrixTypes.Scaling:

					transform.m11 *= additionalTransform.m11;
					transform.m12 *= additionalTransform.m22;

					transform.m21 *= additionalTransform.m11;
					transform.m22 *= additionalTransform.m22;

					transform.offsetX *= additionalTransform.m11;
					transform.offsetY *= additionalTransform.m22;

					break;

				case PdfMatrixTypes.TranslationScaling:

					transform.m11 *= additionalTransform.m11;
					transform.m12 *= additionalTransform.m22;

					transform.m21 *= additionalTransform.m11;
					transform.m22 *= additionalTransform.m22;

					transform.offsetX =
						(transform.offsetX * additionalTransform.m11) +
						additionalTransform.offsetX;

					transform.offsetY =
						(transform.offsetY * additionalTransform.m22) +
						additionalTransform.offsetY;

					break;

				// The order of assignments matters. m11, m22 and offsetX are cached because m12,
				// m21 and offsetY are computed after the originals have been overwritten. m11 is
				// assigned before m12, m22 before m21, and offsetX before offsetY.
				case PdfMatrixTypes.Unknown:

					var m11 = transform.m11;
					var m22 = transform.m22;

					var offsetX = transform.offsetX;

					transform.m11 =
						(transform.m11 * additionalTransform.m11) +
						(transform.m12 * additionalTransform.m21);

					transform.m12 =
						(m11 * additionalTransform.m12) +
						(transform.m12 * additionalTransform.m22);

					transform.m22 =
						(transform.m21 * additionalTransform.m12) +
						(transform.m22 * additionalTransform.m22);

					transform.m21 =
						(transform.m21 * additionalTransform.m11) +
						(m22 * additionalTransform.m21);

					transform.offsetX =
						(transform.offsetX * additionalTransform.m11) +
						(transform.offsetY * additionalTransform.m21) +
						additionalTransform.offsetX;

					transform.offsetY =
						(offsetX * additionalTransform.m12) +
						(transform.offsetY * additionalTransform.m22) +
						additionalTransform.offsetY;

					break;
			}
		}

		/// <summary>
		/// Prepends a translation. The offset is mapped through the linear part and added, as in
		/// Prepend's translation case.
		/// </summary>
		public void Translate(ref PdfMatrix matrix, ref PdfPoint offset)
		{
			matrix.offsetX += (offset.X * matrix.m11) + (offset.Y * matrix.m21);
			matrix.offsetY += (offset.X * matrix.m12) + (offset.Y * matrix.m22);
		}

		/// <summary>
		/// Single-axis form of Translate, for an offset of (offsetX, 0).
		/// </summary>
		public void TranslateHorizontal(ref PdfMatrix matrix, double offsetX)
		{
			matrix.offsetX += offsetX * matrix.m11;
			matrix.offsetY += offsetX * matrix.m12;
		}

		/// <summary>
		/// Single-axis form of Translate, for an offset of (0, offsetY).
		/// </summary>
		public void TranslateVertical(ref PdfMatrix matrix, double offsetY)
		{
			matrix.offsetX += offsetY * matrix.m21;
			matrix.offsetY += offsetY * matrix.m22;
		}

		public PdfPoint Transform(ref PdfMatrix matrix, ref PdfPoint point)
		{
			return new PdfPoint(
				(point.X * matrix.m11) + (point.Y * matrix.m21) + matrix.offsetX,
				(point.X * matrix.m12) + (point.Y * matrix.m22) + matrix.offsetY
			);
		}

		/// <summary>
		/// Maps all four corners and stores their axis-aligned bounding box, because rotation or
		/// skew can change which corner is extreme. Example: rect (0, 0, 2, 1) under m12 = 1, m21 =
		/// −1 maps to corners (0,0), (0,2), (−1,2) and (−1,0). The result is left −1, bottom 0,
		/// width 1 and height 2.
		/// </summary>
		public void Transform(ref PdfMatrix matrix, ref PdfRect rect)
		{
			var oldLeft = rect.left;
			var oldBottom = rect.bottom;

			var oldRight = rect.left + rect.width;
			var oldTop = rect.bottom + rect.height;

			// Each corner sums one x-term and one y-term, so the eight products are computed once
			// and shared.
			var left11 = oldLeft * matrix.m11;
			var left12 = oldLeft * matrix.m12;

			var bottom11 = oldBottom * matrix.m21;
			var bottom12 = oldBottom * matrix.m22;

			var right11 = oldRight * matrix.m11;
			var right12 = oldRight * matrix.m12;

			var top11 = oldTop * matrix.m21;
			var top12 = oldTop * matrix.m22;

			var firstX = left11 + bottom11 + matrix.offsetX;
			var firstY = left12 + bottom12 + matrix.offsetY;

			var secondX = right11 + bottom11 + matrix.offsetX;
			var secondY = right12 + bottom12 + matrix.offsetY;

			var thirdX = right11 + top11 + matrix.offsetX;
			var thirdY = right12 + top12 + matrix.offsetY;

			var fourthX = left11 + top11 + matrix.offsetX;
			var fourthY = left12 + top12 + matrix.offsetY;

			rect.left = Math.Min(Math.Min(firstX, secondX), Math.Min(thirdX, fourthX));
			rect.bottom = Math.Min(Math.Min(firstY, secondY), Math.Min(thirdY, fourthY));

			rect.width = Math.Max(Math.Max(firstX, secondX), Math.Max(thirdX, fourthX)) - rect.left;
			rect.height = Math.Max(Math.Max(firstY, secondY), Math.Max(thirdY, fourthY)) - rect.bottom;
		}

		/// <summary>
		/// Finds the distance d for which next.offset − matrix.offset = d·(m11, m12), meaning a
		/// step along the matrix's own x axis. d is solved from the x component unless m11 compares
		/// as zero; in that case it is solved from the y component. If both compare as zero, the
		/// method returns NaN and false. Otherwise it returns true only when the y estimate agrees
		/// under comparer. Example: m11 = 2, m12 = 0 and offsets 10→16 give d = 3.
		/// </summary>
		public bool TryGetHorizontalDisplacement(ref PdfMatrix matrix, ref PdfMatrix next, IEqualityComparer<double> comparer, out double value)
		{
			if (comparer.Equals(matrix.m11, 0d))
			{
				if (comparer.Equals(matrix.m12, 0d))
				{
					value = double.NaN;
					return false;
				}

				value = (next.offsetY - matrix.offsetY) / matrix.m12;
				return true;
			}

			value = (next.offsetX - matrix.offsetX) / matrix.m11;

			return
				matrix.m12 == 0d ||
				comparer.Equals((next.offsetY - matrix.offsetY) / matrix.m12, value);
		}

		/// <summary>
		/// Counterpart of the horizontal case, for a step along the matrix's y axis, using (m21,
		/// m22).
		/// </summary>
		public bool TryGetVerticalDisplacement(ref PdfMatrix matrix, ref PdfMatrix next, IEqualityComparer<double> comparer, out double value)
		{
			if (comparer.Equals(matrix.m22, 0d))
			{
				if (comparer.Equals(matrix.m21, 0d))
				{
					value = double.NaN;
					return false;
				}

				value = (next.offsetX - matrix.offsetX) / matrix.m21;
				return true;
			}

			value = (next.offsetY - matrix.offsetY) / matrix.m22;

			return
				matrix.m21 == 0d ||
				comparer.Equals((next.offsetX - matrix.offsetX) / matrix.m21, value);
		}

		/// <summary>
		/// Solves next.offset − matrix.offset = (dx, dy)·linear part through the inverse 2x2
		/// matrix. It fails when the determinant compares as zero. Example: scale 2 with an offset
		/// difference of (6, 4) gives (3, 2).
		/// </summary>
		public bool TryGetDisplacement(ref PdfMatrix matrix, ref PdfMatrix next, IEqualityComparer<double> comparer, out PdfPoint value)
		{
			var det = (matrix.m11 * matrix.m22) - (matrix.m12 * matrix.m21);

			if (comparer.Equals(det, 0d))
			{
				value = default(PdfPoint);
				return false;
			}

			var inverseDet = 1 / det;

			value = new PdfPoint(
				(
					(matrix.m22 * (next.offsetX - matrix.offsetX)) -
					(matrix.m21 * (next.offsetY - matrix.offsetY))
				) * inverseDet,
				(
					(matrix.m11 * (next.offsetY - matrix.offsetY)) -
					(matrix.m12 * (next.offsetX - matrix.offsetX))
				) * inverseDet
			);

			return true;
		}

		/// <summary>
		/// Compares only the 2x2 parts. For Identity and Translation, the literal values 1, 0, 0, 1
		/// are used because an Identity-typed matrix stores zeros (see Equals). A match against
		/// those types, or against the scaling types, retypes the matrix while keeping its offsets.
		/// </summary>
		public bool EqualsLinear(ref PdfMatrix matrix, ref PdfMatrix other, IEqualityComparer<double> comparer)
		{
			switch (other.type)
			{
				case PdfMatrixTypes.Identity:
				case PdfMatrixTypes.Translation:

					if (
						comparer.Equals(1d, matrix.m11) &&
						comparer.Equals(0d, matrix.m12) &&
						comparer.Equals(0d, matrix.m21) &&
						comparer.Equals(1d, matrix.m22)
					)
					{
						matrix.type = PdfMatrixTypes.Translation;
						return true;
					}

					return false;

				case PdfMatrixTypes.Scaling:
				case PdfMatrixTypes.TranslationScaling:

					if (
						comparer.Equals(other.m11, matrix.m11) &&
						comparer.Equals(other.m22, matrix.m22) &&
						comparer.Equals(0d, matrix.m12) &&
						comparer.Equals(0d, matrix.m21)
					)
					{
						matrix.type = PdfMatrixTypes.TranslationScaling;
						return true;
					}

					return false;

				case PdfMatrixTypes.Unknown:

					return
						comparer.Equals(other.m11, matrix.m11) &&
						comparer.Equals(other.m12, matrix.m12) &&
						comparer.Equals(other.m21, matrix.m21) &&
						comparer.Equals(other.m22, matrix.m22);

				default:
					return false;
			}
		}

		/// <summary>
		/// Compares all six values against the form implied by other's type. On a match the matrix
		/// is snapped to that canonical form: Identity clears every field to zero, and the other
		/// simple types set exact 1s and 0s.
		/// </summary>
		public bool Equals(ref PdfMatrix matrix, ref PdfMatrix other, IEqualityComparer<double> comparer)
		{
			switch (other.type)
			{
				case PdfMatrixTypes.Identity:

					if (
						comparer.Equals(1d, matrix.m11) &&
						comparer.Equals(0d, matrix.m12) &&
						comparer.Equals(0d, matrix.m21) &&
						comparer.Equals(1d, matrix.m22) &&
						comparer.Equals(0d, matrix.offsetX) &&
						comparer.Equals(0d, matrix.offsetY)
					)
					{
						matrix.m11 = matrix.m12 = matrix.m21 = matrix.m22 = matrix.offsetX = matrix.offsetY = 0d;
						matrix.type = PdfMatrixTypes.Identity;
						return true;
					}

					return false;

				case PdfMatrixTypes.Translation:

					if (
						comparer.Equals(other.offsetX, matrix.offsetX) &&
						comparer.Equals(other.offsetY, matrix.offsetY) &&
						comparer.Equals(1d, matrix.m11) &&
						comparer.Equals(0d, matrix.m12) &&
						comparer.Equals(0d, matrix.m21) &&
						comparer.Equals(1d, matrix.m22)
					)
					{
						matrix.m11 = matrix.m22 = 1d;
						matrix.m12 = matrix.m21 = 0d;
						matrix.type = PdfMatrixTypes.Translation;
						return true;
					}

					return false;

				case PdfMatrixTypes.Scaling:

					if (
						comparer.Equals(other.m11, matrix.m11) &&
						comparer.Equals(other.m22, matrix.m22) &&
						comparer.Equals(0d, matrix.m12) &&
						comparer.Equals(0d, matrix.m21) &&
						comparer.Equals(0d, matrix.offsetX) &&
						comparer.Equals(0d, matrix.offsetY)
					)
					{
						matrix.m12 = matrix.m21 = matrix.offsetX = matrix.offsetY = 0d;
						matrix.type = PdfMatrixTypes.Scaling;
						return true;
					}

					return false;

				case PdfMatrixTypes.TranslationScaling:

					if (
						comparer.Equals(other.m11, matrix.m11) &&
						comparer.Equals(other.m22, matrix.m22) &&
						comparer.Equals(other.offsetX, matrix.offsetX) &&
						comparer.Equals(other.offsetY, matrix.offsetY) &&
						comparer.Equals(0d, matrix.m12) &&
						comparer.Equals(0d, matrix.m21)
					)
					{
						matrix.m12 = matrix.m21 = 0d;
						matrix.type = PdfMatrixTypes.TranslationScaling;
						return true;
					}

					return false;

				case PdfMatrixTypes.Unknown:

					return
						comparer.Equals(other.m11, matrix.m11) &&
						comparer.Equals(other.m12, matrix.m12) &&
						comparer.Equals(other.m21, matrix.m21) &&
						comparer.Equals(other.m22, matrix.m22) &&
						comparer.Equals(other.offsetX, matrix.offsetX) &&
						comparer.Equals(other.offsetY, matrix.offsetY);

				default:
					return false;
			}
		}

		/// <summary>
		/// Length of the first row, which is how far the unit x vector is stretched.
		/// </summary>
		public double SqrtM11Pow2PlusM12Pow2(ref PdfMatrix matrix)
		{
			return Math.Sqrt((matrix.m11 * matrix.m11) + (matrix.m12 * matrix.m12));
		}

		/// <summary>
		/// Absolute determinant of the linear part, which is the factor by which areas are scaled.
		/// </summary>
		public double AbsM11M22MinusM12M21(ref PdfMatrix matrix)
		{
			return Math.Abs((matrix.m11 * matrix.m22) - (matrix.m12 * matrix.m21));
		}

		/// <summary>
		/// Splits the matrix into a uniform font size and an offset. fontSize is |det| divided by
		/// the length of the first row, the linear part is divided by fontSize, and the offsets
		/// move into offset and are zeroed. It returns false with zero outputs if the determinant
		/// or the row length is zero. Example: m11 = m22 = 12 gives det 144, length 12 and fontSize
		/// 12, leaving an identity linear part.
		/// </summary>
		public bool DecomposeTextTransform(ref PdfMatrix matrix, out double fontSize, out PdfPoint offset)
		{
			var det = (matrix.m11 * matrix.m22) - (matrix.m12 * matrix.m21);

			if (det != 0d)
			{
				var scale = Math.Sqrt((matrix.m11 * matrix.m11) + (matrix.m12 * matrix.m12));

				if (scale != 0d)
				{
					fontSize = Math.Abs(det) / scale;

					// translateX is computed before normalising, because it uses the original
					// coefficients and determinant.
					var translateX = fontSize * ((matrix.m22 * matrix.offsetX) - (matrix.m21 * matrix.offsetY)) / det;

					var hasVerticalScale = matrix.m22 != 0d;

					if (hasVerticalScale || matrix.m21 != 0d)
					{
						var inverseFontSize = 1 / fontSize;

						matrix.m11 *= inverseFontSize;
						matrix.m12 *= inverseFontSize;

						matrix.m21 *= inverseFontSize;
						matrix.m22 *= inverseFontSize;

						// offset.Y is solved from offsetY using the normalised m22 when m22 is
						// non-zero; otherwise it is solved from offsetX using m21.
						if (hasVerticalScale)
							offset = new PdfPoint(translateX, (matrix.offsetY - (translateX * matrix.m12)) / matrix.m22);
						else
							offset = new PdfPoint(translateX, (matrix.offsetX - (translateX * matrix.m11)) / matrix.m21);

						matrix.offsetX = 0d;
						matrix.offsetY = 0d;

						return true;
					}
				}
			}

			fontSize = 0;
			offset = new PdfPoint();

			return false;
		}
	}
}
