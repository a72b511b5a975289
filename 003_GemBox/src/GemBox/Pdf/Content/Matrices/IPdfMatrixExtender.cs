using System.Collections.Generic;
using GemBox.Pdf.Content.Text;

namespace GemBox.Pdf.Content.Matrices
{
	// PdfMatrixExtender provides API for matrix operations,
	// that are not build in into PdfMatrix core struct.
	// Performed transactions are valid for this implementation.
	// It might not work correctly with other implementations.
	// In context of text transform, it assumes that text pivot point is in left bottom corner.
	internal interface IPdfMatrixExtender
	{
		/// <summary>
		/// Returns false when the matrix can't be inverted, that is, when its determinant is zero.
		/// </summary>
		bool Invert(ref PdfMatrix matrix);

		/// <summary>
		/// Prepend puts the additional transform first, so it is applied before the existing one.
		/// </summary>
		void Prepend(ref PdfMatrix additionalTransform, ref PdfMatrix transform);

		void Append(ref PdfMatrix transform, ref PdfMatrix additionalTransform);

		void Translate(ref PdfMatrix matrix, ref PdfPoint offset);

		void TranslateHorizontal(ref PdfMatrix matrix, double offsetX);

		void TranslateVertical(ref PdfMatrix matrix, double offsetY);

		PdfPoint Transform(ref PdfMatrix matrix, ref PdfPoint point);

		void Transform(ref PdfMatrix matrix, ref PdfRect rect);

		/// <summary>
		/// The Try methods fail when the two matrices differ in more than the offset, with
		/// differences judged by the comparer.
		/// </summary>
		bool TryGetHorizontalDisplacement(ref PdfMatrix matrix, ref PdfMatrix next, IEqualityComparer<double> comparer, out double value);

		bool TryGetVerticalDisplacement(ref PdfMatrix matrix, ref PdfMatrix next, IEqualityComparer<double> comparer, out double value);

		bool TryGetDisplacement(ref PdfMatrix matrix, ref PdfMatrix next, IEqualityComparer<double> comparer, out PdfPoint value);

		/// <summary>
		/// Compares only the linear part, a to d, and ignores the translation.
		/// </summary>
		bool EqualsLinear(ref PdfMatrix matrix, ref PdfMatrix other, IEqualityComparer<double> comparer);

		bool Equals(ref PdfMatrix matrix, ref PdfMatrix other, IEqualityComparer<double> comparer);

		/// <summary>
		/// Gives the horizontal scale; for example, with a=3 and b=4 the result is 5.
		/// </summary>
		double SqrtM11Pow2PlusM12Pow2(ref PdfMatrix matrix);

		/// <summary>
		/// Gives the absolute determinant, the factor by which areas scale; for example, with a=2,
		/// d=3 and b=c=0 the result is 6.
		/// </summary>
		double AbsM11M22MinusM12M21(ref PdfMatrix matrix);

		/// <summary>
		/// Splits the text matrix into a font size and an offset, assuming a bottom-left pivot;
		/// returns false when it can't be split.
		/// </summary>
		bool DecomposeTextTransform(ref PdfMatrix matrix, out double fontSize, out PdfPoint offset);
	}
}
