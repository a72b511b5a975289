/*
 * Gives quads value semantics: the text form is the four corners joined by one separator, and
 * equality holds only when each corner equals the matching corner of the other quad. The hash
 * folds all eight coordinates through Comparers.Comparer2, and == and != delegate to Equals; as a
 * struct, neither operand can be null.
 */
using System;
namespace GemBox.Pdf.Content
{
	public partial struct PdfQuad
	{
		public override string ToString()
		{
			return this.Corner0.ToString() + ResourceStrings.ResolveString(1898437567) + this.Corner1.ToString() + ResourceStrings.ResolveString(1898437567) + this.Corner2.ToString() + ResourceStrings.ResolveString(1898437567) + this.Corner3.ToString();
		}

		public bool Equals(GemBox.Pdf.Content.PdfQuad other)
		{
			return this.Corner0.Equals(other.Corner0) && this.Corner1.Equals(other.Corner1) && this.Corner2.Equals(other.Corner2) && this.Corner3.Equals(other.Corner3);
		}

		public override bool Equals(object obj)
		{
			// Any object that is not a PdfQuad, null included, compares unequal.
			if (obj is GemBox.Pdf.Content.PdfQuad other)
				return this.Equals(other);

			return false;
		}

		public override int GetHashCode()
		{
			return System.HashCode.Combine(
				Comparers.Comparer2.GetHashCode(this.Corner0.X), Comparers.Comparer2.GetHashCode(this.Corner0.Y),
				Comparers.Comparer2.GetHashCode(this.Corner1.X), Comparers.Comparer2.GetHashCode(this.Corner1.Y),
				Comparers.Comparer2.GetHashCode(this.Corner2.X), Comparers.Comparer2.GetHashCode(this.Corner2.Y),
				Comparers.Comparer2.GetHashCode(this.Corner3.X), Comparers.Comparer2.GetHashCode(this.Corner3.Y));
		}

		public static bool operator ==(GemBox.Pdf.Content.PdfQuad first, GemBox.Pdf.Content.PdfQuad second)
		{
			return first.Equals(second);
		}

		public static bool operator !=(GemBox.Pdf.Content.PdfQuad first, GemBox.Pdf.Content.PdfQuad second)
		{
			return !(first == second);
		}
	}
}
