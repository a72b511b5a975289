/*
 * Exposes the border width, style, dash pattern and color of a link annotation's appearance, each
 * forwarding to base-class helpers.
 */
using System.Diagnostics;
using GemBox.Pdf.Content;

namespace GemBox.Pdf.Annotations;

public sealed class PdfLinkAppearance : PdfAppearance
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly PdfLinkAnnotation annotation;

	internal PdfLinkAppearance(PdfLinkAnnotation annotation)
		: base(annotation.__n2384c7f37da8120dde579bc3())
	{
		this.annotation = annotation;
	}

	public double BorderWidth
	{
		get
		{
			return apus();
		}
		set
		{
			aput(value);
		}
	}

	public PdfBorderStyle BorderStyle
	{
		get
		{
			return apuu();
		}
		set
		{
			this.aptt(value);
		}
	}

	public PdfLineDashPattern BorderDashPattern
	{
		get
		{
			return apuv();
		}
		set
		{
			this.aptt(value);
		}
	}

	public PdfColor? BorderColor
	{
		get
		{
			return apuc();
		}
		set
		{
			this.aptt(value);
		}
	}

	/// <summary>
	/// Runs only when the annotation has quads: after BeginInit, Bounds is reset to the rectangle
	/// computed from those quads, and then aput(false) is called.
	/// </summary>
	private protected override void __n5840be94f1b220ca02066f28()
	{
		if (annotation.Quads.Count > 0)
		{
			BeginInit();
			annotation.Bounds = (PdfRectangle)annotation.apxg();
			aput(false);
		}
	}
}
