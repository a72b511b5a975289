/*
 * Derives axis-aligned bounds from the four corners, whatever their order or rotation; each side
 * property scans all corners again on every call.
 */
namespace GemBox.Pdf.Content
{
	public partial struct PdfQuad
	{
		public double Left
		{
			get
			{
				return System.Math.Min(
					System.Math.Min(this.Corner0.X, this.Corner1.X),
					System.Math.Min(this.Corner2.X, this.Corner3.X));
			}
		}

		public double Bottom
		{
			get
			{
				return System.Math.Min(
					System.Math.Min(this.Corner0.Y, this.Corner1.Y),
					System.Math.Min(this.Corner2.Y, this.Corner3.Y));
			}
		}

		public double Right
		{
			get
			{
				return System.Math.Max(
					System.Math.Max(this.Corner0.X, this.Corner1.X),
					System.Math.Max(this.Corner2.X, this.Corner3.X));
			}
		}

		public double Top
		{
			get
			{
				return System.Math.Max(
					System.Math.Max(this.Corner0.Y, this.Corner1.Y),
					System.Math.Max(this.Corner2.Y, this.Corner3.Y));
			}
		}

		internal GemBox.Pdf.Content.PdfRect ToRect()
		{
			double left = this.Left;
			double bottom = this.Bottom;
			// Width and height are right minus left and top minus bottom, never negative because
			// each is a max minus a min.
			return new GemBox.Pdf.Content.PdfRect(left, bottom, this.Right - left, this.Top - bottom);
		}

		/// <summary>
		/// True when the edges alternate between vertical and horizontal, the first edge taken as
		/// vertical if corners 0 and 1 share X; exact floating-point comparison means tiny rounding
		/// makes it false.
		/// </summary>
		internal bool IsAxisAligned()
		{
			// Axis aligned.
			if (this.Corner0.X == this.Corner1.X)
				return this.Corner1.Y == this.Corner2.Y && this.Corner2.X == this.Corner3.X && this.Corner3.Y == this.Corner0.Y;
			else
				return this.Corner0.Y == this.Corner1.Y && this.Corner1.X == this.Corner2.X && this.Corner2.Y == this.Corner3.Y && this.Corner3.X == this.Corner0.X;
		}
	}
}
