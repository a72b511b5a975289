/// <summary>
/// This writes content-stream operators, following the PDF operator rules. SaveGraphicsState and
/// RestoreGraphicsState must pair, and BeginText and EndText must pair. A path is built with
/// MoveTo, LineTo, the curve calls and AppendRectangle, then ended by exactly one painting call or
/// EndPath.
/// </summary>
internal interface IPdfContentWriter : System.IDisposable
{
void SetLineWidth(double width);
void SetLineCap(int cap);
void SetLineJoin(int join);
void SetMiterLimit(double limit);
void SetDashPattern(GemBox.Pdf.Objects.PdfArray dashArray, double dashPhase);
void SetRenderingIntent(GemBox.Pdf.Objects.PdfName intent);
void SetFlatness(double flatness);
void SetGraphicsState(GemBox.Pdf.Objects.PdfName name);
void SaveGraphicsState();
void RestoreGraphicsState();
void ConcatenateMatrix(double a, double b, double c, double d, double e, double f);
void MoveTo(double x, double y);
void LineTo(double x, double y);
void CurveTo(double x1, double y1, double x2, double y2, double x3, double y3);
/// <summary>
/// This has the PDF "v" form: the first control point is the current point.
/// </summary>
void CurveToV(double x2, double y2, double x3, double y3);
/// <summary>
/// This has the PDF "y" form: the second control point coincides with the end point.
/// </summary>
void CurveToY(double x1, double y1, double x3, double y3);
void ClosePath();
void AppendRectangle(double x, double y, double width, double height);
void Stroke();
void CloseAndStroke();
void FillNonZero();
void FillNonZeroLegacy();
void FillEvenOdd();
void FillAndStroke();
void FillEvenOddAndStroke();
void CloseFillAndStroke();
void CloseFillEvenOddAndStroke();
void EndPath();
/// <summary>
/// As in PDF, the clip takes effect only after the next painting or EndPath call. Call one of those
/// next, usually EndPath, to clip without drawing.
/// </summary>
void ClipNonZero();
void ClipEvenOdd();
void BeginText();
void EndText();
void SetCharacterSpacing(double spacing);
void SetWordSpacing(double spacing);
void SetHorizontalScaling(double scale);
void SetLeading(double leading);
void SetFont(GemBox.Pdf.Objects.PdfName font, double size);
void SetTextRenderingMode(int mode);
void SetTextRise(double rise);
void MoveTextPosition(double tx, double ty);
void MoveTextPositionSetLeading(double tx, double ty);
void SetTextMatrix(double a, double b, double c, double d, double e, double f);
void NextLine();
void ShowText(GemBox.Pdf.Objects.PdfString text);
void ShowTextNextLine(GemBox.Pdf.Objects.PdfString text);
void ShowTextNextLineWithSpacing(double wordSpacing, double characterSpacing, GemBox.Pdf.Objects.PdfString text);
void ShowTextArray(GemBox.Pdf.Objects.PdfArray array);
void SetGlyphWidth(double wx, double wy);
void SetGlyphWidthAndBox(double wx, double wy, double llx, double lly, double urx, double ury);
void SetStrokeColorSpace(GemBox.Pdf.Objects.PdfName name);
void SetFillColorSpace(GemBox.Pdf.Objects.PdfName name);
void SetStrokeColor(System.Collections.Generic.IList<double> components);
void SetStrokePatternColor(System.Collections.Generic.IList<double> components, GemBox.Pdf.Objects.PdfName pattern);
void SetFillColor(System.Collections.Generic.IList<double> components);
void SetFillPatternColor(System.Collections.Generic.IList<double> components, GemBox.Pdf.Objects.PdfName pattern);
void SetGrayStroke(double gray);
void SetGrayFill(double gray);
void SetRgbStroke(double red, double green, double blue);
void SetRgbFill(double red, double green, double blue);
void SetCmykStroke(double cyan, double magenta, double yellow, double black);
void SetCmykFill(double cyan, double magenta, double yellow, double black);
void PaintXObject(GemBox.Pdf.Objects.PdfName name);
void PaintInlineImage(GemBox.Pdf.Objects.PdfStream image);
void BeginMarkedContent(GemBox.Pdf.Objects.PdfName tag);
void BeginMarkedContentSequence(GemBox.Pdf.Objects.PdfName tag);
void BeginMarkedContentWithProperties(GemBox.Pdf.Objects.PdfName tag, GemBox.Pdf.Objects.PdfBasicObject properties);
void DrawMarkedContentPoint(GemBox.Pdf.Objects.PdfName tag);
void DrawMarkedContentPointWithProperties(GemBox.Pdf.Objects.PdfName tag, GemBox.Pdf.Objects.PdfBasicObject properties);
void EndMarkedContent();
/// <summary>
/// Each call must be matched by EndCompatibilitySection.
/// </summary>
void BeginCompatibilitySection();
void EndCompatibilitySection();
void SubscribeStateChanged(System.EventHandler<ContentEventArgs> handler);
void UnsubscribeStateChanged(System.EventHandler<ContentEventArgs> handler);
void SubscribeClosed(System.EventHandler handler);
void UnsubscribeClosed(System.EventHandler handler);
void AddResourceReference(TypedValueChain chain, NamedReference reference);
void RegisterObject(string name, PdfOperandList operands);
/// <summary>
/// The type is also IDisposable. Finish is a separate step, and the two are not interchangeable.
/// </summary>
void Finish();
void WriteComment(string comment);
}
