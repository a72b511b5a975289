/*
 * Wraps an IGraphicsStyle to expose visibility, transform, opacity and fill rule, checking ranges
 * before writing through. The static CopyPropertiesFrom copies visibility, fill rule and fill from
 * one style to another, and re-links the fill when the two styles belong to different PDF
 * documents.
 */
using System;
using System.Diagnostics;

internal sealed class GeometryAdapter {

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly IGraphicsStyle style;

	internal GeometryAdapter(IGraphicsStyle style) {
		this.style = style;
	}

	public bool IsVisible() {
		return style.__nb6e6c2471453fab25108c133();
	}

	public void SetVisible(bool visible) {
		style.__n1d0540c7c71a7099ba453ec2(visible);
	}

	public ColorSpecification2 GetTransform() {
		return style.__n3786b4b64b1ecbe3eb4ed67d();
	}

	public void SetTransform(ColorSpecification2 transform) {
		style.__n0da419761b2201d9109ff8b6(transform.mkp(style));
	}

	public double GetOpacity() {
		return style.__n0ed528b7a9c2b648430c780e();
	}

	public void SetOpacity(double opacity) {
		// Written as negated comparisons so that NaN fails both tests and is rejected; 0 and 1
		// pass, while 1.5 or -0.1 throw.
		if (!(opacity >= 0.0) || !(opacity <= 1.0)) {
			throw new ArgumentOutOfRangeException(StringTable.bvwc(-1061096255), opacity, RangeFormatter.bqkw(0, 1));
		}
		style.__n0539c1a38f9062e7ef61141b(opacity);
	}

	public FillMode GetFillRule() {
		return style.__n84e209dc35046b5ec1853954();
	}

	public void SetFillRule(FillMode fillRule) {
		// Only the values 0 and 1 pass, the range the message names as NonzeroWindingNumber to
		// EvenOdd; other cast values throw.
		if ((int)fillRule < 0 || (int)fillRule > 1) {
			throw new ArgumentOutOfRangeException(StringTable.bvwc(-1061096236), fillRule, RangeFormatter.bqkw(FillMode.NonzeroWindingNumber, FillMode.EvenOdd));
		}
		style.__nfe9d23b7c8ab78bdff0d6e89(fillRule);
	}

	internal static void CopyPropertiesFrom(IGraphicsStyle target, IGraphicsStyle source) {
		egq fill;
		if (source != null) {
			target.__n1d0540c7c71a7099ba453ec2(source.__nb6e6c2471453fab25108c133());
			target.__nfe9d23b7c8ab78bdff0d6e89(source.__n84e209dc35046b5ec1853954());
			PdfDocument targetDocument = target.__nad47f55cc4c8fab9f0171954();
			PdfDocument sourceDocument = source.__nad47f55cc4c8fab9f0171954();
			// Across documents, the source fill is rebuilt against a link from the target document
			// to the source one; within one document, the resolved fill is used as is.
			if (targetDocument != sourceDocument) {
				fill = source.__n833c2e2fcc9d695c43fb4c41().bdah().__nf21c58efe01c5c85484fb365(targetDocument.CreateLink(sourceDocument));
			}
			else {
				fill = GraphicsStateExtensions.ResolveFill(source);
			}
		}
		else {
			// With no source, visibility and fill rule stay as they are and only the fill is
			// reset.
			fill = egq.aspz;
		}
		target.__nc02476d67357d2f0ea46a3b8(fill);
	}

	internal static void CopyPropertiesFrom(IGraphicsStyle target, GeometryAdapter source) {
		GeometryAdapter.CopyPropertiesFrom(target, (source != null) ? source.style : null);
	}
}
