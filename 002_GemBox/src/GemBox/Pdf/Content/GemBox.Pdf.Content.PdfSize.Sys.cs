/*
 * Value semantics for PdfSize: Equals and GetHashCode both go through Comparers.Comparer2 for each
 * dimension, so sizes that compare equal also hash alike.
 */
namespace GemBox.Pdf.Content
{
	public readonly partial struct PdfSize
	{
		/// <summary>
		/// Width and height are framed by resource strings used as prefix, separator and suffix.
		/// </summary>
		public override string ToString()
		{
			return ResourceStrings.ResolveString(1898434001) + this.Width.ToString() + ResourceStrings.ResolveString(1898411093) + this.Height.ToString() + ResourceStrings.ResolveString(1898434009);
		}

		public bool Equals(GemBox.Pdf.Content.PdfSize other)
		{
			// DO NOT use double.Equals. NaN.Equals(NaN) gives true.
			return Comparers.Comparer2.Equals(this.Width, other.Width) && Comparers.Comparer2.Equals(this.Height, other.Height);
		}

		public override bool Equals(object obj)
		{
			if (obj is GemBox.Pdf.Content.PdfSize other)
				return this.Equals(other);

			return false;
		}

		public override int GetHashCode()
		{
			return System.HashCode.Combine(Comparers.Comparer2.GetHashCode(this.Width), Comparers.Comparer2.GetHashCode(this.Height));
		}
	}
}
