using System;
using System.Collections.Generic;
using System.Diagnostics;

/// <summary>
/// Sits between a content-stream interpreter and a ColorPainter: it checks each operator's
/// operands, looks up named resources, and passes accepted calls on to the painter. An out-of-range
/// operand is handled by the policy. Under ClampValues the value is forced into range, or a
/// fallback is chosen, and the call goes ahead. Otherwise ReportInvalidOperand either logs a
/// diagnostic and drops the call (ReportInvalid) or throws LinkedException. Names are looked up in
/// the CategoryDefinitions. Only fonts and marked-content properties have a ClampValues fallback,
/// so other failed lookups and type mismatches throw under ClampValues. Operators that have no
/// checks are forwarded unchanged.
/// </summary>
internal sealed class ValidatedDrawingContext(ColorPainter painter, CategoryDefinitions resources, InvalidActionPolicy policy) : ContentWriter2, IDisposable
{
    /// <summary>
    /// Receives every accepted call, along with diagnostics and handler registrations. Dispose
    /// disposes it.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ColorPainter painter = painter;
    /// <summary>
    /// Source of every name lookup. Its Document is also used for the font fallbacks in
    /// SetFontAndSize.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly CategoryDefinitions resources = resources;
    /// <summary>
    /// Only ClampValues changes values. Only ReportInvalid logs and goes on; any other value makes
    /// ReportInvalidOperand throw.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly InvalidActionPolicy policy = policy;

    /// <summary>
    /// Set by the first Dispose so that the painter is disposed only once.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool disposed;

    public void SetLineWidth(double lineWidth)
    {
        // Zero is a valid width. Under ClampValues a negative width such as -2 becomes 0.
        if (lineWidth < 0)
        {
            if (policy == InvalidActionPolicy.ClampValues)
            {
                lineWidth = 0;
            }
            else
            {
                // After a report the return skips the painter, so the previous line width stays in
                // effect.
                ReportInvalidOperand(ColorSpace2.w, ErrorFactory.MustBeAtLeast(0, 0), 0, new Operand[] { NumericObject.Create(lineWidth) });
                return;
            }
        }
        painter.SetLineWidth(lineWidth);
    }

    public void SetLineCap(int lineCap)
    {
        // Valid caps are 0 to 2. Under ClampValues, -1 becomes 0 and 5 becomes 2, so the cast
        // below always gets a defined value.
        if (lineCap < 0 || lineCap > 2)
        {
            if (policy == InvalidActionPolicy.ClampValues)
            {
                lineCap = Math.Min(Math.Max(lineCap, 0), 2);
            }
            else
            {
                ReportInvalidOperand(ColorSpace2.J, ErrorFactory.MustBeInRange(0, 0, 2), 0, new Operand[] { CachedNumber.FromInt32(lineCap) });
                return;
            }
        }
        painter.SetLineCap((LineCapStyle)lineCap);
    }

    public void SetLineJoin(int lineJoin)
    {
        // Same 0 to 2 range and clamping as the line cap.
        if (lineJoin < 0 || lineJoin > 2)
        {
            if (policy == InvalidActionPolicy.ClampValues)
            {
                lineJoin = Math.Min(Math.Max(lineJoin, 0), 2);
            }
            else
            {
                ReportInvalidOperand(ColorSpace2.j, ErrorFactory.MustBeInRange(0, 0, 2), 0, new Operand[] { CachedNumber.FromInt32(lineJoin) });
                return;
            }
        }
        painter.SetLineJoin((LineJoin)lineJoin);
    }

    public void SetMiterLimit(double miterLimit)
    {
        // The miter limit must be at least 1. Under ClampValues, 0.5 becomes 1.
        if (miterLimit < 1)
        {
            if (policy == InvalidActionPolicy.ClampValues)
            {
                miterLimit = 1;
            }
            else
            {
                ReportInvalidOperand(ColorSpace2.M, ErrorFactory.MustBeAtLeast(0, 1), 0, new Operand[] { NumericObject.Create(miterLimit) });
                return;
            }
        }
        painter.SetMiterLimit(miterLimit);
    }

    public void SetLineDash(PdfArray dashArray, double lineDashPhase)
    {
        // The values are checked into a new array, so the caller's PdfArray is never changed.
        double[] array = dashArray.Count > 0 ? new double[dashArray.Count] : Array.Empty<double>();
        double totalDashArrayValue = 0;

        for (int i = 0; i < dashArray.Count; i++)
        {
            Operand element = dashArray[i];
            // A non-number element cannot be clamped, so it is reported under every policy, and
            // under ClampValues that report throws.
            if (element.Kind() != PdfObjectType.Number)
            {
                ReportInvalidOperand(ColorSpace2.d, ErrorFactory.ElementTypeMismatch(0, i, ArrayAccessor.GetName(element.Kind()), ArrayAccessor.GetName(PdfObjectType.Number)), 0, new Operand[] { dashArray, NumericObject.Create(lineDashPhase) });
                return;
            }
            double dashArrayValue = ((NumericObject)element).GetValue();
            // Each negative element is clamped on its own, so [3, -1] becomes [3, 0] with a sum of
            // 3.
            if (dashArrayValue < 0)
            {
                if (policy == InvalidActionPolicy.ClampValues)
                {
                    dashArrayValue = 0;
                }
                else
                {
                    ReportInvalidOperand(ColorSpace2.d, ErrorFactory.ElementMustBeAtLeast(0, i, 0), 0, (new Operand[]
                {
                    dashArray,
                    NumericObject.Create(lineDashPhase),
                }));
                    return;
                }
            }
            array[i] = dashArrayValue;
            totalDashArrayValue += dashArrayValue;
        }
        // A dash array is either empty or "valid", i.e. a dash array with the sum of values zero is invalid.

        if (array.Length != 0 && totalDashArrayValue == 0)
        {
            // Under ClampValues an all-zero array is replaced by an empty one, which means a solid
            // line: [0, -2] clamps to [0, 0], the sum is 0, and the result is empty.
            if (policy == InvalidActionPolicy.ClampValues)
            {
                array = Array.Empty<double>();
            }
            else
            {
                ReportInvalidOperand(ColorSpace2.d, ErrorFactory.SumMustBeNonZero(0, 0), 0, (new Operand[]
            {
                dashArray,
                NumericObject.Create(lineDashPhase),
            }));
                return;
            }
        }

        // The phase is checked after the array has been fixed up. For example, [0, 0] with phase 5
        // first becomes empty, then the else branch sets the phase to 0. The reports use operand
        // index 1 to point at the phase.
        if (lineDashPhase < 0)
        {
            if (policy == InvalidActionPolicy.ClampValues)
            {
                lineDashPhase = 0;
            }
            else
            {
                ReportInvalidOperand(ColorSpace2.d, ErrorFactory.MustBeAtLeast(1, 0), 1, (new Operand[]
                {
                    dashArray,
                    NumericObject.Create(lineDashPhase),
                }));
                return;
            }
        }
        else if (lineDashPhase > 0 && array.Length == 0)
        {
            if (policy == InvalidActionPolicy.ClampValues)
            {
                lineDashPhase = 0;
            }
            else
            {
                ReportInvalidOperand(ColorSpace2.d, ErrorFactory.MustBeEqual(1, 0), 1, (new Operand[]
                {
                    dashArray,
                    NumericObject.Create(lineDashPhase),
                }));
                return;
            }
        }
        // Weights is built from the checked copy and the possibly clamped phase.
        painter.SetLineDash(new Weights(array, lineDashPhase));
    }

    public void SetFillPaint(Utf8Sequence intentName)
    {
        // The name is wrapped as a rendering intent without any lookup or validation.
        painter.SetRenderingIntent(new RenderingIntentValue(intentName));
    }

    public void SetOpacityPercent(double flatness)
    {
        // The value passed to SetFlatness must be in the range 0 to 100. Under ClampValues, 150
        // becomes 100 and -5 becomes 0.
        if (flatness < 0 || flatness > 100)
        {
            if (policy == InvalidActionPolicy.ClampValues)
            {
                flatness = Math.Min(Math.Max(flatness, 0), 100);
            }
            else
            {
                ReportInvalidOperand(ColorSpace2.i, ErrorFactory.MustBeInRange(0, 0, 100), 0, new Operand[] { NumericObject.Create(flatness) });
                return;
            }
        }
        painter.SetFlatness(flatness);
    }

    public void SetFontFamily(Utf8Sequence graphicsStateName)
    {
        // Resolve looks the name up among the ExtGStates. On failure it returns null and fills
        // errorParamName with the message used in the report.
        DefaultValueSource graphicsState = resources.GetExtGStates().Resolve(graphicsStateName, 0, out var errorParamName);

        if (graphicsState == null)
        {
            // There is no fallback here, so under ClampValues this report throws.
            ReportInvalidOperand(ColorSpace2.gs, errorParamName, 0, new Operand[] { graphicsStateName });
            return;
        }

        painter.SetGraphicsState(graphicsState);
    }

    public void BeginPath()
    {
        painter.BeginPath();
    }

    public void ClosePath()
    {
        painter.ClosePath();
    }

    public void Transform(double a, double b, double c, double d, double e, double f)
    {
        painter.Transform(a, b, c, d, e, f);
    }

    public void MoveTo(double x, double y)
    {
        painter.MoveTo(new Point2D(x, y));
    }

    public void LineTo(double x, double y)
    {
        painter.LineTo(new Point2D(x, y));
    }

    public void CurveTo(double x1, double y1, double x2, double y2, double x3, double y3)
    {
        painter.CurveTo(new Point2D(x1, y1), new Point2D(x2, y2), new Point2D(x3, y3));
    }

    public void AppendRectangle(double x1, double y1, double x2, double y2)
    {
        painter.AppendRectangle(new Point2D(x1, y1), new Point2D(x2, y2));
    }

    public void QuadraticCurveTo(double x1, double y1, double x2, double y2)
    {
        painter.QuadraticCurveTo(new Point2D(x1, y1), new Point2D(x2, y2));
    }

    public void CloseSubpath()
    {
        painter.CloseSubpath();
    }

    public void AddArc(double x, double y, double width, double height)
    {
        painter.AddArc(new Point2D(x, y), width, height);
    }

    public void Stroke()
    {
        painter.Stroke();
    }

    public void FillPath()
    {
        painter.FillPath();
    }

    public void Save()
    {
        painter.Save();
    }

    public void Restore()
    {
        painter.Restore();
    }

    public void ResetTransform()
    {
        painter.ResetTransform();
    }

    public void EndPath()
    {
        painter.EndPath();
    }

    public void BeginText()
    {
        painter.BeginText();
    }

    public void EndText()
    {
        painter.EndText();
    }

    public void BeginGroup()
    {
        painter.BeginGroup();
    }

    public void EndGroup()
    {
        painter.EndGroup();
    }

    public void Clip()
    {
        painter.Clip();
    }

    public void ShowPage()
    {
        painter.ShowPage();
    }

    public void BeginDocument()
    {
        painter.BeginDocument();
    }

    public void EndDocument()
    {
        painter.EndDocument();
    }

    public void SetCharacterSpacing(double spacing)
    {
        painter.SetCharacterSpacing(spacing);
    }

    public void SetHorizontalScaling(double scale)
    {
        painter.SetHorizontalScaling(scale);
    }

    public void SetWordSpacing(double spacing)
    {
        painter.SetWordSpacing(spacing);
    }

    public void SetLeading(double leading)
    {
        painter.SetLeading(leading);
    }

    public void SetFontAndSize(Utf8Sequence fontName, double fontSize)
    {
        FontObject font = resources.GetFonts().Resolve(fontName, 0, out var errorParamName);

        // The fallback runs only under ClampValues and only when the resources have a document. It
        // tries a standard 14 font that FontFamilyQuery matches to the name, then the document's
        // default font, then Helvetica.
        if (font == null && policy == InvalidActionPolicy.ClampValues)
        {
            PdfDocument2 document = resources.Document;
            if (document != null)
            {
                // None means the name matched no standard font, and this step is skipped.
                Standard14Font standardFont = new FontFamilyQuery(fontName).GetStandardFont();
                if (standardFont != Standard14Font.None)
                {
                    font = document.GetStandardFont(EnumConverter.GetName<Standard14Font>(standardFont).ToString());
                }
                if (font == null)
                {
                    // Any exception from GetDefaultFont is discarded so that the chain can go on
                    // to Helvetica.
                    try
                    {
                        font = document.GetDefaultFont();
                    }
                    catch
                    {
                    }
                }
                if (font == null)
                {
                    font = document.GetStandardFont(EnumConverter.GetName<Standard14Font>(Standard14Font.Helvetica).ToString());
                }
            }
        }

        // Reached under the other policies, or under ClampValues when there is no document or
        // every fallback returned null.
        if (font == null)
        {
            ReportInvalidOperand(ColorSpace2.Tf, errorParamName, 0, new Operand[] { fontName, NumericObject.Create(fontSize) });
            return;
        }

        painter.SetFontAndSize(font, fontSize);
    }

    public void SetTextRenderMode(int renderMode)
    {
        // Valid modes are 0 to 7. Under ClampValues, 9 becomes 7 and -1 becomes 0.
        if (renderMode < 0 || renderMode > 7)
        {
            if (policy == InvalidActionPolicy.ClampValues)
            {
                renderMode = Math.Min(Math.Max(renderMode, 0), 7);
            }
            else
            {
                ReportInvalidOperand(ColorSpace2.Tr, ErrorFactory.MustBeInRange(0, 0, 7), 0, new Operand[] { CachedNumber.FromInt32(renderMode) });
                return;
            }
        }
        painter.SetTextRenderMode((PaintOperator)renderMode);
    }

    public void SetTextRise(double rise)
    {
        painter.SetTextRise(rise);
    }

    public void MoveTextPosition(double tx, double ty)
    {
        painter.MoveTextPosition(new Point2D(tx, ty));
    }

    public void SetTextPosition(double tx, double ty)
    {
        painter.SetTextPosition(new Point2D(tx, ty));
    }

    public void SetTextMatrix(double a, double b, double c, double d, double e, double f)
    {
        painter.SetTextMatrix(a, b, c, d, e, f);
    }

    /// <summary>
    /// Uses the MoveTextPosition overload that takes no offset, unlike MoveTextPosition above,
    /// which passes (tx, ty).
    /// </summary>
    public void MoveToNextLine()
    {
        painter.MoveTextPosition();
    }

    public void ShowTextString(ByteSequence text)
    {
        painter.ShowTextString(new FormulaValue2(text));
    }

    public void ShowKernedText(ByteSequence text)
    {
        painter.ShowText(new FormulaValue2(text));
    }

    public void ShowTextAt(double wordSpacing, double characterSpacing, ByteSequence text)
    {
        painter.ShowText(wordSpacing, characterSpacing, new FormulaValue2(text));
    }

    public void SetTextItems(PdfArray items)
    {
        // Every element must be a number or a string. The first element of any other kind aborts
        // the whole operator, so nothing in the array is shown.
        for (var i = 0; i < items.Count; i++)
        {
            var value = items[i];
            switch (value.Kind())
            {
                case PdfObjectType.Number:
                case PdfObjectType.String:
                    continue;

                default:
                    ReportInvalidOperand(ColorSpace2.TJ, ErrorFactory.ElementTypeMismatch(0, i, ArrayAccessor.GetName(items[i].Kind()), ArrayAccessor.GetName(PdfObjectType.String)), 0, new Operand[] { items });
                    return;
            }
        }
        // The whole array goes to the painter as one value. Strings and numbers are not split
        // apart here.
        painter.ShowTextItems(new FormulaValue2(items));
    }

    public void SetStartPoint(double wx, double wy)
    {
        // wx must not be negative and wy must be exactly 0. Under ClampValues, (-3, 2) becomes (0,
        // 0).
        if (wx < 0)
        {
            if (policy == InvalidActionPolicy.ClampValues)
            {
                wx = 0;
            }
            else
            {
                ReportInvalidOperand(ColorSpace2.d0, ErrorFactory.MustBeAtLeast(0, 0), 0, new Operand[] { NumericObject.Create(wx), NumericObject.Create(wy) });
                return;
            }
        }

        if (wy != 0)
        {
            if (policy == InvalidActionPolicy.ClampValues)
            {
                wy = 0;
            }
            else
            {
                // Operand index 1 points at wy.
                ReportInvalidOperand(ColorSpace2.d0, ErrorFactory.MustBeEqual(1, 0), 1, new Operand[] { NumericObject.Create(wx), NumericObject.Create(wy) });
                return;
            }
        }
        painter.SetGlyphMetrics(new Point2D(wx, wy));
    }

    public void AddBezierSegment(double wx, double wy, double llx, double lly, double urx, double ury)
    {
        // The width checks are the same as in SetStartPoint, but here each report carries all six
        // operands.
        if (wx < 0)
        {
            if (policy == InvalidActionPolicy.ClampValues)
            {
                wx = 0;
            }
            else
            {
                ReportInvalidOperand(ColorSpace2.d1, ErrorFactory.MustBeAtLeast(0, 0), 0, (new Operand[]
                {
                    NumericObject.Create(wx),
                    NumericObject.Create(wy),
                    NumericObject.Create(llx),
                    NumericObject.Create(lly),
                    NumericObject.Create(urx),
                    NumericObject.Create(ury),
                }));
                return;
            }
        }

        if (wy != 0)
        {
            if (policy == InvalidActionPolicy.ClampValues)
            {
                wy = 0;
            }
            else
            {
                ReportInvalidOperand(ColorSpace2.d1, ErrorFactory.MustBeEqual(1, 0), 1, (new Operand[]
                {
                    NumericObject.Create(wx),
                    NumericObject.Create(wy),
                    NumericObject.Create(llx),
                    NumericObject.Create(lly),
                    NumericObject.Create(urx),
                    NumericObject.Create(ury),
                }));
                return;
            }
        }

        // The box's lower-left corner must not lie past its upper-right corner on either axis.
        // Clamping collapses the box onto the upper edge: llx 10 with urx 4 gives llx 4, which is
        // zero width.
        if (llx > urx)
        {
            if (policy == InvalidActionPolicy.ClampValues)
            {
                llx = urx;
            }
            else
            {
                // Operand index 2 points at llx. The lly check below uses index 3.
                ReportInvalidOperand(ColorSpace2.d1, ErrorFactory.MustBeAtLeast(4, llx), 2, (new Operand[]
                {
                    NumericObject.Create(wx),
                    NumericObject.Create(wy),
                    NumericObject.Create(llx),
                    NumericObject.Create(lly),
                    NumericObject.Create(urx),
                    NumericObject.Create(ury),
                }));
                return;
            }
        }

        if (lly > ury)
        {
            if (policy == InvalidActionPolicy.ClampValues)
            {
                lly = ury;
            }
            else
            {
                ReportInvalidOperand(ColorSpace2.d1, ErrorFactory.MustBeAtLeast(5, lly), 3, (new Operand[]
                {
                    NumericObject.Create(wx),
                    NumericObject.Create(wy),
                    NumericObject.Create(llx),
                    NumericObject.Create(lly),
                    NumericObject.Create(urx),
                    NumericObject.Create(ury),
                }));
                return;
            }
        }
        // The painter gets both the width vector and the two corners of the box.
        painter.SetGlyphMetrics(new Point2D(wx, wy), new Point2D(llx, lly), new Point2D(urx, ury));
    }

    public void DrawImageResource(Utf8Sequence colorSpaceName)
    {
        // Resolves a color space by name. The result becomes the stroke color space, while
        // SetImageMask below sets the fill color space.
        ColorSpace3 colorSpace = resources.GetColorSpaces().Resolve(colorSpaceName, 0, out var errorParamName);

        if (colorSpace == null)
        {
            ReportInvalidOperand(ColorSpace2.CS, errorParamName, 0, new Operand[] { colorSpaceName });
            return;
        }

        painter.SetStrokeColorSpace(colorSpace);
    }

    public void SetImageMask(Utf8Sequence colorSpaceName)
    {
        ColorSpace3 colorSpace = resources.GetColorSpaces().Resolve(colorSpaceName, 0, out var errorParamName);

        if (colorSpace == null)
        {
            ReportInvalidOperand(ColorSpace2.cs, errorParamName, 0, new Operand[] { colorSpaceName });
            return;
        }

        painter.SetFillColorSpace(colorSpace);
    }

    public void SetColorComponents(IList<double> components)
    {
        // The components are forwarded with no count or range check.
        painter.SetStrokeColor(components);
    }

    public void SetColorComponentsWithSpace(IList<double> components, Utf8Sequence patternName)
    {
        PdfObjectBase2 pattern = null;
        // A null pattern name means a plain color with no pattern, so only names that are given
        // are looked up.
        if (patternName != null)
        {
            pattern = resources.GetPatterns().Resolve(patternName, 0, out var errorParamName);

            if (pattern == null)
            {
                // Operand index is the component count because the name follows the components:
                // with three components the name is operand 3. Null components count as 0.
                ReportInvalidOperand(ColorSpace2.SCN, errorParamName, components?.Count ?? 0, OperandList.ToOperands(components, patternName));
                return;
            }
        }
        painter.SetStrokeColor(components, pattern);
    }

    public void SetFillColor(IList<double> components)
    {
        painter.SetFillColor(components);
    }

    public void SetFillColorWithSpace(IList<double> components, Utf8Sequence patternName)
    {
        PdfObjectBase2 pattern = null;

        if (patternName != null)
        {
            pattern = resources.GetPatterns().Resolve(patternName, 0, out var errorParamName);

            if (pattern == null)
            {
                ReportInvalidOperand(ColorSpace2.scn, errorParamName, components?.Count ?? 0, OperandList.ToOperands(components, patternName));
                return;
            }
        }

        painter.SetFillColor(components, pattern);
    }

    /// <summary>
    /// Under ClampValues clamps into [0,1] and returns true, so 1.4 becomes 1. Under any other
    /// policy an out-of-range value returns false, so the caller reports it and drops the operator.
    /// </summary>
    private bool ClampToUnitRange(ref double value)
    {
        // NaN fails both comparisons, so it is returned unchanged with true.
        if (value < 0 || value > 1)
        {
            if (policy != InvalidActionPolicy.ClampValues)
            {
                return false;
            }
            value = Math.Min(Math.Max(value, 0), 1);
        }
        return true;
    }

    public void SetGrayLevel(double gray)
    {
        if (ClampToUnitRange(ref gray))
        {
            painter.SetStrokeColor(gray);
            return;
        }
        // Reached only when the policy is not ClampValues, because ClampToUnitRange returns false
        // only then.
        ReportInvalidOperand(ColorSpace2.G, ErrorFactory.MustBeInRange(0, 0, 1), 0, new Operand[] { NumericObject.Create(gray) });
    }

    public void SetFillGray(double gray)
    {
        if (ClampToUnitRange(ref gray))
        {
            painter.SetFillColor(gray);
            return;
        }
        ReportInvalidOperand(ColorSpace2.g, ErrorFactory.MustBeInRange(0, 0, 1), 0, new Operand[] { NumericObject.Create(gray) });
    }

    public void SetRgbColor(double red, double green, double blue)
    {
        // Components are checked in order and the first failure stops the call. For example, (0.5,
        // 1.2, 0.3) under ReportInvalid reports operand index 1, for green.
        if (!ClampToUnitRange(ref red))
        {
            ReportInvalidOperand(ColorSpace2.RG, ErrorFactory.MustBeInRange(0, 0, 1), 0, new Operand[] { NumericObject.Create(red), NumericObject.Create(green), NumericObject.Create(blue) });
            return;
        }
        if (!ClampToUnitRange(ref green))
        {
            ReportInvalidOperand(ColorSpace2.RG, ErrorFactory.MustBeInRange(1, 0, 1), 1, new Operand[] { NumericObject.Create(red), NumericObject.Create(green), NumericObject.Create(blue) });
            return;
        }
        if (!ClampToUnitRange(ref blue))
        {
            ReportInvalidOperand(ColorSpace2.RG, ErrorFactory.MustBeInRange(2, 0, 1), 2, new Operand[] { NumericObject.Create(red), NumericObject.Create(green), NumericObject.Create(blue) });
            return;
        }
        painter.SetStrokeColor(red, green, blue);
    }

    public void SetFillRgbColor(double red, double green, double blue)
    {
        if (!ClampToUnitRange(ref red))
        {
            ReportInvalidOperand(ColorSpace2.rg, ErrorFactory.MustBeInRange(0, 0, 1), 0, new Operand[] { NumericObject.Create(red), NumericObject.Create(green), NumericObject.Create(blue) });
            return;
        }
        if (!ClampToUnitRange(ref green))
        {
            ReportInvalidOperand(ColorSpace2.rg, ErrorFactory.MustBeInRange(1, 0, 1), 1, new Operand[] { NumericObject.Create(red), NumericObject.Create(green), NumericObject.Create(blue) });
            return;
        }
        if (!ClampToUnitRange(ref blue))
        {
            ReportInvalidOperand(ColorSpace2.rg, ErrorFactory.MustBeInRange(2, 0, 1), 2, new Operand[] { NumericObject.Create(red), NumericObject.Create(green), NumericObject.Create(blue) });
            return;
        }
        painter.SetFillColor(red, green, blue);
    }

    public void SetCmykColor(double cyan, double magenta, double yellow, double black)
    {
        // Same order as the RGB checks, with indices 0 to 3 for cyan, magenta, yellow and black,
        // and the result is applied as the stroke color.
        if (!ClampToUnitRange(ref cyan))
        {
            ReportInvalidOperand(ColorSpace2.K, ErrorFactory.MustBeInRange(0, 0, 1), 0, new Operand[] { NumericObject.Create(cyan), NumericObject.Create(magenta), NumericObject.Create(yellow), NumericObject.Create(black) });
            return;
        }
        if (!ClampToUnitRange(ref magenta))
        {
            ReportInvalidOperand(ColorSpace2.K, ErrorFactory.MustBeInRange(1, 0, 1), 1, new Operand[] { NumericObject.Create(cyan), NumericObject.Create(magenta), NumericObject.Create(yellow), NumericObject.Create(black) });
            return;
        }
        if (!ClampToUnitRange(ref yellow))
        {
            ReportInvalidOperand(ColorSpace2.K, ErrorFactory.MustBeInRange(2, 0, 1), 2, new Operand[] { NumericObject.Create(cyan), NumericObject.Create(magenta), NumericObject.Create(yellow), NumericObject.Create(black) });
            return;
        }
        if (!ClampToUnitRange(ref black))
        {
            ReportInvalidOperand(ColorSpace2.K, ErrorFactory.MustBeInRange(3, 0, 1), 3, new Operand[] { NumericObject.Create(cyan), NumericObject.Create(magenta), NumericObject.Create(yellow), NumericObject.Create(black) });
            return;
        }
        painter.SetStrokeColor(cyan, magenta, yellow, black);
    }

    public void SetFillCmykColor(double cyan, double magenta, double yellow, double black)
    {
        if (!ClampToUnitRange(ref cyan))
        {
            ReportInvalidOperand(ColorSpace2.k, ErrorFactory.MustBeInRange(0, 0, 1), 0, new Operand[] { NumericObject.Create(cyan), NumericObject.Create(magenta), NumericObject.Create(yellow), NumericObject.Create(black) });
            return;
        }
        if (!ClampToUnitRange(ref magenta))
        {
            ReportInvalidOperand(ColorSpace2.k, ErrorFactory.MustBeInRange(1, 0, 1), 1, new Operand[] { NumericObject.Create(cyan), NumericObject.Create(magenta), NumericObject.Create(yellow), NumericObject.Create(black) });
            return;
        }
        if (!ClampToUnitRange(ref yellow))
        {
            ReportInvalidOperand(ColorSpace2.k, ErrorFactory.MustBeInRange(2, 0, 1), 2, new Operand[] { NumericObject.Create(cyan), NumericObject.Create(magenta), NumericObject.Create(yellow), NumericObject.Create(black) });
            return;
        }
        if (!ClampToUnitRange(ref black))
        {
            ReportInvalidOperand(ColorSpace2.k, ErrorFactory.MustBeInRange(3, 0, 1), 3, new Operand[] { NumericObject.Create(cyan), NumericObject.Create(magenta), NumericObject.Create(yellow), NumericObject.Create(black) });
            return;
        }
        painter.SetFillColor(cyan, magenta, yellow, black);
    }

    public void SetExtGStateResource(Utf8Sequence shadingName)
    {
        // Resolves the name among the shadings and draws the result at once with DrawResource.
        ExtGStateResource shading = resources.GetShadings().Resolve(shadingName, 0, out var errorParamName);

        if (shading == null)
        {
            ReportInvalidOperand(ColorSpace2.sh, errorParamName, 0, new Operand[] { shadingName });
            return;
        }

        painter.DrawResource(shading);
    }

    public void SetShadingResource(Utf8Sequence xObjectName)
    {
        // Resolves the name among the XObjects and draws the result with DrawResource.
        PdfObjectBase xObject = resources.GetXObjects().Resolve(xObjectName, 0, out var errorParamName);

        if (xObject == null)
        {
            ReportInvalidOperand(ColorSpace2.Do, errorParamName, 0, new Operand[] { xObjectName });
            return;
        }

        painter.DrawResource(xObject);
    }

    public void MarkPoint(Utf8Sequence tag)
    {
        // The tag is wrapped in a StyleInfo and marked without any property dictionary.
        painter.MarkPoint(new StyleInfo(tag));
    }

    public void DrawPattern(Utf8Sequence tag, Operand properties)
    {
        // The properties operand is resolved with operand index 1. Under ClampValues a failed
        // lookup falls back to a plain marked point that keeps only the tag.
        DictionaryWrapper dictionary = resources.GetProperties().Resolve(properties, 1, out var errorParamName);

        if (dictionary == null)
        {
            if (policy == InvalidActionPolicy.ClampValues)
            {
                painter.MarkPoint(new StyleInfo(tag));
                return;
            }
            ReportInvalidOperand(ColorSpace2.DP, errorParamName, 1, new Operand[] { tag, properties });
            return;
        }

        painter.MarkPoint(new StyleInfo(tag), dictionary);
    }

    public void DrawInlineImage(Utf8Sequence tag)
    {
        // Begins a marked section with the tag only, and no property lookup.
        painter.BeginMarkedSection(new StyleInfo(tag));
    }

    public void DrawNamedPattern(Utf8Sequence tag, Operand properties)
    {
        // Same lookup and ClampValues fallback as DrawPattern, but it begins a marked section
        // instead of marking a point.
        DictionaryWrapper dictionary = resources.GetProperties().Resolve(properties, 1, out var errorParamName);

        if (dictionary == null)
        {
            if (policy == InvalidActionPolicy.ClampValues)
            {
                painter.BeginMarkedSection(new StyleInfo(tag));
                return;
            }
            ReportInvalidOperand(ColorSpace2.BDC, errorParamName, 1, new Operand[] { tag, properties });
            return;
        }

        painter.BeginMarkedSection(new StyleInfo(tag), dictionary);
    }

    public void BeginMarkedContent()
    {
        painter.BeginMarkedContent();
    }

    public void EndMarkedContent()
    {
        painter.EndMarkedContent();
    }

    public void Complete()
    {
        painter.Complete();
    }

    public DiagnosticLog Diagnostics()
    {
        // The log belongs to the painter, so diagnostics logged under ReportInvalid show up here.
        return painter.Log;
    }

    public void AddValueChangedHandler(EventHandler<ChangeEventArgs> handler)
    {
        painter.AddValueChangedHandler(handler);
    }

    public void RemoveValueChangedHandler(EventHandler<ChangeEventArgs> handler)
    {
        painter.RemoveValueChangedHandler(handler);
    }

    public void AddClosedHandler(EventHandler handler)
    {
        painter.AddClosedHandler(handler);
    }

    public void RemoveClosedHandler(EventHandler handler)
    {
        painter.RemoveClosedHandler(handler);
    }

    public void ReportDiagnostic(ErrorContext context, Operand2 detail)
    {
        // ReportInvalidOperand also routes through here under ReportInvalid, so every logged
        // operand error reaches the painter.
        painter.ReportDiagnostic(context, detail);
    }

    public void SetMetadata(string key, OperandList values)
    {
        painter.SetMetadata(key, values);
    }

    public void Flush()
    {
        painter.Flush();
    }

    public void SetAuthor(string author)
    {
        painter.SetAuthor(author);
    }

    public void Dispose()
    {
        // Repeated calls do nothing, so the painter is disposed only once.
        if (disposed)
        {
            return;
        }
        disposed = true;
        painter.Dispose();
    }

    private void ReportInvalidOperand(ColorSpace2 operatorName, string message, int operandIndex, Operand[] operands)
    {
        // The context records the operator and all of its operands. The detail records the kind,
        // the message, the index of the bad operand and the operator's description from
        // OperandFactory.
        ErrorContext context = new ErrorContext(operatorName, OperandList.Create(operands));
        Operand2 detail = new Operand2(DiagnosticKind.InvalidOperandValue, message, operandIndex, OperandFactory.Get(operatorName).Describe());

        // Only ReportInvalid logs and returns. ClampValues and any other policy reach the throw,
        // which matters for the checks that clamping cannot fix, such as type mismatches and
        // failed lookups.
        if (policy == InvalidActionPolicy.ReportInvalid)
        {
            ReportDiagnostic(context, detail);
            return;
        }

        throw new LinkedException(context, detail);
    }
}
