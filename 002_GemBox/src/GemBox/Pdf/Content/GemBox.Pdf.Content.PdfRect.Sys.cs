/*
 * Value semantics for PdfRect: equality and hashing compare the stored left, bottom, width and
 * height through a double comparer, and the operators delegate to Equals.
 */
using System;
using System.Collections.Generic;
using System.Collections;
namespace GemBox.Pdf.Content
{
	internal partial struct PdfRect
	{
		public override string ToString()
		{
			// Reads the fields directly, so the text shows width and height rather than right and
			// top.
			return ResourceStrings.ResolveString(1898437039) + this.left.ToString() +
				ResourceStrings.ResolveString(1898411093) + this.bottom.ToString() +
				ResourceStrings.ResolveString(1898433959) + this.width.ToString() +
				ResourceStrings.ResolveString(1898411093) + this.height.ToString() + ResourceStrings.ResolveString(1898434009);
		}

		public bool Equals(GemBox.Pdf.Content.PdfRect other)
		{
			return this.Equals(in other, Comparers.Comparer2);
		}

		/// <summary>
		/// Lets callers supply a different double comparer, while the public Equals fixes
		/// Comparers.Comparer2; the in parameter passes the struct without copying it.
		/// </summary>
		internal bool Equals(in GemBox.Pdf.Content.PdfRect other, System.Collections.Generic.IEqualityComparer<double> comparer)
		{
			return comparer.Equals(this.left, other.left) && comparer.Equals(this.bottom, other.bottom) &&
				comparer.Equals(this.width, other.width) && comparer.Equals(this.height, other.height);
		}

		public override bool Equals(object obj)
		{
			if (obj is GemBox.Pdf.Content.PdfRect other)
				return this.Equals(other);

			return false;
		}

		public override int GetHashCode()
		{
			// Uses the same comparer as Equals, so equal rects hash alike.
			return System.HashCode.Combine(
				Comparers.Comparer2.GetHashCode(this.left), Comparers.Comparer2.GetHashCode(this.bottom),
				Comparers.Comparer2.GetHashCode(this.width), Comparers.Comparer2.GetHashCode(this.height));
		}

		public static bool operator ==(GemBox.Pdf.Content.PdfRect first, GemBox.Pdf.Content.PdfRect second)
		{
			return first.Equals(second);
		}

		public static bool operator !=(GemBox.Pdf.Content.PdfRect first, GemBox.Pdf.Content.PdfRect second)
		{
			return !(first == second);
		}
	}
}
