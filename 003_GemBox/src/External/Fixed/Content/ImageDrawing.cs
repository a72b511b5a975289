/*
 * A content drawing that holds a required image and maps it into a visual rectangle through its
 * drawing state's transform.
 */
using System;
using System.Diagnostics;
using External.Fixed.StructureRecognition;

namespace External.Fixed.Content
{
	internal sealed class ImageDrawing : ContentDrawing
	{
		private Image image;

		public ImageDrawing(Image image, DrawingState state) : base(state)
		{
			if (image == null)
				throw new ArgumentNullException("image");

			SetImage(image);
		}

		public Image Image
		{
			get { return this.image; }
		}

		private void SetImage(Image image)
		{
			this.image = image;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public override DrawingType DrawingType
		{
			get { return DrawingType.Image; }
		}

		public ImageVisual ToVisual(Matrix baseMatrix)
		{
			// The image occupies the unit square; e.g. an identity base with a state scaling 200
			// by 100 and translating 50,60 gives corners (50,60) and (250,160).
			var matrix = baseMatrix.Prepend(this.State.Transform);
			return new ImageVisual(
				new Rectangle(
					matrix.Prepend(new Point(0, 0)),
					matrix.Prepend(new Point(1, 1))),
				this.Image);
		}
	}
}
