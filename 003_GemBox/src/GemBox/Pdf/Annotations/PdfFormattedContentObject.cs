/*
 * Lays out one content object inside a padded box and then draws it there. Format must run before
 * Draw: it shrinks the box by the padding, decides from the scale condition whether to scale the
 * content, and computes the aligning offset. Draw builds a matrix from that state and clips first
 * when unscaled content is bigger than the box.
 */
using GemBox.Drawing;
using GemBox.Pdf.Content;
using System;

namespace GemBox.Pdf.Annotations
{
	internal sealed class PdfFormattedContentObject
	{
		private readonly IPdfContentObject obj;

		private readonly Thickness padding;
		private readonly PdfScaleCondition scaleCondition;
		private readonly bool scaleProportional;
		private readonly PdfPoint alignment;
		private readonly PdfPoint overflownAlignment;

		private PdfSize availableSize;
		/// <summary>
		/// Set in Format only on the unscaled path, when the content exceeds the available size in
		/// either dimension; Draw then clips to the padded area.
		/// </summary>
		private bool overflows;

		private double scaleX = 1;
		private double scaleY = 1;
		private double alignmentX;
		private double alignmentY;

		public bool IsScaled { get; private set; }

		internal PdfFormattedContentObject(IPdfContentObject obj, Thickness padding, PdfScaleCondition scaleCondition, bool scaleProportional,
			PdfPoint alignment, PdfPoint overflownAlignment)
		{
			this.obj = obj;

			this.padding = padding;
			this.scaleCondition = scaleCondition;
			this.scaleProportional = scaleProportional;
			this.alignment = alignment;
			this.overflownAlignment = overflownAlignment;
		}

		public double PaddedWidth => (this.padding.Left + this.scaleX * this.obj.Size.Width) + this.padding.Right;
		public double PaddedHeight => (this.padding.Bottom + this.scaleY * this.obj.Size.Height) + this.padding.Top;

		public void Format(PdfSize size)
		{
			// Padding is subtracted per axis and clamped at zero, so padding wider than the box
			// leaves a zero-size area that ShouldScale refuses to scale into.
			this.availableSize = new PdfSize(
				Math.Max(size.Width - (this.padding.Left + this.padding.Right), 0),
				Math.Max(size.Height - (this.padding.Bottom + this.padding.Top), 0)
			);

			var objSize = this.obj.Size;

			if (ShouldScale(objSize, this.availableSize, this.scaleCondition))
			{
				this.IsScaled = true;
				this.scaleX = this.availableSize.Width / objSize.Width;
				this.scaleY = this.availableSize.Height / objSize.Height;

				// The smaller factor keeps the aspect ratio and fits both axes: 200x100 content in
				// a 100x100 area gives factors 0.5 and 1, so both become 0.5.
				if (this.scaleProportional)
					this.scaleX = this.scaleY = Math.Min(this.scaleX, this.scaleY);
			}
			else
			{
				this.overflows = objSize.Width > this.availableSize.Width || objSize.Height > this.availableSize.Height;
			}

			// The free space, negative when the content is larger, is multiplied by the axis's
			// alignment factor: 50-wide content in a 100-wide area with factor 0.5 starts 25 past
			// the left padding.
			this.alignmentX = this.padding.Left + (this.availableSize.Width - this.scaleX * objSize.Width) *
				(this.scaleX * objSize.Width <= this.availableSize.Width ? this.alignment.X : this.overflownAlignment.X);
			this.alignmentY = this.padding.Bottom + (this.availableSize.Height - this.scaleY * objSize.Height) *
				(this.scaleY * objSize.Height <= this.availableSize.Height ? this.alignment.Y : this.overflownAlignment.Y);
		}

		public void Draw(PdfContentGroup content, PdfPoint offset)
		{
			if (this.overflows)
			{
				content = content.Elements.AddGroup();

				content.Elements.AddPath(new[]
				{
					new PdfSubpath(
						new PdfPoint(offset.X + this.padding.Left, offset.Y + this.padding.Bottom),
						this.availableSize.Width,
						this.availableSize.Height
					)
				}, PdfRenderingModes.Clip);
			}

			var matrix = PdfMatrix.Identity;
			matrix.Translate(offset);
			matrix.Translate(this.alignmentX, this.alignmentY);
			matrix.Scale(this.scaleX, this.scaleY);

			this.obj.AdjustTransform(ref matrix);
			this.obj.Draw(content, ref matrix);
		}

		private static bool ShouldScale(PdfSize objSize, PdfSize availableSize, PdfScaleCondition scaleCondition)
		{
			// A zero size on either side returns false, which also keeps Format from dividing by a
			// zero content size.
			if (objSize.Width == 0 || objSize.Height == 0 || availableSize.Width == 0 || availableSize.Height == 0)
				return false;

			switch (scaleCondition)
			{
				case PdfScaleCondition.Always:
					return true;
				case PdfScaleCondition.ContentTooBig:
					return objSize.Width > availableSize.Width || objSize.Height > availableSize.Height;
				case PdfScaleCondition.ContentTooSmall:
					// Scaling up needs both dimensions to be smaller, while scaling down needs
					// only one dimension to be bigger.
					return objSize.Width < availableSize.Width && objSize.Height < availableSize.Height;
				default:
					return false;
			}
		}
	}
}
