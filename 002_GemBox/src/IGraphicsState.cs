/*
 * Declares a mutable drawing state for PDF content. It covers stroke and fill switches and colors,
 * line geometry, text settings such as font, spacing, scale, leading and rise, and object
 * bookkeeping such as resources, owner, index and a current point. It extends ContentStream and
 * IDocumentProvider, so an implementation must supply both. Most values come as Get/Set method
 * pairs.
 */
using GemBox.Pdf.Content;
using GemBox.Pdf.Content.Text;
using GemBox.Pdf.Objects;

/// <summary>
/// Serves as an interface for context.
/// </summary>
internal interface IGraphicsState : ContentStream, IDocumentProvider {

	/// <summary>
	/// This setter, like SetTransform, SetPattern, SetTextState, SetTextRenderMode and SetParent,
	/// has no matching getter in this interface.
	/// </summary>
	void SetColorSpace(TextAppearance value);

	void SetTransform(FillColorState value);

	bool GetStrokeEnabled();

	void SetStrokeEnabled(bool value);

	PdfColor GetStrokeColor();

	void SetStrokeColor(PdfColor value);

	double GetStrokeWidth();

	void SetStrokeWidth(double value);

	PdfFillRule GetFillRule();

	void SetFillRule(PdfFillRule value);

	void SetPattern(StrokeStyle3 value);

	bool GetFillEnabled();

	void SetFillEnabled(bool value);

	PdfColor GetFillColor();

	void SetFillColor(PdfColor value);

	double GetOpacity();

	void SetOpacity(double value);

	double GetLineWidth();

	void SetLineWidth(double value);

	PdfLineCap GetLineCap();

	void SetLineCap(PdfLineCap value);

	PdfLineJoin GetLineJoin();

	void SetLineJoin(PdfLineJoin value);

	double GetMiterLimit();

	void SetMiterLimit(double value);

	PdfLineDashPattern GetDashPattern();

	void SetDashPattern(PdfLineDashPattern value);

	bool GetIsClipped();

	void SetIsClipped(bool value);

	void SetTextState(TextState value);

	bool GetIsOverprint();

	void SetIsOverprint(bool value);

	bool GetIsLocked();

	void SetIsLocked(bool value);

	bool GetIsHidden();

	void SetIsHidden(bool value);

	/// <summary>
	/// Font is the only member declared as a property, and it is read-only; GetBasicFont and
	/// SetBasicFont handle a font together with its size.
	/// </summary>
	PdfFont Font {
		get;
	}

	/// <summary>
	/// The size comes back through the out parameter, matching the two arguments that SetBasicFont
	/// takes.
	/// </summary>
	PdfBasicFont GetBasicFont(out double size);

	void SetBasicFont(PdfBasicFont font, double size);

	double GetCharSpacing();

	void SetCharSpacing(double value);

	double GetWordSpacing();

	void SetWordSpacing(double value);

	double GetHorizontalScale();

	void SetHorizontalScale(double value);

	double GetLeading();

	void SetLeading(double value);

	double GetRise();

	void SetRise(double value);

	bool GetIsUnderlined();

	void SetIsUnderlined(bool value);

	bool GetIsBold();

	void SetIsBold(bool value);

	PdfFillRule GetTextFillRule();

	void SetTextFillRule(PdfFillRule value);

	void SetTextRenderMode(ExtGState value);

	PdfObjectKey GetTextMatrix();

	void SetTextMatrix(PdfObjectKey value);

	PdfBasicObject GetResources();

	void SetResources(PdfBasicObject value);

	PdfBasicObject GetContent();

	void SetContent(PdfBasicObject value);

	bool GetIsEmbedded();

	void SetIsEmbedded(bool value);

	PdfName GetName();

	void SetName(PdfName value);

	void SetParent(BorderStyle value);

	bool GetIsInherited();

	void SetIsInherited(bool value);

	bool GetIsDirty();

	void SetIsDirty(bool value);

	int GetIndex();

	void SetIndex(int value);

	PdfBasicObject GetOwner();

	void SetOwner(PdfBasicObject value);

	PdfBasicObject GetDictionary();

	void SetDictionary(PdfBasicObject value);

	PdfBasicObject GetArray();

	void SetArray(PdfBasicObject value);

	PdfBasicObject GetStream();

	void SetStream(PdfBasicObject value);

	/// <summary>
	/// The value is nullable, so an implementation can report that no current point exists.
	/// </summary>
	PdfPoint? GetCurrentPoint();

	void SetCurrentPoint(PdfPoint? value);

	double GetX();

	void SetX(double value);

	double GetY();

	void SetY(double value);
}
