/*
 * Renders PDF page content into a WPF DrawingContext by converting PDF coordinates, where y grows
 * upward in points, into WPF units scaled by 96/72 with y growing downward and the origin at the
 * current area's top-left. The static Draw sets a one-shot white-background flag on the shared
 * context.Renderer and enters the instance Draw. That method saves the coordinate state, sets a
 * new origin, clips to the area, draws the content group and then the visible annotations, and
 * restores the state. Forms and annotations go through DrawKey, which either paints a drawing
 * supplied by the context or calls Draw again for the nested area. DrawGroup walks the elements,
 * and a PdfContentGroupContext holds at most one element transform plus every clip pushed for the
 * group until it is disposed.
 */
using System;
using System.Windows;
using System.Windows.Media;
using GemBox.Pdf.Annotations;
using GemBox.Pdf.Content;
using GemBox.Pdf.Content.Text;
using GemBox.Pdf.Forms;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Rendering
{
	internal sealed class WpfRenderer
	{
		/// <summary>
		/// Converts PDF points, 72 per inch, into WPF device-independent units, 96 per inch; 72
		/// points become 96 units.
		/// </summary>
		private const double pdfToWpfScale = 96.0 / 72.0;

		private readonly WpfRendererContext context;

		/// <summary>
		/// Current origin in PDF space, set by SetState and saved and restored around each Draw.
		/// </summary>
		private PdfPoint areaLeftTop;
		private PdfMatrix pdfToWpfTransform;
		private PdfMatrix wpfToPdfTransform;
		/// <summary>
		/// Lazily computed WPF rect of the PDF unit square; Rect.Empty means it is not computed
		/// yet.
		/// </summary>
		private Rect bitmapSourceRect;
		/// <summary>
		/// One-shot flag: only the first area painted after the static Draw gets a white
		/// background.
		/// </summary>
		private bool drawDefaultBackground;

		private Rect BitmapSourceRect
		{
			get
			{
				if (bitmapSourceRect.IsEmpty)
				{
					// The unit square is the image placement space; the image element's transform,
					// pushed by DrawGroup, stretches it to the real size.
					PdfRect rect = new PdfRect(0, 0, 1, 1);
					bitmapSourceRect = ConvertRect(ref rect);
				}

				return bitmapSourceRect;
			}
		}

		internal WpfRenderer(WpfRendererContext context)
		{
			this.context = context;
		}

		public static void Draw(PdfPage page, DrawingContext drawingContext, WpfRendererContext context)
		{
			// Set before drawing and cleared afterwards, so the flag never outlasts this call even
			// if the instance Draw never consumes it.
			context.Renderer.drawDefaultBackground = context.DrawDefaultBackground;

			context.Renderer.Draw(new PdfContentKey(page, null, null, true), drawingContext, true);

			context.Renderer.drawDefaultBackground = false;
		}

		internal void Draw(PdfContentKey contentKey, DrawingContext drawingContext, bool drawToCurrentDrawingContext)
		{
			// The snapshot lets nested Draw calls from DrawKey change the origin without breaking
			// the caller's coordinate mapping.
			State stateSnapshot = SaveState();

			PdfMatrix transform = contentKey.Transform;
			PdfRectangle clip = contentKey.Area;

			// The area is moved by the key's transform first, so the new origin is the transformed
			// area's left and top (PDF top is the larger y).
			PdfRect rect = (PdfRect) clip;
			transform.Transform(ref rect);

			SetState(new PdfPoint(rect.Left, rect.Top));

			// A non-identity transform is handled by DrawKey, which pushes it and calls back into
			// Draw with the transform removed, so drawing itself always happens in this branch.
			if (transform.IsIdentity)
			{
				RectangleGeometry rectangleGeometry = ConvertRectGeometry(ref rect);
				using (PushClip(drawingContext, rectangleGeometry))
				{
					System.Windows.Media.Brush? backgroundBrush;
					// The flag is cleared on first use, so nested forms and annotations drawn
					// later get the transparent rectangle.
					if (this.drawDefaultBackground)
					{
						backgroundBrush = System.Windows.Media.Brushes.White;
						this.drawDefaultBackground = false;
					}
					else
					{
						backgroundBrush = System.Windows.Media.Brushes.Transparent;
					}

					drawingContext.DrawRectangle(backgroundBrush, null, rectangleGeometry.Rect);

					PdfRectangle renderingArea = contentKey.GetClip(context.OutputDevice);

					// A second clip is pushed only when the output device's rendering area differs
					// from the key's area; for null, PushClip pushes nothing.
					using (PushClip(drawingContext, !renderingArea.Equals(clip) ? ConvertRectangleGeometry(renderingArea) : null))
					{
						DrawGroup(contentKey.GetContent(), drawingContext);
					}

					// Annotations are drawn after the inner clip is popped, so only the area clip
					// limits them.
					var annotations = contentKey.Annotations;
					if (annotations != null)
					{
						foreach (PdfAnnotation annotation in annotations)
						{
							bool isVisible = annotation.IsVisible(context.OutputDevice, null,
								out bool useFormTransform, out PdfForm form, out PdfRectangle annotationClip, out PdfRectangle bbox);

							if (isVisible)
							{
								PdfMatrix rotationTransform = PdfMatrix.Identity;
								if (useFormTransform)
								{
									// For annotations that use the form transform on a rotated
									// page, the rotation turns about the annotation rectangle's
									// left-top corner.
									int pageRotation = PdfMatrix.GetNormalizedRotate(annotations.page.Rotate);
									if (pageRotation != 0)
									{
										rotationTransform.Rotate(pageRotation, annotationClip.Left, annotationClip.Top);
									}
								}

								// On screen, fields take a rotation from their appearance
								// orientation instead of the form's own matrix.
								PdfMatrix baseTransform = context.OutputDevice == OutputDevice.Screen && annotation is PdfField field
									? PdfMatrix.GetCounterclockwiseRotateTransform(field.Appearance.Orientation, annotationClip)
									: form.Transform;

								PdfMatrix transform2 = PdfAppearance.ComputeTransform(annotationClip, bbox, ref baseTransform);

								// The two prepends put baseTransform ahead of transform2 and both
								// ahead of the rotation; matrix products do not commute, so
								// swapping them moves the appearance.
								rotationTransform.Prepend(ref transform2);
								rotationTransform.Prepend(ref baseTransform);

								DrawKey(new PdfContentKey(form, PdfContentFormatData.Initial, annotations.page, false),
									ref rotationTransform, drawingContext, false);
							}
						}
					}
				}
			}
			else
			{
				// The key is stripped of its transform and the transform is passed separately, so
				// the recursive Draw sees an identity key.
				DrawKey(contentKey.WithoutTransform(), ref transform, drawingContext, drawToCurrentDrawingContext);
			}

			RestoreState(ref stateSnapshot);
		}

		/// <summary>
		/// Each element first sets its transform, which is pushed only when it differs from the one
		/// already pushed, and then draws; clips returned by text or path stay in effect for the
		/// group's later elements until the context is disposed.
		/// </summary>
		private void DrawGroup(PdfContentGroup contentGroup, DrawingContext drawingContext)
		{
			using (PdfContentGroupContext pdfContentGroupContext = new PdfContentGroupContext(this, drawingContext))
			{
				foreach (PdfContentElement element in contentGroup.Elements)
				{
					switch (element.ElementType)
					{
						case PdfContentElementType.Text:
							var textContent = (PdfTextContent) element;

							// Text geometry is pushed as a clip whenever DrawText returns it,
							// which happens only when the text applies a clip.
							pdfContentGroupContext.SetTransform(textContent);

                            DrawText(textContent, drawingContext, out Geometry? geometry);

                            if (geometry != null)
                            {
                                pdfContentGroupContext.PushClip(geometry);
                            }

                            break;

						case PdfContentElementType.Path:
							var pathContent = (PdfPathContent) element;

							pdfContentGroupContext.SetTransform(pathContent);

                            DrawPath(pathContent, drawingContext, out geometry);

                            // Path clips are pushed only when ShouldClip decides the clip can
                            // affect later content.
                            if (geometry != null && ShouldClip(pathContent))
                            {
                                pdfContentGroupContext.PushClip(geometry);
                            }

                            break;

						case PdfContentElementType.Image:
							var imageContent = (PdfImageContent) element;

							pdfContentGroupContext.SetTransform(imageContent);

							DrawImage(imageContent, drawingContext);
							break;

						case PdfContentElementType.Form:
							var formContent = (PdfFormContent) element;

							pdfContentGroupContext.SetTransform(formContent);

							DrawForm(formContent, drawingContext);
							break;

						case PdfContentElementType.Shading:
							var shadingContent = (PdfShadingContent) element;

							pdfContentGroupContext.SetTransform(shadingContent);

							DrawShading(shadingContent, drawingContext);
							break;

						case PdfContentElementType.Group:
							var groupContent = (PdfContentGroup) element;

							pdfContentGroupContext.SetTransform(groupContent);

							DrawGroup(groupContent, drawingContext);
							break;

						// Marked-content elements paint nothing.
						case PdfContentElementType.Mark:
							break;
					}
				}
			}
		}

		private void DrawText(PdfTextContent textContent, DrawingContext drawingContext, out Geometry? clipGeometry)
		{
			clipGeometry = null;
			Brush? brush = context.GetBrush(textContent);
			// No pen is used when bold is simulated.
			Pen? pen = textContent.formatData.IsBoldSimulated ? null : context.GetPen(textContent);

			bool clipIsApplied = textContent.ClipIsApplied;

			// Text with no fill, no stroke and no clip is skipped without building a glyph run.
			if (brush != null || pen != null || clipIsApplied)
			{
				var textFormatData = textContent.formatData.Text;
				double size = textFormatData.Size;
				double scaledSize = size * textFormatData.HorizontalScaling;

				PdfEncodedContentString encodedText = textContent.EncodedText;
				double initialPositionAdjustment = encodedText.InitialPositionAdjustment;
				if (initialPositionAdjustment != 0)
				{
					// The adjustment is in thousandths of text space and a positive value moves
					// left; for example -250 with size 12 and horizontal scaling 1 gives
					// -(-250)/1000*12 = 3.
					initialPositionAdjustment = (-initialPositionAdjustment / 1000) * scaledSize;
				}

				PdfMatrix transform = new PdfMatrix(scaledSize, 0, 0, size, initialPositionAdjustment, textFormatData.Rise);
				transform.Append(ref textContent.textTransform);

				// When the matrix reports simulated oblique, its shear terms are dropped and only
				// scale and offset are kept.
				if (transform.IsObliqueSimulated)
				{
					transform = new PdfMatrix(transform.m11, 0, 0, transform.m22, transform.offsetX, transform.offsetY);
				}

				// If the matrix cannot be split into a size and a position, nothing is drawn and
				// clipGeometry stays null.
				if (!transform.DecomposeTextTransform(out size, out PdfPoint positionRef))
					return;

				var glyphRun = context.GlyphRunBuilder.CreateGlyphRun(textContent, pdfToWpfScale * size, ConvertPoint(positionRef), pdfToWpfScale);
				if (glyphRun == null)
					return;

				Geometry? geometry = null;

				using (PushTransform(drawingContext, ref transform, out System.Windows.Media.Transform? wpfTransform))
				{
					if (brush != null)
					{
						drawingContext.DrawGlyphRun(brush, glyphRun);
					}

					if (pen != null || clipIsApplied)
					{
						// BuildGeometry returns glyph outlines without the pushed transform, so
						// the same WPF transform is folded into the geometry. This lets it be
						// stroked and used as a clip after the push is popped.
						geometry = TransformGeometry(glyphRun.BuildGeometry(), wpfTransform);
					}
				}

				if (pen != null)
				{
					drawingContext.DrawGeometry(null, pen, geometry);
				}

                if (clipIsApplied)
                {
                    clipGeometry = geometry;
                }
			}
		}

		private void DrawPath(PdfPathContent pathContent, DrawingContext drawingContext, out Geometry? clipGeometry)
		{
			Brush? brush = context.GetBrush(pathContent);
			Pen? pen = context.GetPen(pathContent);

			if (brush != null || pen != null)
			{
				// Figures are filled only when a brush exists and segments stroked only when a pen
				// exists, so one geometry serves both calls.
				Geometry? geometry = ConvertGeometry(pathContent.Subpaths, pathContent.FillRule, brush != null, pen != null);
				drawingContext.DrawGeometry(brush, pen, geometry);

				if (pathContent.ClipIsApplied)
				{
					// The drawn geometry is reused as the clip only when it is filled and uses the
					// same rule; a stroke-only geometry has unfilled figures and cannot act as a
					// clip region.
					if (brush != null && pathContent.ClipRule == pathContent.FillRule)
					{
						clipGeometry = geometry;
					}
					else
					{
						// Clip geometry is always filled and never stroked, and follows the clip
						// rule.
						clipGeometry = ConvertGeometry(pathContent.Subpaths, pathContent.ClipRule, true, false);
					}
				}
				else
				{
					clipGeometry = null;
				}
			}
			else
			{
				clipGeometry = pathContent.ClipIsApplied ? ConvertGeometry(pathContent.Subpaths, pathContent.ClipRule, true, false) : null;
			}
		}

		private void DrawImage(PdfImageContent imageContent, DrawingContext drawingContext)
		{
			var bitmapSource = context.GetBitmapSource(imageContent);
			if (bitmapSource == null)
				return;

			// Opacity is pushed only when it is not 1.
			using (PushOpacity(drawingContext, imageContent.FillOpacity))
			{
				drawingContext.DrawImage(bitmapSource, BitmapSourceRect);
			}
		}

		private void DrawForm(PdfFormContent formContent, DrawingContext drawingContext)
		{
			if (formContent.IsContentChanged(out bool isFlattened))
			{
					if (isFlattened)
					{
						// The static lambda gets renderer and drawing context through the tuple
						// argument, so it captures nothing.
						formContent.WriteFlattenedContent(static (contentGroup, rendererAndContext) =>
							rendererAndContext.Item1.DrawGroup(contentGroup, rendererAndContext.Item2), (this, drawingContext));

						return;
					}
			}
				else
				{
					PdfForm? form = formContent.Form;
					if (form == null) return;
					// Forms with no form or an empty bounding box are skipped.
					if (form.BoundingBox.IsEmpty) return;

					PdfMatrix transform = form.Transform;

					// Format data comes from the cached helper, so the key carries the state in
					// effect where the form is used.
					PdfContentKey contentKey = new PdfContentKey(formContent.Form, PdfFormatHelper.GetCachedFormatData(formContent, ref formContent.formatData), formContent, false);
					DrawKey(contentKey, ref transform, drawingContext);
				}
		}

		private void DrawShading(PdfShadingContent shadingContent, DrawingContext drawingContext)
		{
            // Not supported with WPF.
		}

		private void DrawKey(PdfContentKey contentKey, ref PdfMatrix transform, DrawingContext drawingContext, bool drawToCurrentDrawingContext = false)
		{
            PdfRect rect = (PdfRect) contentKey.Area;

            using (PushTransform(drawingContext, ref transform, out System.Windows.Media.Transform? _))
            {
                // With DrawFormAsImage set, nested keys are painted as an image drawing fitted to
                // the area's WPF rect. Keys drawn to the current context are always drawn in
                // place.
                if (context.DrawFormAsImage && !drawToCurrentDrawingContext)
				{
					var imageDrawing = context.GetDrawingImage(contentKey);

					var rectWpf = ConvertRect(ref rect);
					drawingContext.DrawImage(imageDrawing, rectWpf);
				}
				else
				{
					// Nested content uses its own origin at its area's top-left, so this
					// translation moves it back. For example, current origin (0,792) and area
					// left-top (100,500) give a PDF translation of (100,-292), which becomes a WPF
					// offset of about (133.33, 389.33).
					PdfMatrix areaTranslate = PdfMatrix.CreateTranslation(rect.Left - this.areaLeftTop.X, rect.Top - this.areaLeftTop.Y);

					using (PushTransform(drawingContext, ref areaTranslate, out System.Windows.Media.Transform? _))
					{
						if (drawToCurrentDrawingContext)
						{
							// Passing false stops the recursive Draw from taking this path again,
							// and Draw resets the origin to this key's area.
							this.Draw(contentKey, drawingContext, false);
						}
						else
						{
							var imageDrawing = context.GetDrawingImage(contentKey);
							drawingContext.DrawDrawing(imageDrawing.Drawing);
						}
					}
				}
            }
		}

		private static double ConvertFontSize(double value) => pdfToWpfScale * value;
		/// <summary>
		/// Zero, negative and NaN widths all fail value &gt; 0 and become 1; a width of 0.75
		/// becomes 1.0.
		/// </summary>
		internal static double ConvertPenThickness(double value) => !(value > 0) ? 1 : pdfToWpfScale * value;

		private System.Windows.Point ConvertPoint(PdfPoint point)
		{
			point = pdfToWpfTransform.Transform(point);
			return new System.Windows.Point(point.X, point.Y);
		}

		private Rect ConvertRect(ref PdfRect rect)
		{
			pdfToWpfTransform.Transform(ref rect);
			// After the y flip, the rect's Bottom is passed as WPF's top edge, since WPF y grows
			// downward.
			return new Rect(rect.Left, rect.Bottom, rect.Width, rect.Height);
		}

		/// <summary>
		/// Wraps a PDF-space matrix between the WPF-to-PDF and PDF-to-WPF matrices, so a WPF point
		/// goes to PDF, is transformed there, and comes back to WPF.
		/// </summary>
		private System.Windows.Media.Transform ConvertTransform(ref PdfMatrix transform)
		{
			PdfMatrix pdfTransform = wpfToPdfTransform;
			pdfTransform.Append(ref transform);
			pdfTransform.Append(ref pdfToWpfTransform);

			MatrixTransform matrixTransform = new MatrixTransform(pdfTransform.M11, pdfTransform.M12, pdfTransform.M21, pdfTransform.M22,
				pdfTransform.OffsetX, pdfTransform.OffsetY);
			matrixTransform.Freeze();

			return matrixTransform;
		}

		private RectangleGeometry ConvertRectGeometry(ref PdfRect rect)
		{
			RectangleGeometry geometry = new RectangleGeometry(ConvertRect(ref rect));
			geometry.Freeze();

			return geometry;
		}

		private RectangleGeometry ConvertRectangleGeometry(PdfRectangle rectangle)
		{
			PdfRect rect = (PdfRect) rectangle;
			return ConvertRectGeometry(ref rect);
		}

		private Geometry ConvertGeometry(PdfSubpathCollection subpaths, PdfFillRule fillRule, bool isFilled, bool isStroked)
		{
			StreamGeometry geometry = new StreamGeometry();
			// Nonzero maps to Nonzero; any other PDF rule maps to EvenOdd.
			geometry.FillRule = fillRule == PdfFillRule.NonZero ? System.Windows.Media.FillRule.Nonzero : System.Windows.Media.FillRule.EvenOdd;

			using (var context = geometry.Open())
			{
				for (int i = 0; i < subpaths.Count; i++)
				{
					var subpath = subpaths[i];
					// Every figure is closed or open as its subpath is, and filled only when
					// isFilled is set.
					context.BeginFigure(ConvertPoint(subpath.StartPoint), isFilled, subpath.IsClosed);

					var segments = subpath.Segments;
					for (int j = 0; j < segments.Count; j++)
					{
						var segment = segments[j];
						if (segment.IsCurve)
						{
							// Segments are stroked only when isStroked is set; smooth joins are
							// always off.
							context.BezierTo(ConvertPoint(segment.ControlPoint1), ConvertPoint(segment.ControlPoint2), ConvertPoint(segment.EndPoint),
								isStroked, false);
						}
						else
						{
							context.LineTo(ConvertPoint(segment.EndPoint), isStroked, false);
						}
					}
				}
			}

			geometry.Freeze();

			return geometry;
		}

		private State SaveState() => new State(areaLeftTop, pdfToWpfTransform, wpfToPdfTransform, bitmapSourceRect);

		private void SetState(PdfPoint areaLeftTop)
		{
			this.areaLeftTop = areaLeftTop;

			// Scales by 96/72, flips y, and shifts so the origin point maps to WPF (0,0); with an
			// origin of (0,792), the PDF point (0,792) lands at (0,0) and (0,0) lands at (0,1056).
			PdfMatrix pdfToWpfTransform = new PdfMatrix(pdfToWpfScale, 0, 0, -pdfToWpfScale, -pdfToWpfScale * this.areaLeftTop.X, pdfToWpfScale * this.areaLeftTop.Y);
			this.pdfToWpfTransform = pdfToWpfTransform;
			pdfToWpfTransform.Invert();
			this.wpfToPdfTransform = pdfToWpfTransform;

			// The cached unit-square rect depends on the transform, so it is cleared here for
			// BitmapSourceRect to recompute.
			this.bitmapSourceRect = System.Windows.Rect.Empty;
		}

		private void RestoreState(ref State state)
		{
			areaLeftTop = state.areaLeftTop;
			pdfToWpfTransform = state.pdfToWpfTransform;
			wpfToPdfTransform = state.wpfToPdfTransform;
			bitmapSourceRect = state.bitmapSourceRect;
		}

		/// <summary>
		/// Snapshot of every field that SetState changes; drawDefaultBackground is not part of it.
		/// </summary>
		private readonly struct State
		{
			internal readonly PdfPoint areaLeftTop;
			internal readonly PdfMatrix pdfToWpfTransform;
			internal readonly PdfMatrix wpfToPdfTransform;
			internal readonly Rect bitmapSourceRect;

			internal State(PdfPoint areaLeftTop, PdfMatrix pdfToWpfTransform, PdfMatrix wpfToPdfTransform, Rect bitmapSourceRect)
			{
				this.areaLeftTop = areaLeftTop;
				this.pdfToWpfTransform = pdfToWpfTransform;
				this.wpfToPdfTransform = wpfToPdfTransform;
				this.bitmapSourceRect = bitmapSourceRect;
			}
		}

		/// <summary>
		/// For an identity matrix nothing is pushed and wpfTransform is null; otherwise the
		/// converted transform is pushed and returned so callers can apply it to geometry.
		/// </summary>
		private Popper PushTransform(DrawingContext drawingContext, ref PdfMatrix transform, out System.Windows.Media.Transform? wpfTransform)
		{
			if (transform.IsIdentity)
			{
				wpfTransform = null;
				return new Popper();
			}

			drawingContext.PushTransform(wpfTransform = ConvertTransform(ref transform));

			return new Popper(drawingContext);
		}

		/// <summary>
		/// A default Popper has a null context and pops nothing, so helpers can return one whether
		/// or not they pushed; a Popper made with a context pops exactly one entry.
		/// </summary>
		private readonly struct Popper : IDisposable
		{
			private readonly DrawingContext drawingContext;

			internal Popper(DrawingContext drawingContext) => this.drawingContext = drawingContext;

			public void Dispose()
			{
				if (this.drawingContext != null)
				{
					drawingContext.Pop();
				}
			}
		}

		private static Popper PushOpacity(DrawingContext drawingContext, double opacity)
		{
			if (opacity != 1)
			{
				drawingContext.PushOpacity(opacity);

				return new Popper(drawingContext);
			}

			return new Popper();
		}

		private static Popper PushClip(DrawingContext drawingContext, Geometry? clipGeometry)
		{
			if (clipGeometry == null)
			{
				return new Popper();
			}

			drawingContext.PushClip(clipGeometry);

			return new Popper(drawingContext);
		}

		/// <summary>
		/// Keeps the drawing stack as clips below one element transform. This lets SetTransform
		/// replace the transform by popping only the top entry, while clips stay until Dispose.
		/// </summary>
		private struct PdfContentGroupContext : IDisposable
		{
			private readonly WpfRenderer transformConverter;
			private readonly DrawingContext drawingContext;
			private bool isTransformPushed;
			private PdfMatrix pushedTransform;
			private System.Windows.Media.Transform? pushedWpfTransform;
			private int pushClipCount;

			internal PdfContentGroupContext(WpfRenderer transformConverter, DrawingContext drawingContext)
			{
				this.transformConverter = transformConverter;
				this.drawingContext = drawingContext;
				this.isTransformPushed = false;
				this.pushedTransform = default;
				this.pushedWpfTransform = null;
				this.pushClipCount = 0;
			}

			public void SetTransform(PdfVisualContentElement element)
			{
				if (isTransformPushed)
				{
					// A different matrix replaces the pushed one; an identity matrix leaves
					// nothing pushed.
					if (!pushedTransform.Equals(ref element.transform))
					{
						drawingContext.Pop();
						pushedTransform = element.transform;
						if (pushedTransform.IsIdentity)
						{
							pushedWpfTransform = null;
							isTransformPushed = false;
						}
						else
						{
							drawingContext.PushTransform(pushedWpfTransform = transformConverter.ConvertTransform(ref pushedTransform));
						}
					}
				}
				else
				{
					pushedTransform = element.transform;

					if (!pushedTransform.IsIdentity)
					{
						drawingContext.PushTransform(pushedWpfTransform = transformConverter.ConvertTransform(ref pushedTransform));
						isTransformPushed = true;
					}
				}
			}

			public void PushClip(System.Windows.Media.Geometry clipGeometry)
			{
				if (isTransformPushed)
				{
					// The transform is popped so the clip can go below it, so the clip geometry is
					// pre-transformed into the outer space. The same transform is then pushed
					// again on top.
					drawingContext.Pop();

					drawingContext.PushClip(TransformGeometry(clipGeometry, pushedWpfTransform));
					drawingContext.PushTransform(pushedWpfTransform);
				}
				else
				{
					drawingContext.PushClip(clipGeometry);
				}

				pushClipCount++;
			}

			public void Dispose()
			{
				// The transform sits on top, so it is popped before the clips.
				if (isTransformPushed)
				{
					drawingContext.Pop();
				}

				while (pushClipCount > 0)
				{
					drawingContext.Pop();
					pushClipCount--;
				}
			}
		}

		/// <summary>
		/// Returns false only when the single-subpath clip has no following element, or its one
		/// following element is the last one: unstroked text in a known font, holding a single code
		/// (1 byte for a simple font, else up to 2), whose bounds lie inside the clip's bounds.
		/// </summary>
		private static bool ShouldClip(PdfPathContent clippingPath)
		{
			// More than one subpath always clips.
			if (clippingPath.Subpaths.Count > 1)
				return true;

			PdfContentElement? next = clippingPath.Next;
			if (next == null)
				return false;

			// More than one following element always clips.
			if (next.Next != null)
				return true;

			if (next.ElementType != PdfContentElementType.Text)
				return true;

			var text = (PdfTextContent) next;
			if (text.StrokeIsApplied)
				return true;

			PdfBasicFont? basicFont = text.formatData.Text.Font;
			PdfBasicObject span = text.EncodedText.ValueOrEmpty;

			if (basicFont == null || span.ObjectType != PdfBasicObjectType.String || ((PdfString) span).Length > (basicFont.IsSimple ? 1 : 2))
				return true;

			PdfQuad clipQuad = clippingPath.RenderBounds;
			PdfQuad textQuad = text.RenderBounds;

			return textQuad.Left < clipQuad.Left || textQuad.Bottom < clipQuad.Bottom || textQuad.Right > clipQuad.Right ||
				textQuad.Top > clipQuad.Top;
		}

		private static Geometry TransformGeometry(Geometry geometry, System.Windows.Media.Transform? transform)
		{
			// With a transform, the geometry is wrapped in a GeometryGroup carrying it. Either
			// way, the result is frozen.
			if (transform != null)
			{
				GeometryGroup geometryGroup = new GeometryGroup();
				geometryGroup.Children.Add(geometry);
				geometryGroup.Transform = transform;

				geometry = geometryGroup;
			}

			geometry.Freeze();
			return geometry;
		}
	}
}
