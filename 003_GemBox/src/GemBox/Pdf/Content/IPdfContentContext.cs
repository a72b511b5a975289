/*
 * Receives the operations of a PDF content stream as typed calls, with one method or overload
 * group per operator: graphics state, path construction and painting, clipping, text, Type 3
 * glyphs, color, shading, inline images, XObjects, marked content and compatibility sections. PDF
 * requires save and restore, begin and end text, and begin and end marked content to nest, so
 * these pairs have to be issued in stream order. InvalidOperation and UnknownOperation take
 * operations that have no regular method here. The interface extends IDisposable, so an
 * implementation is disposed once processing ends.
 */
using System;
using System.Collections.Generic;
using GemBox.Pdf.Content.Colors;
using GemBox.Pdf.Content.Marked;
using GemBox.Pdf.Content.Patterns;
using GemBox.Pdf.Content.Text;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Objects.IO.Serialization;

namespace GemBox.Pdf.Content
{
	// Pdf content operator categories: Page 27-28
	internal interface IPdfContentContext : IDisposable
	{
		// Graphics state operators: Page 219-223
		void SetLineWidth(double lineWidth);

		void SetLineCap(PdfLineCap lineCap);

		void SetLineJoin(PdfLineJoin lineJoin);

		void SetLineMiterLimit(double miterLimit);

		void SetLineDashPattern(PdfLineDashPattern dashPattern);

		void SetColorRenderingIntent(PdfColorRenderingIntent intent);

		void SetLineFlatness(double flatness);

		void SetGraphicsState(PdfGraphicsState state);

		/// <summary>
		/// Every save must be matched by a later RestoreGraphicsState in the same stream, or the
		/// restored state will be wrong.
		/// </summary>
		void SaveGraphicsState();

		void RestoreGraphicsState();

		/// <summary>
		/// Multiplies the current transform by the matrix [m11 m12 m21 m22 offsetX offsetY], as cm
		/// does, so the order of calls affects the result.
		/// </summary>
		void ConcatTransform(double m11, double m12, double m21, double m22, double offsetX, double offsetY);

		// Path construction operators: Page 134-137
		void BeginSubpath(PdfPoint startPoint);

		void AppendLine(PdfPoint endPoint);

		void AppendBezier(PdfPoint controlPoint1, PdfPoint controlPoint2, PdfPoint endPoint);

		/// <summary>
		/// Takes no first control point: as with the PDF v operator, the current point serves as
		/// the first control point.
		/// </summary>
		void AppendBezier1(PdfPoint controlPoint2, PdfPoint endPoint);

		/// <summary>
		/// Takes no second control point: as with the PDF y operator, the end point serves as the
		/// second control point.
		/// </summary>
		void AppendBezier2(PdfPoint controlPoint1, PdfPoint endPoint);

		void CloseSubpath();

		/// <summary>
		/// The offsets act as width and height measured from startPoint, as in the PDF re operator.
		/// </summary>
		void AppendRectangle(PdfPoint startPoint, double horizontalOffset, double verticalOffset);

		// Path painting operators
		void StrokePath();

		void CloseStrokePath();

		void FillPath();

		/// <summary>
		/// Stands for the F operator, which PDF defines as the same fill as f.
		/// </summary>
		[Obsolete("Use FillPath instead.")]
		void FillPathObsolete();

		void FillPathEvenOdd();

		void FillStrokePath();

		void FillStrokePathEvenOdd();

		void CloseFillStrokePath();

		void CloseFillStrokePathEvenOdd();

		void EndPath();

		// Clipping path operators
		void IntersectClippingPath();

		void IntersectClippingPathEvenOdd();

		// Text objects: Page 252-253
		void BeginText();

		void EndText();

		// Text state operators: Page 252-256
		void SetTextCharacterSpacing(double charSpace);

		void SetTextWordSpacing(double wordSpace);

		void SetTextHorizontalScaling(double scale);

		void SetTextLeading(double leading);

		void SetTextFont(PdfBasicFont font, double size);

		void SetTextRenderingMode(PdfRenderingMode render);

		void SetTextRise(double rise);

		// Text positioning operators: Page 254-255
		void BeginTextLine(PdfPoint currentLineOffset);

		/// <summary>
		/// Moves like BeginTextLine with an offset, and also sets the leading to the negated
		/// vertical offset, as TD does; for example, offset (0, -14) sets the leading to 14.
		/// </summary>
		void BeginTextLineSetLeading(PdfPoint currentLineOffset);

		void SetTextTransform(double m11, double m12, double m21, double m22, double offsetX, double offsetY);

		/// <summary>
		/// Steps to the next line by the current leading, as T* does, so SetTextLeading or
		/// BeginTextLineSetLeading has to come first.
		/// </summary>
		void BeginTextLine();

		// Text showing operators: Page 255-257
		void ShowText(PdfEncodedContentString @string);

		/// <summary>
		/// Moves to the next line and then shows the string, as the ' operator does.
		/// </summary>
		void ShowTextLine(PdfEncodedContentString @string);

		/// <summary>
		/// Sets word and character spacing first and then acts like the one-argument ShowTextLine,
		/// as the " operator does.
		/// </summary>
		void ShowTextLine(double wordSpace, double charSpace, PdfEncodedContentString @string);

		/// <summary>
		/// The counterpart of TJ, which shows text with position adjustments between glyphs.
		/// </summary>
		void ShowKernedText(PdfEncodedContentString @string);

		// Type 3 fonts operators: Page 256
		void SetGlyphWidth(PdfPoint displacement);

		/// <summary>
		/// The d1 form also gives the glyph's bounding box by its lower-left and upper-right
		/// corners.
		/// </summary>
		void SetGlyphWidth(PdfPoint displacement, PdfPoint lowerLeft, PdfPoint upperRight);

		// Color operators: Page 146-151
		void SetLineColorSpace(PdfColorSpace colorSpace);

		void SetFillColorSpace(PdfColorSpace colorSpace);

		void SetLineColor(IList<double> value);

		/// <summary>
		/// Used with pattern color spaces, where the pattern is passed separately from the numeric
		/// components.
		/// </summary>
		void SetLineColor(IList<double> value, PdfPattern pattern);

		void SetFillColor(IList<double> value);

		void SetFillColor(IList<double> value, PdfPattern pattern);

		/// <summary>
		/// The gray, RGB and CMYK overloads set the color space and the color in one call, like G,
		/// RG and K and their fill forms.
		/// </summary>
		void SetLineColor(double gray);

		void SetFillColor(double gray);

		void SetLineColor(double r, double g, double b);

		void SetFillColor(double r, double g, double b);

		void SetLineColor(double c, double m, double y, double k);

		void SetFillColor(double c, double m, double y, double k);

		// Shading pattern operators: Page 175
		void Paint(PdfShading shading);

		// Inline image operators: Page 224-229
		void PaintInline(PdfImage image);

		// XObject(Image & Form) operators: Page 254
		void Paint(PdfExternalObject externalObject);

		// Marked content operators: Page: Page 558-559
		void MarkContentPoint(PdfContentMarkTag tag);

		void MarkContentPoint(PdfContentMarkTag tag, PdfContentMarkProperties properties);

		void BeginMarkedContent(PdfContentMarkTag tag);

		/// <summary>
		/// The properties travel with the tag, as in BDC; EndMarkedContent closes the most recently
		/// opened section.
		/// </summary>
		void BeginMarkedContent(PdfContentMarkTag tag, PdfContentMarkProperties properties);

		void EndMarkedContent();

		// Compatibility operators: Page: 77
		void BeginCompatibilitySection();

		/// <summary>
		/// PDF asks that unknown operators between the compatibility markers be ignored rather than
		/// treated as errors.
		/// </summary>
		void EndCompatibilitySection();

		PdfStreamLineInfo LineInfo { get; }

		event EventHandler<PdfStreamLineInfoRequestedEventArgs> LineInfoRequested;

		event EventHandler DisposeRequested;

		void InvalidOperation(PdfBasicContentOperation operation, PdfInvalidContentOperationInfo details);

		/// <summary>
		/// Receives the raw operator text and its operands for operators that none of the typed
		/// methods cover.
		/// </summary>
		void UnknownOperation(string @operator, PdfBasicContentOperandList operands);

		void BreakStream();

		void Comment(string comment);
	}
}
