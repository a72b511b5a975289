/// <summary>
/// Routes PDF content-stream operators to per-operator handler objects and provides the operand
/// checks those handlers use. ApplyOperation and its variants look up the handler and let it act on
/// a writer. TryApplyOperator first asks the handler, through GetObject, to validate the operands,
/// and reports any failure through the writer instead. The Validate helpers check count first, then
/// types from left to right. They return null on success or a NamedReference describing the first
/// problem, built with the handler's GetObjectCount.
/// </summary>
internal static class OperatorDispatch {
    /// <summary>
    /// One static handler instance serves each operator, so any state a handler keeps is shared by
    /// every writer. The indexer throws KeyNotFoundException for an operator missing from this
    /// table; only TryApplyOperator tolerates that case.
    /// </summary>
    private static readonly System.Collections.Generic.Dictionary<PdfOperator, IDocumentSource2> handlers = new System.Collections.Generic.Dictionary<PdfOperator, IDocumentSource2>(){{ PdfOperator.SetLineWidth, new SetLineWidthOperator() }, { PdfOperator.SetLineCap, new GraphicsStateOperator3() }, { PdfOperator.SetLineJoin, new GraphicsStateOperator2() }, { PdfOperator.SetMiterLimit, new ContentOperatorHandler() }, { PdfOperator.SetDashPattern, new GraphicsStateOperator4() }, { PdfOperator.SetRenderingIntent, new GraphicsStateOperator5() }, { PdfOperator.SetFlatness, new btz() }, { PdfOperator.SetExtGState, new GraphicsStateOperator() }, { PdfOperator.SaveGraphicsState, new GraphicsStateOperation() }, { PdfOperator.RestoreGraphicsState, new SaveStateOperator() }, { PdfOperator.ConcatMatrix, new ConcatMatrixOperator() }, { PdfOperator.MoveTo, new MoveToOperator2() }, { PdfOperator.LineTo, new MoveToOperator() }, { PdfOperator.CurveTo, new CurveToOperator() }, { PdfOperator.CurveToV, new CurveToOperator3() }, { PdfOperator.CurveToY, new CurveYOperator() }, { PdfOperator.ClosePath, new PathConstructionOperator() }, { PdfOperator.AppendRectangle, new RectangleOperator() }, { PdfOperator.StrokePath, new DefaultStyleProvider() }, { PdfOperator.CloseStrokePath, new PathPaintingOperator2() }, { PdfOperator.FillPath, new PathPaintOperator() }, { PdfOperator.FillPathObsolete, new acv() }, { PdfOperator.FillPathEvenOdd, new PaintPathOperation() }, { PdfOperator.FillAndStroke, new PathPaintingOptions() }, { PdfOperator.FillAndStrokeEvenOdd, new FillStrokeEvenOddOperator() }, { PdfOperator.CloseFillAndStroke, new PathPaintingOperator() }, { PdfOperator.CloseFillAndStrokeEvenOdd, new egn() }, { PdfOperator.EndPath, new fef() }, { PdfOperator.ClipNonZero, new ClipOperator() }, { PdfOperator.ClipEvenOdd, new ClassCodeProvider() }, { PdfOperator.BeginText, new dkn() }, { PdfOperator.EndText, new TextRenderContext() }, { PdfOperator.SetCharSpacing, new CharacterSpacingOperator() }, { PdfOperator.SetWordSpacing, new WordSpacingOperator() }, { PdfOperator.SetHorizontalScale, new NumberOperator() }, { PdfOperator.SetTextLeading, new fla() }, { PdfOperator.SetFont, new TextStateOperator() }, { PdfOperator.SetTextRenderMode, new TextOperatorHandler() }, { PdfOperator.SetTextRise, new TextRiseOperator() }, { PdfOperator.MoveTextPosition, new TextMoveOperator() }, { PdfOperator.MoveTextSetLeading, new fgq() }, { PdfOperator.SetTextMatrix, new CubicCurveOperator() }, { PdfOperator.MoveToNextLine, new gkt() }, { PdfOperator.ShowText, new ShowTextOperator() }, { PdfOperator.MoveNextLineShowText, new dzu() }, { PdfOperator.MoveNextLineShowTextSpaced, new hkz() }, { PdfOperator.ShowTextArray, new TextArrayOperator() }, { PdfOperator.SetGlyphWidth, new Type3FontEntry() }, { PdfOperator.SetGlyphWidthBBox, new CurveToOperator2() }, { PdfOperator.SetStrokeColorSpace, new NameOperator2() }, { PdfOperator.SetFillColorSpace, new SetColorSpaceOperator() }, { PdfOperator.SetStrokeColor, new ColorOperator() }, { PdfOperator.SetStrokeColorN, new SetColorExtendedDescriptor() }, { PdfOperator.SetFillColor, new PdfNumberObject() }, { PdfOperator.SetFillColorN, new SetColorOperator() }, { PdfOperator.SetGrayStroke, new fle() }, { PdfOperator.SetGrayFill, new tm() }, { PdfOperator.SetRgbStroke, new SetStrokeRgbOperator() }, { PdfOperator.SetRgbFill, new dko() }, { PdfOperator.SetCmykStroke, new frc() }, { PdfOperator.SetCmykFill, new PdfRectangleHandler() }, { PdfOperator.ShadeFill, new egm() }, { PdfOperator.BeginInlineImage, new InlineImageOperator() }, { PdfOperator.PaintXObject, new NameOperator() }, { PdfOperator.MarkedPoint, new gks() }, { PdfOperator.MarkedPointProperties, new MarkedContentOperator() }, { PdfOperator.BeginMarkedContent, new BeginMarkedContentOperator() }, { PdfOperator.BeginMarkedContentProperties, new MarkedContentOperator2() }, { PdfOperator.EndMarkedContent, new EndMarkedContentDescriptor() }, { PdfOperator.BeginCompatibility, new DocumentRenderSettings() }, { PdfOperator.EndCompatibility, new BlendModeDefaults() }};
    public static void ApplyOperation(this IPdfContentWriter writer, TypedValueChain operation) {
        // The chain's head is the operator and its tail is the operand list. No operand validation
        // happens on this path.
        handlers[operation.GetHead()].__nea8dcac322bcebc51ac1b747(operation.GetTail(), writer);
    }
    public static void ApplyOperations(this IPdfContentWriter writer, System.Collections.Generic.IList<TypedValueChain> operations, int count) {
        // Only the first count entries run, in list order, so count must not exceed
        // operations.Count.
        for (int index = 0; index < count; index++) {
            ApplyOperation(writer, operations[index]);
        }
    }
    public static void ApplyOperator(this IPdfContentWriter writer, PdfOperator op) {
        // Runs the handler with a null operand list, unlike ApplyOperation, which passes the
        // chain's tail.
        handlers[op].__nea8dcac322bcebc51ac1b747(null, writer);
    }
    public static bool TryApplyOperator(this IPdfContentWriter writer, PdfOperator op, PdfOperandList operands) {
        IDocumentSource2 handler;
        // Returns true for any known operator, whether or not its operands passed. False means no
        // handler exists and nothing was written or reported.
        if (handlers.TryGetValue(op, out handler)) {
            NamedReference error = handler.GetObject(operands);
            if (error == null) {
                handler.__nea8dcac322bcebc51ac1b747(operands, writer);
            } else {
                // Errors here always use ReportInvalid, so this path records the problem on the
                // writer and never throws.
                ReportOperandError(writer, op, operands, error, ContentFixMode.ReportInvalid);
            }
            return true;
        }
        return false;
    }
    internal static void ReportOperandError(this IPdfContentWriter writer, PdfOperator op, PdfOperandList operands, NamedReference error, ContentFixMode mode) {
        // Rebuilds the operation from the operator and a Snapshot of the operands so the report
        // carries both. Any mode other than ReportInvalid throws WrappedPdfException with the same
        // operation and error.
        TypedValueChain operation = new TypedValueChain(op, operands.Snapshot());
        if (mode == ContentFixMode.ReportInvalid) {
            writer.__nacc396c8ae27071af9963572(operation, error);
            return;
        }
        throw new WrappedPdfException(operation, error);
    }
    public static IDocumentSource2 GetOperatorHandler(this PdfOperator op) {
        // Throws KeyNotFoundException, like the other indexer lookups, when op has no handler.
        return handlers[op];
    }
    public static string ToOperatorString(this PdfOperator op) {
        // The enum value packs up to three character codes, with the first character in the low
        // byte. Building stops once all remaining higher bytes are zero. A value of 0x4A54 yields
        // 'T' then 'J', giving "TJ". A fourth byte is ignored.
        int value = (int)op;
        char first = (char)(value & 255);
        value >>= 8;
        if (value == 0) {
            return first.ToString();
        }
        char second = (char)(value & 255);
        value >>= 8;
        if (value == 0) {
            return string.Concat(first.ToString(), second.ToString());
        }
        char third = (char)(value & 255);
        return string.Concat(first.ToString(), second.ToString(), third.ToString());
    }
    internal static NamedReference ValidateOperands(this IDocumentSource2 handler, PdfOperandList operands) {
        // Accepts only an empty operand list. Anything else is a count error expecting 0.
        if (operands.Count == 0) {
            return null;
        }
        return CreateOperandCountError(handler, operands, 0);
    }
    internal static NamedReference ValidateOperands(this IDocumentSource2 handler, PdfOperandList operands, GemBox.Pdf.Objects.PdfBasicObjectType type) {
        if (operands.Count == 1) {
            // A single operand of exactly the given type passes. A wrong type reports index 0, and
            // a wrong count reports an expected count of 1.
            if (operands[0].ObjectType == type) {
                return null;
            }
            return CreateOperandTypeError(handler, operands, 0, type);
        }
        return CreateOperandCountError(handler, operands, 1);
    }
    internal static NamedReference ValidateNumberOperand(this IDocumentSource2 handler, PdfOperandList operands) {
        if (operands.Count == 1) {
            // The single operand must be a Number whose IsInteger is true. A real such as 1.5
            // fails, and the error names the expected type with a resource string instead of a
            // PdfBasicObjectType name.
            if (operands[0].ObjectType == GemBox.Pdf.Objects.PdfBasicObjectType.Number && ((GemBox.Pdf.Objects.PdfNumber)operands[0]).IsInteger) {
                return null;
            }
            return CreateOperandTypeError(handler, operands, 0, ResourceStrings.ResolveString(1898140762));
        }
        return CreateOperandCountError(handler, operands, 1);
    }
    internal static NamedReference ValidateOperands(this IDocumentSource2 handler, PdfOperandList operands, GemBox.Pdf.Objects.PdfBasicObjectType firstType, GemBox.Pdf.Objects.PdfBasicObjectType secondType) {
        if (operands.Count == 2) {
            // Types are checked left to right, so when both operands are wrong only index 0 is
            // reported.
            if (operands[0].ObjectType != firstType) {
                return CreateOperandTypeError(handler, operands, 0, firstType);
            }
            if (operands[1].ObjectType != secondType) {
                return CreateOperandTypeError(handler, operands, 1, secondType);
            }
            return null;
        }
        return CreateOperandCountError(handler, operands, 2);
    }
    internal static NamedReference ValidateOperands(this IDocumentSource2 handler, PdfOperandList operands, GemBox.Pdf.Objects.PdfBasicObjectType firstType, PdfObjectType2 secondType) {
        if (operands.Count == 2) {
            if (operands[0].ObjectType != firstType) {
                return CreateOperandTypeError(handler, operands, 0, firstType);
            }
            // The second operand passes when HasType accepts its type for secondType, which lets
            // one slot take several types.
            if (PdfObjectExtensions3.HasType(secondType, operands[1].ObjectType)) {
                return null;
            }
            return CreateOperandTypeError(handler, operands, 1, secondType);
        }
        return CreateOperandCountError(handler, operands, 2);
    }
    internal static NamedReference ValidateOperands(this IDocumentSource2 handler, PdfOperandList operands, GemBox.Pdf.Objects.PdfBasicObjectType firstType, GemBox.Pdf.Objects.PdfBasicObjectType secondType, GemBox.Pdf.Objects.PdfBasicObjectType thirdType) {
        // Follows the same pattern for three operands: the count of 3 first, then each position in
        // order.
        if (operands.Count == 3) {
            if (operands[0].ObjectType != firstType) {
                return CreateOperandTypeError(handler, operands, 0, firstType);
            }
            if (operands[1].ObjectType != secondType) {
                return CreateOperandTypeError(handler, operands, 1, secondType);
            }
            if (operands[2].ObjectType != thirdType) {
                return CreateOperandTypeError(handler, operands, 2, thirdType);
            }
            return null;
        }
        return CreateOperandCountError(handler, operands, 3);
    }
    internal static NamedReference ValidateOperands(this IDocumentSource2 handler, PdfOperandList operands, GemBox.Pdf.Objects.PdfBasicObjectType type, int expectedCount) {
        // All expectedCount operands must share one type. The first mismatch found from index 0 is
        // the one reported.
        if (operands.Count == expectedCount) {
            for (int index = 0; index < operands.Count; index++) {
                if (operands[index].ObjectType != type) {
                    return CreateOperandTypeError(handler, operands, index, type);
                }
            }
            return null;
        }
        return CreateOperandCountError(handler, operands, expectedCount);
    }
    internal static NamedReference ValidateAllOperands(this IDocumentSource2 handler, PdfOperandList operands, GemBox.Pdf.Objects.PdfBasicObjectType type) {
        // At least one operand is needed. An empty list gets the count error with a fixed message
        // instead of actual and expected counts.
        if (operands.Count > 0) {
            for (int index = 0; index < operands.Count; index++) {
                if (operands[index].ObjectType != type) {
                    return CreateOperandTypeError(handler, operands, index, type);
                }
            }
            return null;
        }
        return CreateOperandCountError(handler);
    }
    internal static NamedReference ValidateAllOperands(this IDocumentSource2 handler, PdfOperandList operands, GemBox.Pdf.Objects.PdfBasicObjectType type, PdfObjectType2 lastType) {
        if (operands.Count > 0) {
            GemBox.Pdf.Objects.PdfBasicObjectType actualLastType;
            // Every operand but the last must be of type. The last may be of type or of any type
            // HasType allows for lastType. A single operand is checked only against that last
            // rule.
            for (int index = 0; index < operands.Count - 1; index++) {
                if (operands[index].ObjectType != type) {
                    return CreateOperandTypeError(handler, operands, index, type);
                }
            }
            actualLastType = operands[operands.Count - 1].ObjectType;
            if (actualLastType == type || PdfObjectExtensions3.HasType(lastType, actualLastType)) {
                return null;
            }
            return CreateOperandTypeError(handler, operands, operands.Count - 1, lastType);
        }
        return CreateOperandCountError(handler);
    }
    private static NamedReference CreateOperandCountError(this IDocumentSource2 handler) {
        return CreateOperandCountError(handler, ResourceStrings.ResolveString(1898140744));
    }
    private static NamedReference CreateOperandCountError(this IDocumentSource2 handler, PdfOperandList operands, int expectedCount) {
        // An expectation of exactly one uses FormatObject with only the actual count. Other
        // expected counts pass both the actual and expected count to FormatTwoOperands.
        return CreateOperandCountError(handler, expectedCount != 1 ? ContentFormatter.FormatTwoOperands(operands.Count, expectedCount) : ContentFormatter.FormatObject(operands.Count));
    }
    /// <summary>
    /// The three type-error builders differ only in how they get the expected type's name. Each
    /// names the operand index, its actual type and the expected type.
    /// </summary>
    private static NamedReference CreateOperandTypeError(this IDocumentSource2 handler, PdfOperandList operands, int index, GemBox.Pdf.Objects.PdfBasicObjectType expectedType) {
        return CreateOperandTypeError(handler, ContentFormatter.FormatOperatorTriple(index, PdfObjectExtensions3.GetTypeName(operands[index].ObjectType), PdfObjectExtensions3.GetTypeName(expectedType)), index);
    }
    private static NamedReference CreateOperandTypeError(this IDocumentSource2 handler, PdfOperandList operands, int index, PdfObjectType2 expectedType) {
        return CreateOperandTypeError(handler, ContentFormatter.FormatOperatorTriple(index, PdfObjectExtensions3.GetTypeName(operands[index].ObjectType), PdfObjectExtensions3.GetTypeName(expectedType)), index);
    }
    private static NamedReference CreateOperandTypeError(this IDocumentSource2 handler, PdfOperandList operands, int index, string expectedTypeName) {
        return CreateOperandTypeError(handler, ContentFormatter.FormatOperatorTriple(index, PdfObjectExtensions3.GetTypeName(operands[index].ObjectType), expectedTypeName), index);
    }
    private static NamedReference CreateOperandCountError(this IDocumentSource2 handler, string message) {
        // Count errors carry ErrorCode.InvalidNumberOfOperands. Type errors carry
        // InvalidOperandType plus the offending index. Both record the handler's GetObjectCount.
        return new NamedReference(ErrorCode.InvalidNumberOfOperands, message, handler.GetObjectCount());
    }
    private static NamedReference CreateOperandTypeError(this IDocumentSource2 handler, string message, int index) {
        return new NamedReference(ErrorCode.InvalidOperandType, message, index, handler.GetObjectCount());
    }
}
