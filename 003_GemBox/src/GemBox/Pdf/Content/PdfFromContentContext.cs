/*
 * Turns a stream of PDF content operators into a tree of content elements. Operators that change
 * state update the current format data, the transform, or the text and path fields. Painting
 * operators turn that state into path, text, image, shading, form and mark elements. Each save
 * opens a group that is pushed on the interpreter stack; the matching restore pops it and puts
 * back the saved format data. Path operators collect subpaths until a painting operator ends the
 * path, and clip operators only record a rule and mode for that painting operator to use.
 */
using GemBox.Pdf.Content.Colors;
using GemBox.Pdf.Content.Marked;
using GemBox.Pdf.Content.Patterns;
using GemBox.Pdf.Content.Text;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Objects.IO.Serialization;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace GemBox.Pdf.Content
{
	internal sealed class PdfFromContentContext : PdfContentInterpreter, IPdfContentContext, IDisposable
	{
		/// <summary>
		/// Text matrix: where the next shown string starts. Kerning displacements advance it
		/// directly, and the previous string's width is added only when the next string is
		/// appended.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfMatrix textTransform;

		/// <summary>
		/// Text line matrix: the start of the current line. Line-moving operators translate it and
		/// then copy it into textTransform, so each move is relative to the line start rather than
		/// to the end of the last string.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfMatrix textLineTransform;

		/// <summary>
		/// True when textTransform already holds the position of the next string. False after a
		/// string is appended, which means that string's advance must still be added before the
		/// next one is placed.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool isTextTransformSet;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool isDisposed;

		/// <summary>
		/// Subpaths finished so far in the path being built. It is null outside a path object,
		/// which is how BeginSubpath recognises the first subpath of a path.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private List<PdfSubpath> currentSubpaths;

		/// <summary>
		/// Subpath that currently receives segments; it joins currentSubpaths only once it has
		/// output.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfSubpath currentSubpath;

		/// <summary>
		/// Set to even-odd only by IntersectClippingPathEvenOdd, and set back to nonzero after
		/// every painting operator.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfFillRule currentPathClipRule;

		/// <summary>
		/// Holds Clip between a clip operator and the next painting operator, then is reset, so a
		/// clip affects only that one path.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfRenderingModes currentPathRenderingModes;

		internal PdfFromContentContext(PdfDocument document, PdfContentFormatData formatData,
			PdfContentElementCollection elements) : base(document, formatData, elements)
		{
		}

		#region Graphics-state operators

		/// <summary>
		/// These state setters only change format data through PdfFormatHelper; none of them adds
		/// an element.
		/// </summary>
		public void SetLineWidth(double lineWidth) => PdfFormatHelper.SetStrokeWidth(this, lineWidth, indirect: true);
		public void SetLineCap(PdfLineCap lineCap) => PdfFormatHelper.SetStrokeLineCap(this, lineCap, indirect: true);
		public void SetLineJoin(PdfLineJoin lineJoin) => PdfFormatHelper.SetStrokeLineJoin(this, lineJoin, indirect: true);
		public void SetLineMiterLimit(double miterLimit) => PdfFormatHelper.SetStrokeMiterLimit(this, miterLimit, indirect: true);
		public void SetLineDashPattern(PdfLineDashPattern dashPattern) => PdfFormatHelper.SetStrokeDashPattern(this, dashPattern, indirect: true);
		public void SetColorRenderingIntent(PdfColorRenderingIntent intent) => PdfFormatHelper.SetDeviceIndependentRenderingIntent(this, intent, indirect: true);
		public void SetLineFlatness(double flatness) => PdfFormatHelper.SetDeviceDependentFlatness(this, flatness, indirect: true);

		public void SetGraphicsState(PdfGraphicsState state)
		{
			PdfFormatHelper.SetGraphicsStateEntries(this, state);
		}

		/// <summary>
		/// Stores a snapshot of the current format data and transform in a new group, then pushes
		/// the group so the matching restore can find it.
		/// </summary>
		public void SaveGraphicsState()
		{
			var group = elements.AddGroup(this.FormatData);
			group.transform = transform;
			this.Push(group);
		}

		/// <summary>
		/// Pops the group of the matching save and takes back its format data, so settings changed
		/// between the save and restore stop applying. A group left with no elements is removed, so
		/// "q 1 0 0 RG Q" leaves no trace.
		/// </summary>
		public void RestoreGraphicsState()
		{
			PdfContentGroup group = this.Pop();
			formatData = group.formatData;

			group.Elements.ResetVersion();
			if (group.Elements.Count == 0)
				elements.Remove(group);
		}

		public void ConcatTransform(double m11, double m12, double m21, double m22, double offsetX, double offsetY)
		{
			// The new matrix is prepended, so it acts inside the coordinate system set up by
			// earlier transforms. For example, translating by (100, 0) and then scaling by 2 maps
			// the point (1, 1) to (102, 2).
			var matrix = new PdfMatrix(m11, m12, m21, m22, offsetX, offsetY);
			transform.Prepend(ref matrix);
		}

		#endregion

		#region Path-construction operators

		/// <summary>
		/// The first call in a path switches the state to PathObject and creates the list. Later
		/// calls finish the previous subpath, so a move after other segments starts a new subpath.
		/// </summary>
		private void BeginSubpath()
		{
			if (currentSubpaths == null)
			{
				contextState = PdfContentContextState.PathObject;
				currentSubpaths = new List<PdfSubpath>();
			}
			else
			{
				EndSubpath();
			}
		}

		private void EndSubpath()
		{
			// A subpath with no output, such as a lone move, is dropped here.
			if (currentSubpath.HasOutput)
				currentSubpaths.Add(currentSubpath);
		}

		public void BeginSubpath(PdfPoint startPoint)
		{
			this.BeginSubpath();

			currentSubpath = new PdfSubpath
			{
				StartPoint = startPoint
			};
		}

		public void AppendLine(PdfPoint endPoint) => currentSubpath.Segments.Add(new PdfLineSegment(endPoint));

		public void AppendBezier(PdfPoint controlPoint1, PdfPoint controlPoint2, PdfPoint endPoint)
			=> currentSubpath.Segments.Add(new PdfLineSegment(controlPoint1, controlPoint2, endPoint));

		/// <summary>
		/// The "v" form: the current end point serves as the first control point.
		/// </summary>
		public void AppendBezier1(PdfPoint controlPoint2, PdfPoint endPoint)
			=> currentSubpath.Segments.Add(new PdfLineSegment(currentSubpath.EndPoint, controlPoint2, endPoint));

		/// <summary>
		/// The "y" form: the end point is repeated as the second control point.
		/// </summary>
		public void AppendBezier2(PdfPoint controlPoint1, PdfPoint endPoint)
			=> currentSubpath.Segments.Add(new PdfLineSegment(controlPoint1, endPoint, endPoint));

		/// <summary>
		/// Closing finishes the subpath and starts a new one at the same start point. The current
		/// point returns there, so any segments appended next continue from it.
		/// </summary>
		public void CloseSubpath()
		{
			currentSubpath.IsClosed = true;
			EndSubpath();

			currentSubpath = new PdfSubpath
			{
				StartPoint = currentSubpath.StartPoint
			};
		}

		public void AppendRectangle(PdfPoint startPoint, double horizontalOffset, double verticalOffset)
		{
			this.BeginSubpath();
			// A rectangle is stored as its own complete subpath, added directly to the finished
			// list.
			currentSubpaths.Add(new PdfSubpath(startPoint, horizontalOffset, verticalOffset));

			// Start a new subpath with the same starting point, since it will be used if any other segments are added afterwards.
			currentSubpath = new PdfSubpath
			{
				StartPoint = startPoint
			};
		}

		#endregion

		#region Path-painting operators

		public void StrokePath() => this.EndPath(PdfRenderingModes.Stroke, PdfFillRule.NonzeroWindingNumber);

		/// <summary>
		/// The close-and-paint variants mark the current subpath closed before EndPath finishes it
		/// through EndSubpath.
		/// </summary>
		public void CloseStrokePath()
		{
			currentSubpath.IsClosed = true;
			this.EndPath(PdfRenderingModes.Stroke, PdfFillRule.NonzeroWindingNumber);
		}

		public void FillPath() => this.EndPath(PdfRenderingModes.Fill, PdfFillRule.NonzeroWindingNumber);

		[Obsolete("Use FillPath instead.")]
		public void FillPathObsolete() => this.EndPath(PdfRenderingModes.Fill, PdfFillRule.NonzeroWindingNumber);

		public void FillPathEvenOdd() => this.EndPath(PdfRenderingModes.Fill, PdfFillRule.EvenOdd);

		public void FillStrokePath() => this.EndPath(PdfRenderingModes.Fill | PdfRenderingModes.Stroke, PdfFillRule.NonzeroWindingNumber);

		public void FillStrokePathEvenOdd() => this.EndPath(PdfRenderingModes.Fill | PdfRenderingModes.Stroke, PdfFillRule.EvenOdd);

		public void CloseFillStrokePath()
		{
			currentSubpath.IsClosed = true;
			this.EndPath(PdfRenderingModes.Fill | PdfRenderingModes.Stroke, PdfFillRule.NonzeroWindingNumber);
		}

		public void CloseFillStrokePathEvenOdd()
		{
			currentSubpath.IsClosed = true;
			this.EndPath(PdfRenderingModes.Fill | PdfRenderingModes.Stroke, PdfFillRule.EvenOdd);
		}

		public void EndPath() => this.EndPath(PdfRenderingModes.None);

		/// <summary>
		/// Finishes the current subpath, then reuses or creates a path element. When the last path
		/// renders identically (same format data, transform, modes, fill rule and clip rule), the
		/// new subpaths are merged into it. For example, "re f re f" with unchanged state gives one
		/// path holding two subpaths. All path state is then reset to the page level.
		/// </summary>
		private void EndPath(PdfRenderingModes renderingModes, PdfFillRule fillRule = PdfFillRule.NonzeroWindingNumber)
		{
			this.EndSubpath();

			if (currentSubpaths.Count > 0)
			{
				PdfContentFormatData formatData = this.FormatData;
				// Merging in the recorded clip mode means "W n" ends with Clip rather than None,
				// so it still produces a path element.
				renderingModes |= currentPathRenderingModes;

				PdfPathContent lastPath = elements.LastPath;
				// Comparing with true treats a missing last path as no match.
				if (lastPath?.EqualsRendering(formatData, ref transform, renderingModes, fillRule, currentPathClipRule) == true)
				{
					lastPath.Subpaths.AddRange(currentSubpaths);
				}
				else if (renderingModes != PdfRenderingModes.None)
				{
					var path = elements.AddPath(currentSubpaths, formatData, renderingModes, fillRule, currentPathClipRule);
					path.transform = transform;
				}
			}

			currentSubpaths = null;
			currentSubpath = null;
			currentPathClipRule = PdfFillRule.NonzeroWindingNumber;
			currentPathRenderingModes = PdfRenderingModes.None;
			contextState = PdfContentContextState.PageDescriptionLevel;
		}

		#endregion

		#region Clipping-path operators

		/// <summary>
		/// This only records the clip. It takes effect when the next painting operator reaches
		/// EndPath.
		/// </summary>
		public void IntersectClippingPath()
		{
			contextState = PdfContentContextState.ClippingPathObject;
			currentPathRenderingModes = PdfRenderingModes.Clip;
		}

		public void IntersectClippingPathEvenOdd()
		{
			contextState = PdfContentContextState.ClippingPathObject;
			currentPathClipRule = PdfFillRule.EvenOdd;
			currentPathRenderingModes = PdfRenderingModes.Clip;
		}

		#endregion

		#region Text-object operators

		public void BeginText()
		{
			// Both matrices start at identity and the position counts as set, so the first string
			// is placed at the origin of text space.
			contextState = PdfContentContextState.TextObject;
			textTransform = textLineTransform = PdfMatrix.Identity;
			isTextTransformSet = true;
		}

		public void EndText()
		{
			textTransform = textLineTransform = default;
			contextState = PdfContentContextState.PageDescriptionLevel;
		}

		public void SetTextCharacterSpacing(double charSpace) => PdfFormatHelper.SetTextCharacterSpacing(this, charSpace, indirect: true);
		public void SetTextWordSpacing(double wordSpace) => PdfFormatHelper.SetTextWordSpacing(this, wordSpace, indirect: true);
		/// <summary>
		/// The operand is a percentage, so 50 is stored as a scaling factor of 0.5.
		/// </summary>
		public void SetTextHorizontalScaling(double scale) => PdfFormatHelper.SetTextHorizontalScaling(this, scale / 100.0, indirect: true);
		public void SetTextLeading(double leading) => PdfFormatHelper.SetTextLeading(this, leading, indirect: true);
		public void SetTextFont(PdfBasicFont font, double size) => PdfFormatHelper.SetTextFont(this, font, size, indirect: true);
		public void SetTextRenderingMode(PdfRenderingMode render) => PdfFormatHelper.SetTextRenderingMode(this, render, indirect: true);
		public void SetTextRise(double rise) => PdfFormatHelper.SetTextRise(this, rise, indirect: true);

		// This method moves to the start of the next line, offset from the start of the current line by `currentLineOffset`,
		// for a usage of a graphics-state's leading parameter in this method, use `BeginTextLine()`.

		public void BeginTextLine(PdfPoint currentLineOffset)
		{
			// Translating the line matrix rather than the text matrix makes the offset relative to
			// the start of the line, not to where the last string ended.
			textLineTransform.Translate(currentLineOffset);

			textTransform = textLineTransform;
			isTextTransformSet = true;
		}

		public void BeginTextLineSetLeading(PdfPoint currentLineOffset)
		{
			// The leading becomes the negated vertical offset. An offset of (0, -14) gives a
			// leading of 14, so a later BeginTextLine also moves down by 14.
			PdfFormatHelper.SetTextLeading(this, -currentLineOffset.Y, indirect: true);
			textLineTransform.Translate(currentLineOffset);

			textTransform = textLineTransform;
			isTextTransformSet = true;
		}

		public void SetTextTransform(double m11, double m12, double m21, double m22, double offsetX, double offsetY)
		{
			textTransform = textLineTransform = new PdfMatrix(m11, m12, m21, m22, offsetX, offsetY);
			isTextTransformSet = true;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double TextLeading => formatData.Text.Leading;

		// This method moves to the start of the next line, offset from the start of the current line by `0, -leading`,
		// where `leading` is the leading parameter in the text state, for a user-specified lead, use `BeginTextLineSetLeading(point)`.
		public void BeginTextLine()
		{
			textLineTransform.TranslateVertical(-TextLeading);
			textTransform = textLineTransform;
			isTextTransformSet = true;
		}

		public void ShowText(PdfEncodedContentString @string) => this.AppendText(@string);

		public void ShowTextLine(PdfEncodedContentString @string)
		{
			// The string goes on the next line: the line moves down by the leading, then the
			// string is shown.
			textLineTransform.TranslateVertical(-TextLeading);
			textTransform = textLineTransform;
			isTextTransformSet = true;

			this.AppendText(@string);
		}

		public void ShowTextLine(double wordSpace, double charSpace, PdfEncodedContentString @string)
		{
			// Word and character spacing are set first, so the string shown on the new line
			// already uses them.
			PdfFormatHelper.SetTextWordSpacing(this, wordSpace, indirect: true);
			PdfFormatHelper.SetTextCharacterSpacing(this, charSpace, indirect: true);
			textLineTransform.TranslateVertical(-TextLeading);

			textTransform = textLineTransform;
			isTextTransformSet = true;

			this.AppendText(@string);
		}

		/// <summary>
		/// A plain string is shown as it is. An array becomes a single text element that keeps its
		/// kerning numbers, except for the lone-number case below. Any other object type shows
		/// nothing.
		/// </summary>
		public void ShowKernedText(PdfEncodedContentString @string)
		{
			PdfBasicObject value = @string.ValueOrEmpty;

			switch (value.ObjectType)
			{
				case PdfBasicObjectType.String:
					this.AppendText(@string);
					return;

				case PdfBasicObjectType.Array:
					PdfArray displacements = (PdfArray)value;

					// A kerning array with a single number is only a displacement and shows no
					// glyphs, so it moves the text position instead of adding an empty text
					// element. Example: -250 at size 12 gives 250 * 12 * 0.001 = 3 units.
					if (displacements.Count == 1 && displacements[0] is PdfNumber displacement)
					{
						PdfTextFormatData textData = formatData.Text;

						double width = -displacement.Value * textData.Size * 0.001;
						if (textData.Font.IsVerticalWritingMode)
						{
							textTransform.TranslateVertical(width);
						}
						else
						{
							// Horizontal scaling stretches only horizontal advances: 3 units at a
							// scaling of 0.5 move 1.5.
							width *= textData.HorizontalScaling;
							textTransform.TranslateHorizontal(width);
						}

						isTextTransformSet = true;
					}
					else
					{
						this.AppendText(@string);
					}
					return;
			}
		}

		/// <summary>
		/// Strings shown one after another without explicit positioning are placed end to end. Each
		/// starts where the previous text element's own encoded text and text format leave the text
		/// matrix.
		/// </summary>
		private void AppendText(PdfEncodedContentString value)
		{
			// An empty string adds no element and leaves the position and flag unchanged.
			if (value.IsEmpty)
				return;

			if (!isTextTransformSet)
			{
				PdfTextContent lastText = elements.LastText;
				lastText.EncodedText.AppendDisplacement(ref textTransform, in lastText.formatData.Text);
				isTextTransformSet = true;
			}

			var text = elements.AddText(value, this.FormatData);
			text.transform = transform;
			text.textTransform = textTransform;
			// Clearing the flag makes the next string first add this string's advance.
			isTextTransformSet = false;
		}

		#endregion

		#region Type 3 font operators

		/// <summary>
		/// The glyph-width operators add no element; they only return the state to the page level.
		/// </summary>
		public void SetGlyphWidth(PdfPoint displacement) => contextState = PdfContentContextState.PageDescriptionLevel;

		public void SetGlyphWidth(PdfPoint displacement, PdfPoint lowerLeft, PdfPoint upperRight) => contextState = PdfContentContextState.PageDescriptionLevel;

		#endregion

		#region Color operators

		public void SetLineColorSpace(PdfColorSpace colorSpace) => PdfFormatHelper.SetStrokeColorSpace(this, colorSpace, indirect: true);

		public void SetFillColorSpace(PdfColorSpace colorSpace) => PdfFormatHelper.SetFillColorSpace(this, colorSpace, indirect: true);

		/// <summary>
		/// The value is given in the current color space. The pattern overloads also pass the
		/// pattern, which a Pattern color space needs.
		/// </summary>
		public void SetLineColor(IList<double> value) => PdfFormatHelper.SetStrokeColorValue(this, PdfColorValue.Create(value, null), indirect: true);

		public void SetLineColor(IList<double> value, PdfPattern pattern) => PdfFormatHelper.SetStrokeColorValue(this, PdfColorValue.Create(value, pattern), indirect: true);

		public void SetFillColor(IList<double> value) => PdfFormatHelper.SetFillColorValue(this, PdfColorValue.Create(value, null), indirect: true);

		public void SetFillColor(IList<double> value, PdfPattern pattern) => PdfFormatHelper.SetFillColorValue(this, PdfColorValue.Create(value, pattern), indirect: true);

		/// <summary>
		/// The gray, RGB and CMYK forms set both a device color space and the value at once.
		/// </summary>
		public void SetLineColor(double gray) => PdfFormatHelper.SetStrokeColor(this, new PdfColor(PdfDeviceGrayColorSpace.Instance, new PdfColorValue1(gray)), indirect: true);

		public void SetFillColor(double gray) => PdfFormatHelper.SetFillColor(this, new PdfColor(PdfDeviceGrayColorSpace.Instance, new PdfColorValue1(gray)), indirect: true);

		public void SetLineColor(double r, double g, double b) => PdfFormatHelper.SetStrokeColor(this, new PdfColor(PdfDeviceRGBColorSpace.Instance, new PdfColorValue3(r, g, b)), indirect: true);

		public void SetFillColor(double r, double g, double b) => PdfFormatHelper.SetFillColor(this, new PdfColor(PdfDeviceRGBColorSpace.Instance, new PdfColorValue3(r, g, b)), indirect: true);

		public void SetLineColor(double c, double m, double y, double k) => PdfFormatHelper.SetStrokeColor(this, new PdfColor(PdfDeviceCMYKColorSpace.Instance, new PdfColorValue4(c, m, y, k)), indirect: true);

		public void SetFillColor(double c, double m, double y, double k) => PdfFormatHelper.SetFillColor(this, new PdfColor(PdfDeviceCMYKColorSpace.Instance, new PdfColorValue4(c, m, y, k)), indirect: true);

		#endregion

		#region Shading operator

		public void Paint(PdfShading shading)
		{
			var shadingContent = elements.AddShading(shading, this.FormatData);
			shadingContent.transform = transform;
		}

		#endregion

		#region Inline-image operators

		public void PaintInline(PdfImage image)
		{
			// An inline image is made read-only before it is added as an element.
			image.SetReadOnly();
			var imageContent = elements.AddImage(image, this.FormatData, inline: true);
			imageContent.transform = transform;
		}

		#endregion

		#region XObject operator

		public void Paint(PdfExternalObject externalObject)
		{
			// Any external object whose subtype is not Image is added as a form element.
			if (externalObject.Subtype == PdfObjectType.Image)
			{
				var imageContent = elements.AddImage((PdfImage)externalObject, this.FormatData, inline: false);
				imageContent.transform = transform;
			}
			else
			{
				var formContent = elements.AddForm(externalObject, this.FormatData);
				formContent.transform = transform;
			}
		}

		#endregion

		#region Marked-content operators

		/// <summary>
		/// Marked-content operators become mark elements in the current collection. An end marker
		/// is also a mark element, not a closing group.
		/// </summary>
		public void MarkContentPoint(PdfContentMarkTag tag) => elements.AddMark(PdfContentMarkType.Point).tag = tag;

		public void MarkContentPoint(PdfContentMarkTag tag, PdfContentMarkProperties properties)
		{
			var mark = elements.AddMark(PdfContentMarkType.Point);
			mark.tag = tag;
			mark.properties = GetMarkedContentProperties(properties);
		}

		public void BeginMarkedContent(PdfContentMarkTag tag) => elements.AddMark(PdfContentMarkType.Start).tag = tag;

		public void BeginMarkedContent(PdfContentMarkTag tag, PdfContentMarkProperties properties)
		{
			var mark = elements.AddMark(PdfContentMarkType.Start);
			mark.tag = tag;
			mark.properties = GetMarkedContentProperties(properties);
		}

		public void EndMarkedContent() => elements.AddMark(PdfContentMarkType.End);

		/// <summary>
		/// Properties given inline as a dictionary are made read-only. Properties that are the
		/// value of an indirect object, or are not a dictionary, are returned unchanged.
		/// </summary>
		private static PdfContentMarkProperties GetMarkedContentProperties(PdfContentMarkProperties properties)
		{
			if (properties.source.ObjectType == PdfBasicObjectType.Dictionary && !properties.source.IsValueOfIndirect)
				properties.SetReadOnly();

			return properties;
		}

		#endregion

		#region Compatibility-section operators

		/// <summary>
		/// Compatibility sections have no effect on the elements built.
		/// </summary>
		public void BeginCompatibilitySection()
		{
		}

		public void EndCompatibilitySection()
		{
		}

		#endregion

		#region IPdfContentContext implementation

		public PdfStreamLineInfo LineInfo
		{
			get
			{
				PdfStreamLineInfoRequestedEventArgs eventArgs = null;
				// Because of the null-conditional call, the event arguments are created only when
				// there is a subscriber. Without one, eventArgs stays null and LineInfo returns
				// null.
				LineInfoRequested?.Invoke(this, eventArgs = new PdfStreamLineInfoRequestedEventArgs());
				return eventArgs?.LineInfo;
			}
		}

		public event EventHandler<PdfStreamLineInfoRequestedEventArgs> LineInfoRequested;

		public event EventHandler DisposeRequested;

		#endregion

		#region IPdfContentContentHandler implementation

		/// <summary>
		/// Invalid operations, unknown operators, stream breaks and comments are ignored and add no
		/// elements.
		/// </summary>
		public void InvalidOperation(PdfBasicContentOperation operation, PdfInvalidContentOperationInfo details)
		{
		}

		public void UnknownOperation(string @operator, PdfBasicContentOperandList operands)
		{
		}

		public void BreakStream()
		{
		}

		public void Comment(string comment)
		{
		}

		#endregion

		#region IDisposable implementation

		public void Dispose()
		{
			// A repeated Dispose returns at once, so groups are not restored twice and
			// DisposeRequested is raised only once.
			if (isDisposed)
				return;
			isDisposed = true;

			// Restores every save still open, innermost first, until the collection has no parent.
			// This closes unbalanced saves and removes empty groups before DisposeRequested is
			// raised.
			while (elements.parent.collection != null)
				this.RestoreGraphicsState();

			elements.ResetVersion();
			DisposeRequested?.Invoke(this, EventArgs.Empty);
		}

		#endregion
	}
}
