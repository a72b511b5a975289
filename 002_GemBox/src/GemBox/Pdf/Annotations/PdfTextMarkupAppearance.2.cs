/*
 * Builds the visible appearance of a text markup annotation as a form XObject. The generation
 * override first makes the annotation's bounds and quadrilaterals agree, then picks a drawing
 * routine by annotation type: highlight, line (used for underline and strike-out) or squiggly.
 * Each routine draws into the form's content between BeginEdit and EndEdit. Color and opacity are
 * read and stored through inherited helpers. Changing IsUnderlineSquiggly switches the annotation
 * between the underline and squiggly types.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Numerics;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;
using static System.Math;

namespace GemBox.Pdf.Annotations
{
	/// <summary>
	/// Represents a text markup annotation appearance.
	/// </summary>
	public sealed class PdfTextMarkupAppearance: PdfAppearance
	{
		/// <summary>
		/// The owning annotation; its type, quads and bounds drive every drawing decision here.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly PdfTextMarkupAnnotation annotation;

		internal PdfTextMarkupAppearance(PdfTextMarkupAnnotation annotation)
			: base(annotation.__n2384c7f37da8120dde579bc3()) => this.annotation = annotation;

		/// <summary>
		/// Resource name passed along with the highlight's opacity when the form's graphics state
		/// is set.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly PdfName extGStateName = PdfName.FromString(EncryptedStrings.Get(977163127));

		/// <summary>
		/// Gets or sets the color of the annotation.
		/// </summary>
		/// <value>The annotation color.</value>
		public PdfColor? Color { get => GetBorderColor(); set => SetBorderColorAndOverrideRules(value); }

		/// <summary>
		/// Gets or sets the opacity of the appearance.
		/// </summary>
		/// <value>The appearance opacity.</value>
		public double Opacity
		{
			get => GetOpacity();
			set
			{
				SetOpacityAndOverrideRules(value);
				ApplyOpacity(value);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the underline is drawn as a squiggly line.
		/// </summary>
		/// <value><c>true</c> for a squiggly underline, <c>false</c> for a plain underline, or <c>null</c> if the annotation is neither.</value>
		/// <exception cref="ArgumentException">When setting a non-null value on an annotation that is neither an underline nor a squiggly annotation.</exception>
		public bool? IsUnderlineSquiggly
		{
			// Underline maps to false and Squiggly to true; Highlight, StrikeOut and any other
			// type give null.
			get =>
				(annotation.AnnotationType == PdfAnnotationType.Underline) ? false :
				(annotation.AnnotationType == PdfAnnotationType.Squiggly) ? true :
				(bool?)null;
			set
			{
				// A switch resets the intent to Underline, which the annotation's intent check
				// accepts for both underline and squiggly, then calls FixAppearance. Setting the
				// current style, or null, on either type changes nothing.
				switch (annotation.AnnotationType)
				{
					case PdfAnnotationType.Underline:
						if (value == true)
						{
							annotation.SetAnnotationType(PdfAnnotationType.Squiggly);
							annotation.Intent = PdfMarkupAnnotationIntent.Underline;
							FixAppearance();
						}
						break;
					case PdfAnnotationType.Squiggly:
						if (value == false)
						{
							annotation.SetAnnotationType(PdfAnnotationType.Underline);
							annotation.Intent = PdfMarkupAnnotationIntent.Underline;
							FixAppearance();
						}
						break;
					// Types other than underline and squiggly accept only null.
					default:
						if (value != null)
							throw new ArgumentException(Messages.Format(EncryptedStrings.Get(977148745)));
						break;
				}
			}
		}

		private protected override void __n5840be94f1b220ca02066f28()
		{
			// With quads present, their combined bounds replace the annotation bounds; with none,
			// a single quad covering the current bounds is added, so drawing always has at least
			// one quad.
			BeginInit();

			if (annotation.Quads.Count > 0)
				// Update bounds if necessary.
				annotation.Bounds = (PdfRectangle)annotation.GetQuadsBounds();
			else
				annotation.Quads.Add(new PdfQuad(annotation.Bounds));

			ApplyOverrideRules(false);

			// Without a color the method returns before Set, so no new form is assigned.
			if (this.Color is not { } color)
				return;

			// The form's box is the annotation bounds in page space, and the translation moves its
			// lower-left corner to the origin; for example, bounds starting at (100, 700) map to
			// (0, 0).
			var form = new PdfForm(annotation.Document!, annotation.Bounds!.ToRect())
			{
				Transform = PdfMatrix.CreateTranslation(-annotation.Bounds.Left, -annotation.Bounds.Bottom),
			};
			var quads = (IList<PdfQuad>)annotation.Quads;
			// For the line styles, the first constant is the fraction of the quad height at which
			// the line sits: about 1/7 up for underline and squiggly, and 3/7 up for strike-out.
			form = annotation.AnnotationType switch {
				PdfAnnotationType.Highlight => DrawTextMarkupHighlight(form, quads, color, Opacity),
				PdfAnnotationType.Underline => DrawTextMarkupLine(form, quads, color, Opacity, 0.142857, 0.0625),
				PdfAnnotationType.Squiggly => DrawTextMarkupSquiggly(form, quads, color, Opacity, 0.142857, 0.1526, 0.0207),
				PdfAnnotationType.StrikeOut => DrawTextMarkupLine(form, quads, color, Opacity, 0.428571, 0.0625),
				_ => throw new NotSupportedException()
			};

			Set(form);
		}

		static PdfForm DrawTextMarkupHighlight(PdfForm form, IList<PdfQuad> quads, PdfColor color, double opacity)
		{
			var content = form.Content;
			content.BeginEdit();

			content.CreateQuadsPath(quads, PdfContentMode.Fill).SetFillColor(color);

			content.EndEdit(false);

			// Full opacity is passed as null; any other value is passed on together with
			// extGStateName.
			return XObjectFormPdfFormExtendedMethods.SetExtGStateByOpacity(form, opacity != 1.0 ? opacity : (double?)null, false, extGStateName);
		}

		static PdfForm DrawTextMarkupLine(PdfForm form, IList<PdfQuad> quads, PdfColor color, double opacity, double squareShrinkFactor, double squareWidthMultiplier)
		{
			var content = form.Content;
			content.BeginEdit();

			for (int i = 0; i < quads.Count; i++)
			{
				var quad = quads[i];
				// Each quad gets one line between points a fraction of the way up its left and
				// right edges. For example, a factor of 0.142857 on a side running from y=0 to
				// y=14 puts the endpoint at y=2.
				var left = PdfPoint.Lerp(quad.BottomLeft, quad.TopLeft, squareShrinkFactor);
				var right = PdfPoint.Lerp(quad.BottomRight, quad.TopRight, squareShrinkFactor);
				var line = content.CreateLine(left, right);
				line.SetWidth(squareWidthMultiplier * Min(PdfPoint.Distance(quad.BottomLeft, quad.TopLeft), PdfPoint.Distance(quad.BottomRight, quad.TopRight)));
				line.SetStrokeColor(color);

				// Unlike the highlight, opacity is applied to each line rather than to the whole
				// form.
				if (opacity != 1.0)
				{
					line.SetExtGState(opacity);
					line.SetGroupOpacity(false);
				}
			}

			content.EndEdit(false);

			return form;
		}

		static PdfForm DrawTextMarkupSquiggly(PdfForm form, IList<PdfQuad> quads, PdfColor color, double opacity, double squareShrinkFactor, double squareHeightMultiplier, double squareWidthMultiplier)
		{
			var content = form.Content;
			content.BeginEdit();

			const double halfOfSquareSizeMultiplier = 1.0 / 2.0;

			var points = new List<PdfPoint>(10);
			for (int i = 0; i < quads.Count; i++)
			{
				// The point list is reused for each quad and cleared at the start of every
				// iteration.
				points.Clear();
				var quad = quads[i];
				var length_Start = PdfPoint.Lerp(quad.BottomLeft, quad.TopLeft, squareShrinkFactor);
				var length_End = PdfPoint.Lerp(quad.BottomRight, quad.TopRight, squareShrinkFactor);

				var min = Min(PdfPoint.Distance(quad.BottomLeft, quad.TopLeft), PdfPoint.Distance(quad.BottomRight, quad.TopRight));
				var length = PdfPoint.Distance(length_End, length_Start);
				double start_x = 0;
				var squareSize = squareHeightMultiplier * min;
				// The zigzag is built in a local frame where x runs along the baseline from 0,
				// starting half a square below it.
				var quadLineStart = new PdfPoint(0, -squareSize * halfOfSquareSizeMultiplier);

				var onTopLine = 0;
				// Each step advances x by squareSize and flips y between minus and plus half a
				// square. For example, squareSize 2 gives (0,-1), (2,1), (4,-1) and so on, until x
				// reaches the baseline length, possibly overshooting by less than one step.
				while (start_x < length)
				{
					// Calculates next squiggle point for top or bottom line.
					points.Add(quadLineStart = new PdfPoint(quadLineStart.X + squareSize, quadLineStart.Y + squareSize * (-2 * (onTopLine & 1) + 1)));
					onTopLine++;
					start_x += squareSize;
				}

				PdfMatrix transform;

				// If quad's start and end are on horizonal line (.Y coordinates are equal).
				if (length_Start.Y == length_End.Y)
				{
					transform = PdfMatrix.CreateTranslation(length_Start.X, length_Start.Y);
				}
				else
				{
					// For slanted text, the unit baseline direction forms a rotation so that local
					// x follows the baseline and local y stays perpendicular to it; the start
					// point supplies the translation.
					var v = Vector2.Normalize(length_End.AsVector2() - length_Start.AsVector2());
					transform = new PdfMatrix(v.X, v.Y, -v.Y, v.X, length_Start.X, length_Start.Y);
				}

				// The start point is transformed as well, so the subpath begins on the mapped
				// baseline rather than near the page origin.
				quadLineStart = transform.Transform(quadLineStart);
			
				for (int j = 0; j < points.Count; j++)
				{
					points[j] = transform.Transform(points[j]);
				}

				var squiggleLine = content.Elements.CreatePath(new List<PdfSubpath>(1)
				{
					new PdfSubpath(quadLineStart, false, points),
				}, PdfContentMode.Stroke);

				// The stroke width and the zigzag amplitude both scale with the shorter side, so
				// the squiggle grows with the text size.
				squiggleLine.SetWidth(squareWidthMultiplier * min);
				squiggleLine.SetStrokeColor(color);
				squiggleLine.SetLineCap(PdfLineCap.Round);
				squiggleLine.SetLineJoin(PdfLineJoin.Round);
				squiggleLine.SetLineDash(PdfLineDashPatterns.Solid);

				if (opacity != 1.0)
				{
					squiggleLine.SetExtGState(opacity);
					squiggleLine.SetGroupOpacity(false);
				}
			}
			content.EndEdit(false);

			return form;
		}
	}
}
