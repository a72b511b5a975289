/*
 * Receives PDF content-stream operators as one typed call per operator. These cover graphics
 * state, path building and painting, clipping, text objects, color, shading, inline images,
 * XObjects and marked content. It also takes progress and completion listeners, generic operation
 * writes, raw text and Flush, and is disposable. Paired calls such as SaveState and RestoreState,
 * BeginText and EndText, and the marked-content and compatibility pairs must balance in valid
 * content.
 */
using System;
using System.Collections.Generic;

internal interface OperandSink : IDisposable
{
	void SetLineWidth(double width);

	void SetLineCap(int cap);

	void SetLineJoin(int join);

	void SetMiterLimit(double limit);

	void SetDashPattern(PdfArray pattern, double phase);

	void SetRenderingIntent(BinarySequence intent);

	void SetFlatness(double flatness);

	void SetGraphicsState(BinarySequence name);

	/// <summary>
	/// Pushes a copy of the graphics state onto a stack; RestoreState pops it, so calls must nest.
	/// </summary>
	void SaveState();

	void RestoreState();

	/// <summary>
	/// Multiplies the current transformation matrix by [a b c d e f], where e and f are the
	/// translation.
	/// </summary>
	void ConcatenateMatrix(double a, double b, double c, double d, double e, double f);

	void MoveTo(double x, double y);

	void LineTo(double x, double y);

	void CurveTo(double x1, double y1, double x2, double y2, double x3, double y3);

	/// <summary>
	/// Curve whose first control point is the current point, which is why there is no x1 or y1.
	/// </summary>
	void CurveToFromStart(double x2, double y2, double x3, double y3);

	/// <summary>
	/// Curve whose second control point is the end point x3, y3, which is why there is no x2 or y2.
	/// </summary>
	void CurveToFromEnd(double x1, double y1, double x3, double y3);

	void ClosePath();

	void AppendRectangle(double x, double y, double width, double height);

	void StrokePath();

	void CloseAndStrokePath();

	void FillPath();

	void FillPathCompat();

	void FillPathEvenOdd();

	void FillAndStrokePath();

	void FillAndStrokePathEvenOdd();

	void CloseFillAndStrokePath();

	void CloseFillAndStrokePathEvenOdd();

	void EndPath();

	void ClipNonZero();

	void ClipEvenOdd();

	void BeginText();

	void EndText();

	void SetCharacterSpacing(double spacing);

	void SetWordSpacing(double spacing);

	void SetHorizontalScaling(double scale);

	void SetTextLeading(double leading);

	void SetFont(BinarySequence font, double size);

	void SetTextRenderMode(int mode);

	void SetTextRise(double rise);

	void MoveTextPosition(double tx, double ty);

	/// <summary>
	/// Moves the text position and also sets the leading to minus ty.
	/// </summary>
	void MoveTextPositionAndSetLeading(double tx, double ty);

	void SetTextMatrix(double a, double b, double c, double d, double e, double f);

	void NextTextLine();

	void ShowText(PdfString text);

	/// <summary>
	/// Moves to the next line, then shows the string.
	/// </summary>
	void ShowTextOnNextLine(PdfString text);

	/// <summary>
	/// Sets word and character spacing, then moves to the next line and shows the string.
	/// </summary>
	void ShowTextWithSpacing(double wordSpacing, double characterSpacing, PdfString text);

	/// <summary>
	/// The array mixes strings and numbers. Each number shifts the position by thousandths of a
	/// text space unit, against the writing direction.
	/// </summary>
	void ShowKernedText(PdfArray items);

	/// <summary>
	/// Type 3 glyph width operator. This one omits the bounding box that SetGlyphAdvanceAndBounds
	/// adds.
	/// </summary>
	void SetGlyphAdvance(double wx, double wy);

	void SetGlyphAdvanceAndBounds(double wx, double wy, double llx, double lly, double urx, double ury);

	void SetStrokeColorSpace(BinarySequence name);

	void SetFillColorSpace(BinarySequence name);

	void SetStrokeColor(IList<double> components);

	void SetStrokeColorPattern(IList<double> components, BinarySequence pattern);

	void SetFillColor(IList<double> components);

	void SetFillColorPattern(IList<double> components, BinarySequence pattern);

	void SetStrokeGray(double gray);

	void SetFillGray(double gray);

	void SetStrokeRgb(double red, double green, double blue);

	void SetFillRgb(double red, double green, double blue);

	void SetStrokeCmyk(double cyan, double magenta, double yellow, double black);

	void SetFillCmyk(double cyan, double magenta, double yellow, double black);

	void PaintShading(BinarySequence shading);

	void WriteInlineImage(PdfStream image);

	void InvokeXObject(BinarySequence name);

	void MarkPoint(BinarySequence tag);

	void MarkPointWithProperties(BinarySequence tag, PdfValue properties);

	void BeginMarkedContent(BinarySequence tag);

	void BeginMarkedContentWithProperties(BinarySequence tag, PdfValue properties);

	void EndMarkedContent();

	void BeginCompatibility();

	void EndCompatibility();

	void AddProgressListener(EventHandler<ContentEventArgs> handler);

	void RemoveProgressListener(EventHandler<ContentEventArgs> handler);

	void AddCompletedListener(EventHandler handler);

	void RemoveCompletedListener(EventHandler handler);

	void WriteOperation(PendingOperation operation, ErrorInfo error);

	void WriteNamedOperation(string name, ContentOperandList operands);

	void Flush();

	void WriteRaw(string text);
}
