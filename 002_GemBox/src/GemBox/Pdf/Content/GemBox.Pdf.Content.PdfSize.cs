/*
 * An immutable pair of width and height, checked on construction, with a helper that scales a size
 * and swaps its sides for quarter-turn rotations.
 */
using System.Diagnostics;
namespace GemBox.Pdf.Content
{
	public readonly partial struct PdfSize : System.IEquatable<GemBox.Pdf.Content.PdfSize>
	{
		public PdfSize(double width, double height)
		{
			// Throws ArgumentOutOfRangeException unless PdfNumber.botd of the argument is at least
			// zero, and NaN fails that comparison; the raw argument, not botd's result, is what
			// gets stored.
			this.width = GemBox.Pdf.Objects.PdfNumber.botd(width) >= 0 ? width : throw new System.ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898135815), width, ResourceStrings.ResolveString(1898171492));
			this.height = GemBox.Pdf.Objects.PdfNumber.botd(height) >= 0 ? height : throw new System.ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898135866), height, ResourceStrings.ResolveString(1898171492));
		}

		public double Width => this.width;

		public double Height => this.height;

		#region Other

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		internal DoubleSize ToDrawingSize() => new DoubleSize(this.Width, this.Height);

		#region Private fields

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private readonly double width;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private readonly double height;

		#endregion

		#region RotationScale

		internal static GemBox.Pdf.Content.PdfSize ScaleRotated(GemBox.Pdf.Content.PdfSize size, int rotation, double scale)
		{
			rotation = GemBox.Pdf.Content.PdfMatrix.NormalizeAngle(rotation);
			bool isOrthogonalRotation = rotation == 90 || rotation == 270;
			// After normalizing, any angle other than 90 or 270 leaves the sides unswapped, so
			// with scale 1 the input is returned unchanged.
			if (!isOrthogonalRotation && scale == 1)
				return size;

			double width = size.Width;
			double height = size.Height;

			if (scale != 1)
			{
				// Scale first.
				width *= scale;
				height *= scale;
			}

			// Example: 100 by 50 at rotation 90 and scale 2 is scaled to 200 by 100, then swapped
			// to 100 by 200.
			if (!isOrthogonalRotation)
				return new GemBox.Pdf.Content.PdfSize(width, height);
			else
				// Rotate 90, 270.
				return new GemBox.Pdf.Content.PdfSize(height, width);
		}

		#endregion

		#endregion
	}
}
