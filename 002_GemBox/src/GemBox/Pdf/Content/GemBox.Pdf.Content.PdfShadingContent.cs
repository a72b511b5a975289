/*
 * Exposes a shading-fill element of page content. Its bounds are the shading's bounding box turned
 * into a quad and mapped through the element's transform matrix. Assigning Shading stores the
 * result of value.blip and then calls blnh. Cloning either shares the shading or passes it through
 * blip for the copier's target.
 */
using System.Diagnostics;
namespace GemBox.Pdf.Content
{
	public sealed class PdfShadingContent : GemBox.Pdf.Content.PdfVisualContentElement
	{
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		internal GemBox.Pdf.Content.Patterns.PdfShading shading;

		internal PdfShadingContent(GemBox.Pdf.Content.PdfContentElementCollection parent, TextAppearance appearance, GemBox.Pdf.Content.Patterns.PdfShading shading) : base(parent, appearance)
		{
			this.shading = shading;
		}

		#region Other

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		internal SoftMask Renderer { get; }

		public override GemBox.Pdf.Content.PdfContentElementType ElementType { get { return GemBox.Pdf.Content.PdfContentElementType.Shading; } }

		public override GemBox.Pdf.Content.PdfQuad Bounds
		{
			get
			{
				var box = this.shading.BoundingBox;

				// A shading without a bounding box yields the default quad, with every corner at
				// the origin, and no transform is applied.
				if (box == null)
					return default(GemBox.Pdf.Content.PdfQuad);

				double left = box.Left;
				double bottom = box.Bottom;
				double right = box.Right;
				double top = box.Top;

				var quad = new GemBox.Pdf.Content.PdfQuad(
					new GemBox.Pdf.Content.PdfPoint(left, bottom),
					new GemBox.Pdf.Content.PdfPoint(right, bottom),
					new GemBox.Pdf.Content.PdfPoint(right, top),
					new GemBox.Pdf.Content.PdfPoint(left, top));

				// Transformed in place through ref, so a rotating or skewing matrix can leave the
				// quad no longer axis-aligned.
				this.TransformMatrix.Transform(ref quad);

				return quad;
			}
		}

		internal override ApplyScope GetClipContext() => ApplyScope.ShadingContent;

		public GemBox.Pdf.Content.Patterns.PdfShading Shading
		{
			get
			{
				return this.shading;
			}

			set
			{
				// Reference comparison: assigning the instance already held does nothing, and null
				// is rejected only when it differs from the current field.
				if ((object)this.shading != value)
				{
					Guard.ThrowIfNull(value, ResourceStrings.ResolveString(1898425893));

					this.shading = value.blip(CopyMode.bllq);

					this.blnh();
				}
			}
		}

		private protected override GemBox.Pdf.Content.PdfContentElement CreateClone(GemBox.Pdf.Content.PdfContentElementCollection parent, PdfDocumentCopier copier)
		{
			return this.CloneInto(parent, copier);
		}

		internal GemBox.Pdf.Content.PdfShadingContent CloneInto(GemBox.Pdf.Content.PdfContentElementCollection parent, PdfDocumentCopier copier)
		{
			// Without a copier, the clone shares this shading instance; its appearance starts at
			// the default and is then copied from this element.
			var shadingContent = new GemBox.Pdf.Content.PdfShadingContent(parent, TextAppearance.Default, copier == null ? this.shading : this.shading.blip(copier.GetTarget()));

			shadingContent.CopyAppearance(this, copier);

			return shadingContent;
		}

		#endregion
	}
}
