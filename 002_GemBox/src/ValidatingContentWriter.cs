/*
 * Validates and repairs the operands of PDF content-stream operators before passing each one to a
 * wrapped ContentWriter. Each public operator method checks its operands or resolves a resource
 * name through the catalog, then calls the matching Process method on contentWriter. The fixMode
 * chosen at construction decides what happens to a bad operand: Fix clamps or substitutes the
 * value and goes on, while any other mode goes through ReportInvalidOperand, which records the
 * issue under ReportInvalid and throws in every other mode. Many operators, and the event, finish
 * and comment members, are passed through unchecked. Dispose is guarded so the inner writer is
 * disposed once.
 */
using System;
using System.Collections.Generic;
using GemBox.Pdf;
using GemBox.Pdf.Content;
using GemBox.Pdf.Content.Colors;
using GemBox.Pdf.Content.Marked;
using GemBox.Pdf.Content.Patterns;
using GemBox.Pdf.Content.Text;
using GemBox.Pdf.Objects;

/// <summary>
/// contentWriter receives every accepted operator. catalog resolves resource names and supplies the
/// fallback document for fonts. fixMode is fixed for the writer's lifetime. disposed makes Dispose
/// run only once.
/// </summary>
sealed class ValidatingContentWriter :
    IPdfContentWriter,
    IDisposable { readonly ContentWriter contentWriter; readonly PdfCatalog catalog; readonly ContentFixMode fixMode; Boolean disposed;
    /// <summary>
    /// Stores the three collaborators as given, without null checks, so a null contentWriter or
    /// catalog fails only when an operator first uses it.
    /// </summary>
    internal ValidatingContentWriter(ContentWriter contentWriter, PdfCatalog catalog, ContentFixMode fixMode) {
        this.contentWriter = contentWriter; this.catalog = catalog; this.fixMode = fixMode; }

    public void SetLineWidth(Double width) {
        // A negative width becomes 0 in Fix mode. In other modes the operator is reported and
        // dropped, so the line-width state is left unchanged.
        if (width < 0.0) {
            switch (fixMode) {
            case ContentFixMode.Fix: width = 0.0; break;
            default: ReportInvalidOperand(PdfOperator.SetLineWidth, ContentFormatter.FormatMatrixPair(0, 0), 0, new PdfBasicObject[] { PdfNumber.Create(width) }); return; }}

        contentWriter.ProcessLineWidthOperator(width);
    }

    public void SetLineCap(Int32 lineCap) {
        // Valid caps are 0 to 2, and the cast to PdfLineCap below relies on that range. In Fix
        // mode 5 clamps to 2 and -3 clamps to 0.
        if (lineCap < 0 || lineCap > 2) {
            switch (fixMode) {
            case ContentFixMode.Fix: lineCap = Math.Min(Math.Max(lineCap, 0), 2); break;
            default: ReportInvalidOperand(PdfOperator.SetLineCap, ContentFormatter.FormatColorTriple(0, 0, 2), 0, new PdfBasicObject[] { PdfInteger.Create(lineCap) }); return; }}

        contentWriter.ProcessLineCapStyleOperator((PdfLineCap)lineCap);
    }

    public void SetLineJoin(Int32 lineJoin) {
        // Same 0 to 2 range and clamping as SetLineCap, applied before the cast to PdfLineJoin.
        if (lineJoin < 0 || lineJoin > 2) {
            switch (fixMode) {
            case ContentFixMode.Fix: lineJoin = Math.Min(Math.Max(lineJoin, 0), 2); break;
            default: ReportInvalidOperand(PdfOperator.SetLineJoin, ContentFormatter.FormatColorTriple(0, 0, 2), 0, new PdfBasicObject[] { PdfInteger.Create(lineJoin) }); return; }}

        contentWriter.ProcessLineJoinStyleOperator((PdfLineJoin)lineJoin);
    }

    public void SetMiterLimit(Double miterLimit) {
        // The miter limit must be at least 1. In Fix mode a value such as 0.5 is raised to exactly
        // 1.0, and values of 1 or more pass untouched.
        if (miterLimit < 1.0) {
            switch (fixMode) {
            case ContentFixMode.Fix: miterLimit = 1.0; break;
            default: ReportInvalidOperand(PdfOperator.SetMiterLimit, ContentFormatter.FormatMatrixPair(0, 1), 0, new PdfBasicObject[] { PdfNumber.Create(miterLimit) }); return; }}

        contentWriter.ProcessMiterLimitOperator(miterLimit);
    }

    /// <summary>
    /// Builds a numeric dash array and then checks the whole pattern in a fixed order: element
    /// types, negative elements, an all-zero sum, then the phase. For example, in Fix mode [3, -1,
    /// 2] with phase 1 becomes [3, 0, 2]; the total is 5, so the pattern is kept with phase 1.
    /// </summary>
    public void SetDashPattern(PdfArray dashArray, Double dashPhase) {
        Int32 index;
        // An empty operand array maps to the shared empty array, which counts as a solid line in
        // the later checks.
        Double[] dashes = (dashArray.Count > 0 ? new Double[dashArray.Count] : System.Array.Empty<double>());
        Double dash;
        Double total = 0.0;
        for (index = 0; index < dashArray.Count; index++) {
            PdfBasicObject item = dashArray[index];
            // A non-number element has no Fix branch. It is always passed to ReportInvalidOperand,
            // so in Fix mode it throws rather than being repaired.
            if (item.ObjectType != PdfBasicObjectType.Number) {
                ReportInvalidOperand(PdfOperator.SetDashPattern, ContentFormatter.FormatQuadOperands(0, index, PdfObjectExtensions3.GetTypeName(item.ObjectType), PdfObjectExtensions3.GetTypeName(PdfBasicObjectType.Number)), 0, new PdfBasicObject[] { dashArray, PdfNumber.Create(dashPhase) });
                return;}
            dash = ((PdfNumber)item).Value;
            // Negative dashes are clamped one at a time before they are added to total, so the sum
            // checked next is taken over the repaired values.
            if (dash < 0.0) {
                switch (fixMode) {
                case ContentFixMode.Fix: dash = 0.0; break;
                default: ReportInvalidOperand(PdfOperator.SetDashPattern, ContentFormatter.FormatCurveOperands(0, index, 0), 0, new PdfBasicObject[] { dashArray, PdfNumber.Create(dashPhase) }); return; }}
            dashes[index] = dash;
            total = total + dash; }
        // A non-empty array whose dashes sum to zero, such as [0, 0] or a Fix-clamped [-2, -3], is
        // replaced by an empty array in Fix mode.
        if (dashes.Length != 0 && total == 0.0) {
            switch (fixMode) {
            case ContentFixMode.Fix: dashes = System.Array.Empty<double>(); break;
            default: ReportInvalidOperand(PdfOperator.SetDashPattern, ContentFormatter.FormatTextPair(0, 0), 0, new PdfBasicObject[] { dashArray, PdfNumber.Create(dashPhase) }); return; }}
        // The phase checks run after the array may have been emptied. In Fix mode, [0, 0] with
        // phase 4 first becomes an empty array, then the second branch resets the phase to 0.
        if (dashPhase < 0.0) {
            switch (fixMode) {
            case ContentFixMode.Fix: dashPhase = 0.0; break;
            default: ReportInvalidOperand(PdfOperator.SetDashPattern, ContentFormatter.FormatMatrixPair(1, 0), 1, new PdfBasicObject[] { dashArray, PdfNumber.Create(dashPhase) }); return; }} else
        if (dashPhase > 0.0 && dashes.Length == 0) {
            switch (fixMode) {
            case ContentFixMode.Fix: dashPhase = 0.0; break;
            default: ReportInvalidOperand(PdfOperator.SetDashPattern, ContentFormatter.FormatLineOperands(1, 0), 1, new PdfBasicObject[] { dashArray, PdfNumber.Create(dashPhase) }); return; }}

        // Only the validated copy reaches the writer; the caller's PdfArray is never modified.
        contentWriter.ProcessLineDashPatternOperator(new PdfLineDashPattern(dashes, dashPhase));
    }

    public void SetRenderingIntent(PdfName intent) {
        // The intent name is wrapped as a key with no check that it is a known intent.
        contentWriter.ProcessRenderingIntentOperator(new PdfObjectKey(intent));
    }

    public void SetFlatness(Double flatness) {
        // Flatness must lie between 0 and 100. In Fix mode 150 clamps to 100 and -5 clamps to 0.
        if (flatness < 0.0 || flatness > 100.0) {
            switch (fixMode) {
            case ContentFixMode.Fix: flatness = Math.Min(Math.Max(flatness, 0.0), 100.0); break;
            default: ReportInvalidOperand(PdfOperator.SetFlatness, ContentFormatter.FormatColorTriple(0, 0, 100), 0, new PdfBasicObject[] { PdfNumber.Create(flatness) }); return; }}

        contentWriter.ProcessFlatnessOperator(flatness);
    }

    public void SetGraphicsState(PdfName name) {
        GraphicsStateResource state;
        String msg;
        // The name is resolved through catalog.GetActions(). On failure the lookup's own message
        // is reported. There is no Fix branch here, so an unresolved name throws in Fix mode as
        // well.
        state = catalog.GetActions().TryGet(name, 0, out msg);
        if (state == null) {
            ReportInvalidOperand(PdfOperator.SetExtGState, msg, 0, new PdfBasicObject[] { name });
            return;}

        contentWriter.ProcessExtendedGraphicsStateOperator(state);
    }

    public void SaveGraphicsState() {
        contentWriter.ProcessSaveGraphicsStateOperator();
    }

    public void RestoreGraphicsState() {
        contentWriter.ProcessRestoreGraphicsStateOperator();
    }

    /// <summary>
    /// The matrix operands are forwarded unchecked, including a singular matrix.
    /// </summary>
    public void ConcatenateMatrix(Double a, Double b, Double c, Double d, Double e, Double f) {
        contentWriter.ProcessConcatenateMatrixOperator(a, b, c, d, e, f);
    }

    /// <summary>
    /// Path construction, painting and clipping, down to ClipEvenOdd, forward their operands
    /// unchanged to the matching Process method.
    /// </summary>
    public void MoveTo(Double x, Double y) {
        contentWriter.ProcessMoveToPointOperator(new PdfPoint(x, y));
    }

    public void LineTo(Double x, Double y) {
        contentWriter.ProcessAddLineOperator(new PdfPoint(x, y));
    }

    public void CurveTo(Double x1, Double y1, Double x2, Double y2, Double x3, Double y3) {
        contentWriter.ProcessAddBezierCurveOperator(new PdfPoint(x1, y1), new PdfPoint(x2, y2), new PdfPoint(x3, y3));
    }

    public void CurveToV(Double x2, Double y2, Double x3, Double y3) {
        contentWriter.ProcessAddBezierCurveVOperator(new PdfPoint(x2, y2), new PdfPoint(x3, y3));
    }

    public void CurveToY(Double x1, Double y1, Double x3, Double y3) {
        contentWriter.ProcessAddBezierCurveYOperator(new PdfPoint(x1, y1), new PdfPoint(x3, y3));
    }

    public void ClosePath() {
        contentWriter.ProcessClosePathOperator();
    }

    public void AppendRectangle(Double x, Double y, Double width, Double height) {
        contentWriter.ProcessAddRectangleOperator(new PdfPoint(x, y), width, height);
    }

    public void Stroke() {
        contentWriter.ProcessStrokePathOperator();
    }

    public void CloseAndStroke() {
        contentWriter.ProcessCloseAndStrokePathOperator();
    }

    public void FillNonZero() {
        contentWriter.ProcessFillPathNonZeroOperator();
    }

    public void FillNonZeroLegacy() {
        contentWriter.ProcessFillPathNonZeroLegacyOperator();
    }

    public void FillEvenOdd() {
        contentWriter.ProcessFillPathEvenOddOperator();
    }

    public void FillAndStroke() {
        contentWriter.ProcessFillAndStrokePathNonZeroOperator();
    }

    public void FillEvenOddAndStroke() {
        contentWriter.ProcessFillAndStrokePathEvenOddOperator();
    }

    public void CloseFillAndStroke() {
        contentWriter.ProcessCloseFillAndStrokePathNonZeroOperator();
    }

    public void CloseFillEvenOddAndStroke() {
        contentWriter.ProcessCloseFillAndStrokePathEvenOddOperator();
    }

    public void EndPath() {
        contentWriter.ProcessEndPathNoFillOrStrokeOperator();
    }

    public void ClipNonZero() {
        contentWriter.ProcessClipPathNonZeroOperator();
    }

    public void ClipEvenOdd() {
        contentWriter.ProcessClipPathEvenOddOperator();
    }

    /// <summary>
    /// Text object, spacing, scaling and leading operators are passed through without range checks.
    /// </summary>
    public void BeginText() {
        contentWriter.ProcessBeginTextOperator();
    }

    public void EndText() {
        contentWriter.ProcessEndTextOperator();
    }

    public void SetCharacterSpacing(Double spacing) {
        contentWriter.ProcessSetCharacterSpacingOperator(spacing);
    }

    public void SetWordSpacing(Double spacing) {
        contentWriter.ProcessSetWordSpacingOperator(spacing);
    }

    public void SetHorizontalScaling(Double scaling) {
        contentWriter.ProcessSetHorizontalTextScalingOperator(scaling);
    }

    public void SetLeading(Double leading) {
        contentWriter.ProcessSetTextLeadingOperator(leading);
    }

    public void SetFont(PdfName name, Double size) {
        PdfBasicFont font;
        String msg;
        // First tries the font resource named in the catalog. msg keeps the lookup's failure text
        // for the report below, even if a fallback is tried.
        font = catalog.GetLayers().TryGet(name, 0, out msg);
        // The Fix-mode fallback runs in order: the standard font mapped from the name, then the
        // document's default font, then Helvetica. It needs catalog.Document; without a document
        // the font stays null and is reported.
        if (font == null && fixMode == ContentFixMode.Fix) {
            PdfDocument document = catalog.Document;
            if (document != null) {
                // The mapped standard font is used only when the name maps to something other than
                // StandardFont.None.
                StandardFont standardFont = new FontNameMapper(name).GetStandardFont();
                if (standardFont != StandardFont.None)
                    font = document.GetStandardFont(EnumHelper.GetName<StandardFont>(standardFont).ToString());
                if (font == null) {
                    // Any exception from GetDefaultFont is swallowed so the chain can still end at
                    // Helvetica.
                    try { font = document.GetDefaultFont(); } catch { }}
                if (font == null)
                    font = document.GetStandardFont(EnumHelper.GetName<StandardFont>(StandardFont.Helvetica).ToString()); }}
        // A font that is still null, either outside Fix mode or after the fallback fails, is
        // reported with both operands and nothing is forwarded.
        if (font == null) {
            ReportInvalidOperand(PdfOperator.SetFont, msg, 0, new PdfBasicObject[] { name, PdfNumber.Create(size) });
            return;}

        contentWriter.ProcessSetTextFontOperator(font, size);
    }

    public void SetTextRenderingMode(Int32 mode) {
        // Valid modes are 0 to 7, matching the PaintMode cast below. In Fix mode 9 becomes 7.
        if (mode < 0 || mode > 7) {
            switch (fixMode) {
            case ContentFixMode.Fix: mode = Math.Min(Math.Max(mode, 0), 7); break;
            default: ReportInvalidOperand(PdfOperator.SetTextRenderMode, ContentFormatter.FormatColorTriple(0, 0, 7), 0, new PdfBasicObject[] { PdfInteger.Create(mode) }); return; }}

        contentWriter.ProcessTextRenderingModeOperator((PaintMode)mode);
    }

    public void SetTextRise(Double rise) {
        contentWriter.ProcessSetTextRiseOperator(rise);
    }

    public void MoveTextPosition(Double x, Double y) {
        contentWriter.ProcessMoveTextPositionOperator(new PdfPoint(x, y));
    }

    public void MoveTextPositionAndSetLeading(Double x, Double y) {
        contentWriter.ProcessMoveTextPositionAndSetLeadingOperator(new PdfPoint(x, y));
    }

    public void SetTextMatrix(Double a, Double b, Double c, Double d, Double e, Double f) {
        contentWriter.ProcessSetTextMatrixOperator(a, b, c, d, e, f);
    }

    public void NextLine() {
        contentWriter.ProcessMoveTextPositionOperator();
    }

    /// <summary>
    /// The string is wrapped for encoding as is; no check is made here that a font has been set.
    /// </summary>
    public void ShowText(PdfString text) {
        contentWriter.ProcessShowTextOperator(new PdfEncodedContentString(text));
    }

    public void ShowTextNextLine(PdfString text) {
        contentWriter.ProcessShowTextNextLineOperator(new PdfEncodedContentString(text));
    }

    public void ShowTextNextLineWithSpacing(Double wordSpacing, Double characterSpacing, PdfString text) {
        contentWriter.ProcessShowTextNextLineOperator(wordSpacing, characterSpacing, new PdfEncodedContentString(text));
    }

    public void ShowTextArray(PdfArray items) {
        // Every element must be a number or a string. The first element that is neither is
        // reported with its index, and nothing is forwarded. This check has no Fix branch.
        for (Int32 index = 0; index < items.Count; index++) {
            switch (items[index].ObjectType)
            {
            case PdfBasicObjectType.Number: continue;
            case PdfBasicObjectType.String: continue;
            default: ReportInvalidOperand(PdfOperator.ShowTextArray, ContentFormatter.FormatQuadOperands(0, index, PdfObjectExtensions3.GetTypeName(items[index].ObjectType), PdfObjectExtensions3.GetTypeName(PdfObjectType2.NumberOrString)), 0, new PdfBasicObject[] { items }); return; }}

        contentWriter.ProcessShowTextArrayOperator(new PdfEncodedContentString(items));
    }

    public void SetGlyphWidth(Double wx, Double wy) {
        // A negative horizontal glyph width is clamped to 0 in Fix mode. The report points at
        // operand 0.
        if (wx < 0.0) {
            switch (fixMode) {
            case ContentFixMode.Fix: wx = 0.0; break;
            default: ReportInvalidOperand(PdfOperator.SetGlyphWidth, ContentFormatter.FormatMatrixPair(0, 0), 0, new PdfBasicObject[] { PdfNumber.Create(wx), PdfNumber.Create(wy) }); return; }}
        // Any non-zero wy is set to 0 in Fix mode; otherwise it is reported as operand 1.
        if (wy != 0.0) {
            switch (fixMode) {
            case ContentFixMode.Fix: wy = 0.0; break;
            default: ReportInvalidOperand(PdfOperator.SetGlyphWidth, ContentFormatter.FormatLineOperands(1, 0), 1, new PdfBasicObject[] { PdfNumber.Create(wx), PdfNumber.Create(wy) }); return; }}

        contentWriter.ProcessSetGlyphWidthOperator(new PdfPoint(wx, wy));
    }

    public void SetGlyphWidthAndBox(Double wx, Double wy, Double llx, Double lly, Double urx, Double ury) {
        // The width checks match SetGlyphWidth and are followed by bounding-box ordering checks on
        // the lower-left and upper-right corners.
        if (wx < 0.0) {
            switch (fixMode) {
            case ContentFixMode.Fix: wx = 0.0; break;
            default: ReportInvalidOperand(PdfOperator.SetGlyphWidthBBox, ContentFormatter.FormatMatrixPair(0, 0), 0, new PdfBasicObject[] { PdfNumber.Create(wx), PdfNumber.Create(wy), PdfNumber.Create(llx), PdfNumber.Create(lly), PdfNumber.Create(urx), PdfNumber.Create(ury) }); return; }}
        if (wy != 0.0) {
            switch (fixMode) {
            case ContentFixMode.Fix: wy = 0.0; break;
            default: ReportInvalidOperand(PdfOperator.SetGlyphWidthBBox, ContentFormatter.FormatLineOperands(1, 0), 1, new PdfBasicObject[] { PdfNumber.Create(wx), PdfNumber.Create(wy), PdfNumber.Create(llx), PdfNumber.Create(lly), PdfNumber.Create(urx), PdfNumber.Create(ury) }); return; }}
        // An inverted x range is collapsed to zero width. For example, llx 10 with urx 4 gives llx
        // 4. The report points at operand index 2.
        if (llx > urx) {
            switch (fixMode) {
            case ContentFixMode.Fix: llx = urx; break;
            default: ReportInvalidOperand(PdfOperator.SetGlyphWidthBBox, ContentFormatter.FormatMatrixPair(4, llx), 2, new PdfBasicObject[] { PdfNumber.Create(wx), PdfNumber.Create(wy), PdfNumber.Create(llx), PdfNumber.Create(lly), PdfNumber.Create(urx), PdfNumber.Create(ury) }); return; }}
        // The same repair on the y axis: lly is moved down to ury, reported at operand index 3.
        if (lly > ury) {
            switch (fixMode) {
            case ContentFixMode.Fix: lly = ury; break;
            default: ReportInvalidOperand(PdfOperator.SetGlyphWidthBBox, ContentFormatter.FormatMatrixPair(5, lly), 3, new PdfBasicObject[] { PdfNumber.Create(wx), PdfNumber.Create(wy), PdfNumber.Create(llx), PdfNumber.Create(lly), PdfNumber.Create(urx), PdfNumber.Create(ury) }); return; }}

        contentWriter.ProcessSetGlyphWidthOperator(new PdfPoint(wx, wy), new PdfPoint(llx, lly), new PdfPoint(urx, ury));
    }

    public void SetStrokeColorSpace(PdfName name) {
        PdfColorSpace space;
        String msg;
        // Both color-space setters resolve the name through
        // catalog.GetBookmarks().TryGetColorSpace. A failure is reported with no Fix fallback.
        space = catalog.GetBookmarks().TryGetColorSpace(name, 0, out msg);
        if (space == null) {
            ReportInvalidOperand(PdfOperator.SetStrokeColorSpace, msg, 0, new PdfBasicObject[] { name });
            return;}

        contentWriter.ProcessStrokingColorSpaceOperator(space);
    }

    public void SetFillColorSpace(PdfName name) {
        PdfColorSpace space;
        String msg;
        space = catalog.GetBookmarks().TryGetColorSpace(name, 0, out msg);
        if (space == null) {
            ReportInvalidOperand(PdfOperator.SetFillColorSpace, msg, 0, new PdfBasicObject[] { name });
            return;}

        contentWriter.ProcessNonStrokingColorSpaceOperator(space);
    }

    /// <summary>
    /// The components are forwarded without checking their count or range here.
    /// </summary>
    public void SetStrokeColor(IList<Double> components) {
        contentWriter.ProcessSetStrokingColorOperator(components);
    }

    public void SetStrokePatternColor(IList<Double> components, PdfName patternName) {
        PdfPattern pattern = null;
        // Without a pattern name, pattern stays null and only the components are forwarded.
        if (patternName != null) {
            String msg;
            pattern = catalog.GetForm().TryGet(patternName, 0, out msg);
            if (pattern == null) {
                // The pattern name follows the numeric operands, so its index equals the component
                // count. With three components the name is operand 3, and with null components it
                // is operand 0.
                ReportInvalidOperand(PdfOperator.SetStrokeColorN, msg, components != null ? components.Count : 0, PdfOperandList.CreateNumbersWithName(components, patternName));
                return; }}

        contentWriter.ProcessSetStrokingColorOperator(components, pattern);
    }

    public void SetFillColor(IList<Double> components) {
        contentWriter.ProcessSetNonStrokingColorOperator(components);
    }

    public void SetFillPatternColor(IList<Double> components, PdfName patternName) {
        PdfPattern pattern = null;
        if (patternName != null) {
            String msg;
            pattern = catalog.GetForm().TryGet(patternName, 0, out msg);
            if (pattern == null) {
                ReportInvalidOperand(PdfOperator.SetFillColorN, msg, components != null ? components.Count : 0, PdfOperandList.CreateNumbersWithName(components, patternName));
                return; }}

        contentWriter.ProcessSetNonStrokingColorOperator(components, pattern);
    }

    /// <summary>
    /// Clamps the value in place into 0 to 1 and then returns true. For example, 1.3 becomes 1.0
    /// and -0.2 becomes 0.0.
    /// </summary>
    private static Boolean validated(ref Double value) {
        if (value < 0.0 || value > 1.0) {
            value = Math.Min(Math.Max(value, 0.0), 1.0); }

        return true;
    }

    public void SetGrayStroke(Double gray) {
        // Gray values are clamped by validated before being forwarded, whatever fixMode is.
        if (validated(ref gray)) {
            contentWriter.ProcessSetStrokingColorOperator(gray);
        } else {
            ReportInvalidOperand(PdfOperator.SetGrayStroke, ContentFormatter.FormatColorTriple(0, 0, 1), 0, new PdfBasicObject[] { PdfNumber.Create(gray) });
        }
    }

    public void SetGrayFill(Double gray) {
        if (validated(ref gray)) {
            contentWriter.ProcessSetNonStrokingColorOperator(gray);
        } else {
            ReportInvalidOperand(PdfOperator.SetGrayFill, ContentFormatter.FormatColorTriple(0, 0, 1), 0, new PdfBasicObject[] { PdfNumber.Create(gray) });
        }
    }

    public void SetRgbStroke(Double red, Double green, Double blue) {
        // Red, green and blue are clamped in turn through validated. The else-if chain stops at
        // the first component that fails, and its index is passed to the report.
        if (!validated(ref red)) {
            ReportInvalidOperand(PdfOperator.SetRgbStroke, ContentFormatter.FormatColorTriple(0, 0, 1), 0, new PdfBasicObject[] { PdfNumber.Create(red), PdfNumber.Create(green), PdfNumber.Create(blue) });
        } else
        if (!validated(ref green)) {
            ReportInvalidOperand(PdfOperator.SetRgbStroke, ContentFormatter.FormatColorTriple(1, 0, 1), 1, new PdfBasicObject[] { PdfNumber.Create(red), PdfNumber.Create(green), PdfNumber.Create(blue) });
        } else
        if (!validated(ref blue)) {
            ReportInvalidOperand(PdfOperator.SetRgbStroke, ContentFormatter.FormatColorTriple(2, 0, 1), 2, new PdfBasicObject[] { PdfNumber.Create(red), PdfNumber.Create(green), PdfNumber.Create(blue) });
        } else {
            contentWriter.ProcessSetStrokingColorOperator(red, green, blue); }
    }

    public void SetRgbFill(Double red, Double green, Double blue) {
        if (!validated(ref red)) {
            ReportInvalidOperand(PdfOperator.SetRgbFill, ContentFormatter.FormatColorTriple(0, 0, 1), 0, new PdfBasicObject[] { PdfNumber.Create(red), PdfNumber.Create(green), PdfNumber.Create(blue) });
        } else
        if (!validated(ref green)) {
            ReportInvalidOperand(PdfOperator.SetRgbFill, ContentFormatter.FormatColorTriple(1, 0, 1), 1, new PdfBasicObject[] { PdfNumber.Create(red), PdfNumber.Create(green), PdfNumber.Create(blue) });
        } else
        if (!validated(ref blue)) {
            ReportInvalidOperand(PdfOperator.SetRgbFill, ContentFormatter.FormatColorTriple(2, 0, 1), 2, new PdfBasicObject[] { PdfNumber.Create(red), PdfNumber.Create(green), PdfNumber.Create(blue) });
        } else {
            contentWriter.ProcessSetNonStrokingColorOperator(red, green, blue); }
    }

    public void SetCmykStroke(Double cyan, Double magenta, Double yellow, Double black) {
        // The same chained clamp-and-check as RGB, over the four CMYK components with indices 0 to
        // 3.
        if (!validated(ref cyan)) {
            ReportInvalidOperand(PdfOperator.SetCmykStroke, ContentFormatter.FormatColorTriple(0, 0, 1), 0, new PdfBasicObject[] { PdfNumber.Create(cyan), PdfNumber.Create(magenta), PdfNumber.Create(yellow), PdfNumber.Create(black) });
        } else
        if (!validated(ref magenta)) {
            ReportInvalidOperand(PdfOperator.SetCmykStroke, ContentFormatter.FormatColorTriple(1, 0, 1), 1, new PdfBasicObject[] { PdfNumber.Create(cyan), PdfNumber.Create(magenta), PdfNumber.Create(yellow), PdfNumber.Create(black) });
        } else
        if (!validated(ref yellow)) {
            ReportInvalidOperand(PdfOperator.SetCmykStroke, ContentFormatter.FormatColorTriple(2, 0, 1), 2, new PdfBasicObject[] { PdfNumber.Create(cyan), PdfNumber.Create(magenta), PdfNumber.Create(yellow), PdfNumber.Create(black) });
        } else
        if (!validated(ref black)) {
            ReportInvalidOperand(PdfOperator.SetCmykStroke, ContentFormatter.FormatColorTriple(3, 0, 1), 3, new PdfBasicObject[] { PdfNumber.Create(cyan), PdfNumber.Create(magenta), PdfNumber.Create(yellow), PdfNumber.Create(black) });
        } else {
            contentWriter.ProcessSetStrokingColorOperator(cyan, magenta, yellow, black); }
    }

    public void SetCmykFill(Double cyan, Double magenta, Double yellow, Double black) {
        if (!validated(ref cyan)) {
            ReportInvalidOperand(PdfOperator.SetCmykFill, ContentFormatter.FormatColorTriple(0, 0, 1), 0, new PdfBasicObject[] { PdfNumber.Create(cyan), PdfNumber.Create(magenta), PdfNumber.Create(yellow), PdfNumber.Create(black) });
        } else
        if (!validated(ref magenta)) {
            ReportInvalidOperand(PdfOperator.SetCmykFill, ContentFormatter.FormatColorTriple(1, 0, 1), 1, new PdfBasicObject[] { PdfNumber.Create(cyan), PdfNumber.Create(magenta), PdfNumber.Create(yellow), PdfNumber.Create(black) });
        } else
        if (!validated(ref yellow)) {
            ReportInvalidOperand(PdfOperator.SetCmykFill, ContentFormatter.FormatColorTriple(2, 0, 1), 2, new PdfBasicObject[] { PdfNumber.Create(cyan), PdfNumber.Create(magenta), PdfNumber.Create(yellow), PdfNumber.Create(black) });
        } else
        if (!validated(ref black)) {
            ReportInvalidOperand(PdfOperator.SetCmykFill, ContentFormatter.FormatColorTriple(3, 0, 1), 3, new PdfBasicObject[] { PdfNumber.Create(cyan), PdfNumber.Create(magenta), PdfNumber.Create(yellow), PdfNumber.Create(black) });
        } else {
            contentWriter.ProcessSetNonStrokingColorOperator(cyan, magenta, yellow, black); }
    }

    public void PaintXObject(PdfName name) {
        PdfShading shading;
        String msg;
        // The name is resolved to a shading through catalog.GetFonts(). A failed lookup is
        // reported against the ShadeFill operator, and the shading is drawn with
        // ProcessDrawObjectOperator.
        shading = catalog.GetFonts().TryGet(name, 0, out msg);
        if (shading == null) {
            ReportInvalidOperand(PdfOperator.ShadeFill, msg, 0, new PdfBasicObject[] { name });
            return;}

        contentWriter.ProcessDrawObjectOperator(shading);
    }

    public void BeginMarkedContent(PdfName name) {
        PdfExternalObject obj;
        String msg;
        // The name is resolved to an external object through catalog.GetImages(). A failure is
        // reported against PaintXObject, and the object is drawn with ProcessDrawObjectOperator.
        obj = catalog.GetImages().TryGet(name, 0, out msg);
        if (obj == null) {
            ReportInvalidOperand(PdfOperator.PaintXObject, msg, 0, new PdfBasicObject[] { name });
            return;}

        contentWriter.ProcessDrawObjectOperator(obj);
    }

    public void BeginMarkedContentSequence(PdfName tag) {
        // The tag is forwarded with no properties and no lookup.
        contentWriter.ProcessMarkedContentPointOperator(new PdfContentMarkTag(tag));
    }

    public void BeginMarkedContentWithProperties(PdfName tag, PdfBasicObject propertiesObject) {
        PdfContentMarkProperties properties;
        String msg;
        // The properties operand is parsed through catalog.GetSignatures(), and index 1 identifies
        // it in any message.
        properties = catalog.GetSignatures().TryParse(propertiesObject, 1, out msg);
        if (properties == null) {
            // In Fix mode, unparsable properties are dropped and the tag alone is forwarded.
            if (fixMode == ContentFixMode.Fix) {
                contentWriter.ProcessMarkedContentPointOperator(new PdfContentMarkTag(tag));
                return;}
            ReportInvalidOperand(PdfOperator.MarkedPointProperties, msg, 1, new PdfBasicObject[] { tag, propertiesObject });
            return; }

        contentWriter.ProcessMarkedContentPointOperator(new PdfContentMarkTag(tag), properties);
    }

    public void DrawMarkedContentPoint(PdfName tag) {
        contentWriter.ProcessBeginMarkedContentOperator(new PdfContentMarkTag(tag));
    }

    public void DrawMarkedContentPointWithProperties(PdfName tag, PdfBasicObject propertiesObject) {
        PdfContentMarkProperties properties;
        String msg;
        // Same parse as above; on failure in Fix mode ProcessBeginMarkedContentOperator receives
        // only the tag.
        properties = catalog.GetSignatures().TryParse(propertiesObject, 1, out msg);
        if (properties == null) {
            if (fixMode == ContentFixMode.Fix) {
                contentWriter.ProcessBeginMarkedContentOperator(new PdfContentMarkTag(tag));
                return;}
            ReportInvalidOperand(PdfOperator.BeginMarkedContentProperties, msg, 1, new PdfBasicObject[] { tag, propertiesObject });
            return; }

        contentWriter.ProcessBeginMarkedContentOperator(new PdfContentMarkTag(tag), properties);
    }

    /// <summary>
    /// End-marked-content and compatibility operators are forwarded without checking that they
    /// match an earlier begin.
    /// </summary>
    public void EndMarkedContent() {
        contentWriter.ProcessEndMarkedContentOperator();
    }

    public void BeginCompatibilitySection() {
        contentWriter.ProcessBeginCompatibilityOperator();
    }

    public void EndCompatibilitySection() {
        contentWriter.ProcessEndCompatibilityOperator();
    }

    /// <summary>
    /// Exposes the wrapped writer's Events segment directly, so readers see exactly what
    /// contentWriter records.
    /// </summary>
    public PdfStreamSegment Events {
        get { return contentWriter.Events; } }

    /// <summary>
    /// The subscription methods register the handler on the inner writer. Events raised there reach
    /// the handler without passing through this wrapper.
    /// </summary>
    public void SubscribeStateChanged(EventHandler<ContentEventArgs> handler) {
        contentWriter.SubscribeStateChanged(handler);
    }

    public void UnsubscribeStateChanged(EventHandler<ContentEventArgs> handler) {
        contentWriter.UnsubscribeStateChanged(handler);
    }

    public void SubscribeClosed(EventHandler handler) {
        contentWriter.SubscribeClosed(handler);
    }

    public void UnsubscribeClosed(EventHandler handler) {
        contentWriter.UnsubscribeClosed(handler);
    }

    /// <summary>
    /// ReportIssue is also the sink that ReportInvalidOperand uses in ReportInvalid mode.
    /// </summary>
    public void ReportIssue(TypedValueChain chain, NamedReference issue) {
        contentWriter.ReportIssue(chain, issue);
    }

    /// <summary>
    /// Object registration is forwarded with the name and operands unchanged.
    /// </summary>
    public void RegisterObject(String name, PdfOperandList operands) {
        contentWriter.RegisterObject(name, operands);
    }

    /// <summary>
    /// Finish is forwarded without any check of the disposed flag.
    /// </summary>
    public void Finish() {
        contentWriter.Finish();
    }

    public void WriteComment(String comment) {
        contentWriter.WriteComment(comment);
    }

    /// <summary>
    /// The flag is set before the inner Dispose runs, so a second or re-entrant call returns early
    /// and the inner writer is disposed once.
    /// </summary>
    public void Dispose() {
        if (disposed) {
            return; }
        disposed = true;
        contentWriter.Dispose();
    }

    /// <summary>
    /// Packs the operator and its original operands into a chain, and the error code, message,
    /// operand index and operator signature into an issue.
    /// </summary>
    private void ReportInvalidOperand(PdfOperator op, String message, Int32 operandIndex, PdfBasicObject[] operands) {
        var chain = new TypedValueChain(op, PdfOperandList.Wrap(operands));
        var issue = new NamedReference(ErrorCode.InvalidOperandValue, message, operandIndex, OperatorDispatch.GetOperatorHandler(op).GetSignature());
        // Only ReportInvalid records and continues. Every other mode throws, including Fix, which
        // reaches this point only for checks that have no repair branch.
        if (fixMode == ContentFixMode.ReportInvalid) {
            ReportIssue(chain, issue);
            return; }
        throw new WrappedPdfException(chain, issue);
    }
}
