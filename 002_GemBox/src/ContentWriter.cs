/// <summary>
/// Writes PDF content stream operations: graphics state, path building and painting, clipping,
/// text, color, shading and marked content, plus raw operators and comments. In PDF content,
/// SaveGraphicsState and RestoreGraphicsState nest in pairs, as do BeginText and EndText,
/// BeginMarkedContent and EndMarkedContent, and BeginCompatibilitySection and
/// EndCompatibilitySection. Text operators belong between BeginText and EndText. A path is built
/// with MoveTo, LineTo, curves and rectangles, then ended by a single painting call or EndPath.
/// ClipNonZero or ClipEvenOdd goes before that ending call. Event handlers are attached and
/// detached through paired add and remove methods.
/// </summary>
internal interface ContentWriter : System.IDisposable {
	void SetLineWidth(double width);
	void SetLineCap(GemBox.Pdf.Content.PdfLineCap lineCap);
	void SetLineJoin(GemBox.Pdf.Content.PdfLineJoin lineJoin);
	void SetMiterLimit(double miterLimit);
	void SetDashPattern(GemBox.Pdf.Content.PdfLineDashPattern dashPattern);
	void SetRenderingIntent(PdfObjectKey intent);
	void SetFlatness(double flatness);
	void SetGraphicsState(GraphicsStateResource state);
	void SaveGraphicsState();
	void RestoreGraphicsState();
	void ConcatenateMatrix(double m11, double m12, double m21, double m22, double offsetX, double offsetY);
	void MoveTo(GemBox.Pdf.Content.PdfPoint point);
	void CurveTo2(GemBox.Pdf.Content.PdfPoint control1, GemBox.Pdf.Content.PdfPoint control2, GemBox.Pdf.Content.PdfPoint end);
	void CurveToWithStart(GemBox.Pdf.Content.PdfPoint control2, GemBox.Pdf.Content.PdfPoint end);
	void CurveToWithEnd(GemBox.Pdf.Content.PdfPoint control1, GemBox.Pdf.Content.PdfPoint end);
	void ClosePath();
	void AppendRectangle(GemBox.Pdf.Content.PdfPoint location, double width, double height);
	void Stroke();
	void CloseAndStroke();
	void Fill();
	void FillEvenOdd();
	void FillAndStroke();
	void FillAndStrokeEvenOdd();
	void CloseFillAndStroke();
	void CloseFillAndStrokeEvenOdd();
	void EndPath();
	void ClipNonZero();
	void ClipEvenOdd();
	void BeginText();
	void EndText();
	void MoveToNextLine();
	void SetCharacterSpacing(double spacing);
	void SetWordSpacing(double spacing);
	void SetHorizontalScaling(double scaling);
	void SetLeading(double leading);
	void SetFont(GemBox.Pdf.Content.Text.PdfBasicFont font, double size);
	void SetTextRenderMode(PaintMode mode);
	void SetTextRise(double rise);
	void MoveTextCursor(GemBox.Pdf.Content.PdfPoint offset);
	void SetTextMatrixOrigin(GemBox.Pdf.Content.PdfPoint offset);
	void SetTextMatrix(double m11, double m12, double m21, double m22, double offsetX, double offsetY);
	void MoveTextCursor();
	void ShowText(GemBox.Pdf.Content.Text.PdfEncodedContentString text);
	void ShowTextNextLine(GemBox.Pdf.Content.Text.PdfEncodedContentString text);
	void ShowTextNextLine(double wordSpacing, double characterSpacing, GemBox.Pdf.Content.Text.PdfEncodedContentString text);
	void ShowTextWithPositioning(GemBox.Pdf.Content.Text.PdfEncodedContentString text);
	void LineTo(GemBox.Pdf.Content.PdfPoint point);
	void CurveTo(GemBox.Pdf.Content.PdfPoint control1, GemBox.Pdf.Content.PdfPoint control2, GemBox.Pdf.Content.PdfPoint end);
	void SetStrokeColorSpace(GemBox.Pdf.Content.Colors.PdfColorSpace colorSpace);
	void SetFillColorSpace(GemBox.Pdf.Content.Colors.PdfColorSpace colorSpace);
	void SetStrokeColor(System.Collections.Generic.IList<double> components);
	void SetStrokeColor(System.Collections.Generic.IList<double> components, GemBox.Pdf.Content.Patterns.PdfPattern pattern);
	void SetFillColor(System.Collections.Generic.IList<double> components);
	void SetFillColor(System.Collections.Generic.IList<double> components, GemBox.Pdf.Content.Patterns.PdfPattern pattern);
	void SetStrokeColor(double gray);
	void SetFillColor(double gray);
	void SetStrokeColor(double red, double green, double blue);
	void SetFillColor(double red, double green, double blue);
	void SetStrokeColor(double cyan, double magenta, double yellow, double black);
	void SetFillColor(double cyan, double magenta, double yellow, double black);
	void PaintShading(GemBox.Pdf.Content.Patterns.PdfShading shading);
	void PaintShading(GemBox.Pdf.Content.PdfExternalObject externalObject);
	void DefineMarkedContentPoint(GemBox.Pdf.Content.Marked.PdfContentMarkTag tag);
	void DefineMarkedContentPoint(GemBox.Pdf.Content.Marked.PdfContentMarkTag tag, GemBox.Pdf.Content.Marked.PdfContentMarkProperties properties);
	void BeginMarkedContent(GemBox.Pdf.Content.Marked.PdfContentMarkTag tag);
	void BeginMarkedContent(GemBox.Pdf.Content.Marked.PdfContentMarkTag tag, GemBox.Pdf.Content.Marked.PdfContentMarkProperties properties);
	void EndMarkedContent();
	void BeginCompatibilitySection();
	void EndCompatibilitySection();
	void AddContentChanged(System.EventHandler<ContentEventArgs> handler);
	void RemoveContentChanged(System.EventHandler<ContentEventArgs> handler);
	void AddDisposed(System.EventHandler handler);
	void RemoveDisposed(System.EventHandler handler);
	void WriteValue(TypedValueChain value, NamedReference reference);
	void WriteOperator(string name, PdfOperandList operands);
	void Flush();
	void WriteComment(string comment);
}
