/*
 * Maps each content-stream opcode to one shared handler and dispatches operations to it, with
 * results going into an OperandSink. TryInvoke validates operands through the handler's Evaluate
 * before executing; invalid operands are reported to the sink through ReportInvalid instead of
 * being run. The ValidateOperands family are extension helpers on handlers. Each returns null when
 * the operand list matches, and otherwise an ErrorInfo for the first mismatch, checking the count
 * before any types. ToOpcodeName rebuilds an opcode's text from the characters packed into its
 * enum value.
 */
using System.Collections.Generic;

internal static class OperatorFactory
{
	/// <summary>
	/// Each handler is created once and reused for every call with its opcode, so any state a
	/// handler keeps is shared across operations.
	/// </summary>
	private static readonly Dictionary<ColorSpace5, ColorFunctionBase> Processors = new Dictionary<ColorSpace5, ColorFunctionBase>
	{
		{ ColorSpace5.SetLineWidth, new NumberFunction() },
		{ ColorSpace5.SetLineCap, new GraphicsStateOperator2() },
		{ ColorSpace5.SetLineJoin, new GeneralStateOperator() },
		{ ColorSpace5.SetMiterLimit, new FunctionBase() },
		{ ColorSpace5.SetDashPattern, new GeneralGraphicsStateOperator() },
		{ ColorSpace5.SetRenderingIntent, new SetGraphicsStateOperator() },
		{ ColorSpace5.SetFlatness, new isi() },
		{ ColorSpace5.SetGraphicsState, new GraphicsStateOperator() },
		{ ColorSpace5.SaveState, new hpg() },
		{ ColorSpace5.RestoreState, new GraphicsStateRenderer() },
		{ ColorSpace5.ConcatMatrix, new TransformMatrixOperator() },
		{ ColorSpace5.MoveTo, new axm() },
		{ ColorSpace5.LineTo, new kr() },
		{ ColorSpace5.CurveTo, new PathConstructionOperator() },
		{ ColorSpace5.CurveToInitial, new aph() },
		{ ColorSpace5.CurveToFinal, new ExtendedCommand() },
		{ ColorSpace5.ClosePath, new PathOperator() },
		{ ColorSpace5.AppendRectangle, new abn() },
		{ ColorSpace5.StrokePath, new StrokePathOperator() },
		{ ColorSpace5.CloseAndStroke, new gdl() },
		{ ColorSpace5.FillPathNonZero, new FillPathOperator() },
		{ ColorSpace5.FillPathObsolete, new FillPathOperator2() },
		{ ColorSpace5.f_star, new PathPaintOperator() },
		{ ColorSpace5.FillAndStroke, new doe() },
		{ ColorSpace5.B_star, new ius() },
		{ ColorSpace5.CloseFillAndStroke, new gya() },
		{ ColorSpace5.b_star, new FillStarPathOperator() },
		{ ColorSpace5.EndPath, new ipn() },
		{ ColorSpace5.ClipNonZero, new boe() },
		{ ColorSpace5.W_star, new ShadingTypeDescriptor() },
		{ ColorSpace5.BeginText, new fvp() },
		{ ColorSpace5.EndText, new ikt() },
		{ ColorSpace5.SetCharacterSpacing, new gdm() },
		{ ColorSpace5.SetWordSpacing, new hhi() },
		{ ColorSpace5.SetHorizontalScale, new TextElement2() },
		{ ColorSpace5.SetTextLeading, new TextStateOperator() },
		{ ColorSpace5.SetFont, new FieldFormatter() },
		{ ColorSpace5.SetTextRenderingMode, new aaf() },
		{ ColorSpace5.SetTextRise, new jkc() },
		{ ColorSpace5.MoveTextPosition, new exl() },
		{ ColorSpace5.MoveTextPositionSetLeading, new fst() },
		{ ColorSpace5.SetTextMatrix, new chz() },
		{ ColorSpace5.T_star, new aae() },
		{ ColorSpace5.ShowText, new alx() },
		{ ColorSpace5._apos, new ShowTextOperator() },
		{ ColorSpace5._quot, new TextOperatorHandler() },
		{ ColorSpace5.ShowTextArray, new jhe() },
		{ ColorSpace5.SetGlyphWidth, new Type3Profile() },
		{ ColorSpace5.SetGlyphWidthBounds, new hbe() },
		{ ColorSpace5.SetStrokeColorSpace, new ipi() },
		{ ColorSpace5.SetFillColorSpace, new fxq() },
		{ ColorSpace5.SetStrokeColor, new hgz() },
		{ ColorSpace5.SetStrokeColorExtended, new dfw() },
		{ ColorSpace5.SetFillColor, new SetColorOperator() },
		{ ColorSpace5.SetFillColorExtended, new NumberExpression() },
		{ ColorSpace5.SetStrokeGray, new NumberElement() },
		{ ColorSpace5.SetFillGray, new ColorOperator() },
		{ ColorSpace5.SetStrokeRgb, new iku() },
		{ ColorSpace5.SetFillRgb, new ColorRuleSet() },
		{ ColorSpace5.SetStrokeCmyk, new SetCmykColorOperator() },
		{ ColorSpace5.SetFillCmyk, new FillCmykOperator() },
		{ ColorSpace5.PaintShading, new hpt() },
		{ ColorSpace5.BeginInlineImage, new hna() },
		{ ColorSpace5.PaintXObject, new jkb() },
		{ ColorSpace5.MarkedContentPoint, new doi() },
		{ ColorSpace5.MarkedContentPointProperties, new fuo() },
		{ ColorSpace5.BeginMarkedContent, new gxn() },
		{ ColorSpace5.BeginMarkedContentProperties, new hjq() },
		{ ColorSpace5.EndMarkedContent, new MarkedContentOperator() },
		{ ColorSpace5.BeginCompatibility, new CompatibilityProfile() },
		{ ColorSpace5.EndCompatibility, new CompatibilityStateOperator() }
	};
	
	/// <summary>
	/// The dictionary indexer throws KeyNotFoundException for an opcode with no entry; TryInvoke is
	/// the tolerant path. Here operands are passed on without validation.
	/// </summary>
	public static void Execute(this OperandSink sink, PendingOperation operation)
	{
		Processors[operation.anbd()].Execute(operation.anbe(), sink);
	}
	
	/// <summary>
	/// Runs only the first count operations, in order; count must not exceed operations.Count or
	/// the list indexer fails.
	/// </summary>
	public static void Execute(this OperandSink sink, IList<PendingOperation> operations, int count)
	{
		for (var i = 0; i < count; i++)
			Execute(sink, operations[i]);
	}
	
	/// <summary>
	/// The handler receives null as its operand list.
	/// </summary>
	public static void Execute(this OperandSink sink, ColorSpace5 opcode)
	{
		Processors[opcode].Execute(null, sink);
	}
	
	/// <summary>
	/// Returns true for any known opcode, even when its operands fail validation. False means only
	/// that the opcode has no handler, and in that case nothing is written to the sink.
	/// </summary>
	public static bool TryInvoke(this OperandSink sink, ColorSpace5 opcode, ContentOperandList operands)
	{
		if (Processors.TryGetValue(opcode, out ColorFunctionBase handler))
		{
			ErrorInfo error = handler.Evaluate(operands);
			if (error == null)
				handler.Execute(operands, sink);
			else
				ReportInvalid(sink, opcode, operands, error, InvalidValueMode.ReportInvalid);
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Packs the operands into a read-only PendingOperation. ReportInvalid mode writes it with the
	/// error to the sink; any other mode throws WrappedException carrying both.
	/// </summary>
	internal static void ReportInvalid(this OperandSink sink, ColorSpace5 opcode, ContentOperandList operands, ErrorInfo error, InvalidValueMode mode)
	{
		var operation = new PendingOperation(opcode, operands.AsReadOnly());
		if (mode == InvalidValueMode.ReportInvalid)
		{
			sink.WriteOperation(operation, error);
			return;
		}
		throw new WrappedException(operation, error);
	}
	
	/// <summary>
	/// Throws KeyNotFoundException for an opcode that has no handler.
	/// </summary>
	public static ColorFunctionBase GetHandler(this ColorSpace5 opcode)
	{
		return Processors[opcode];
	}
	
	/// <summary>
	/// The enum value stores up to three characters, lowest byte first, and a zero remainder after
	/// the first or second ends the name. For example, 0x4241 gives 'A' from the low byte, then
	/// 'B', then a zero remainder, so the result is "AB".
	/// </summary>
	public static string ToOpcodeName(this ColorSpace5 opcode)
	{
		int value = (int)opcode;
		char first = (char)(value & 255);
		value >>= 8;
		if (value == 0)
			return first.ToString();
		char second = (char)(value & 255);
		value >>= 8;
		if (value == 0)
			return string.Concat(first.ToString(), second.ToString());
		char third = (char)(value & 255);
		return string.Concat(first.ToString(), second.ToString(), third.ToString());
	}
	
	/// <summary>
	/// Accepts only an empty operand list; any operands give a count error that expects 0.
	/// </summary>
	internal static ErrorInfo ValidateOperands(this ColorFunctionBase handler, ContentOperandList operands)
	{
		if (operands.Count == 0)
			return null;
		return InvalidOperandCount(handler, operands, 0);
	}
	
	/// <summary>
	/// Requires exactly one operand of the given kind; a wrong count is reported before the type.
	/// </summary>
	internal static ErrorInfo ValidateOperands(this ColorFunctionBase handler, ContentOperandList operands, ValueKind kind)
	{
		if (operands.Count == 1)
		{
			if (operands[0].GetKind() == kind)
				return null;
			return InvalidOperandType(handler, operands, 0, kind);
		}
		return InvalidOperandCount(handler, operands, 1);
	}
	
	/// <summary>
	/// Accepts one numeric operand only when IsInteger is true; a non-integer number or any other
	/// kind gets a type error with a fixed expected-type text.
	/// </summary>
	internal static ErrorInfo ValidateSingleOperand(this ColorFunctionBase handler, ContentOperandList operands)
	{
		if (operands.Count == 1)
		{
			if (operands[0].GetKind() == ValueKind.Number && ((NumericValue)operands[0]).IsInteger())
				return null;
			return InvalidOperandType(handler, operands, 0, StringTable.bvwc(-1061096916));
		}
		return InvalidOperandCount(handler, operands, 1);
	}
	
	internal static ErrorInfo ValidateOperands(this ColorFunctionBase handler, ContentOperandList operands, ValueKind first, ValueKind second)
	{
		if (operands.Count == 2)
		{
			if (operands[0].GetKind() != first)
				return InvalidOperandType(handler, operands, 0, first);
			if (operands[1].GetKind() != second)
				return InvalidOperandType(handler, operands, 1, second);
			return null;
		}
		return InvalidOperandCount(handler, operands, 2);
	}
	
	/// <summary>
	/// The second operand passes when its kind is among the flags in second, so several kinds can
	/// be allowed at once.
	/// </summary>
	internal static ErrorInfo ValidateOperands(this ColorFunctionBase handler, ContentOperandList operands, ValueKind first, PdfObjectType second)
	{
		if (operands.Count == 2)
		{
			if (operands[0].GetKind() != first)
				return InvalidOperandType(handler, operands, 0, first);
			if (ValueTypeNames.HasFlag(second, operands[1].GetKind()))
				return null;
			return InvalidOperandType(handler, operands, 1, second);
		}
		return InvalidOperandCount(handler, operands, 2);
	}
	
	internal static ErrorInfo ValidateOperands(this ColorFunctionBase handler, ContentOperandList operands, ValueKind first, ValueKind second, ValueKind third)
	{
		if (operands.Count == 3)
		{
			if (operands[0].GetKind() != first)
				return InvalidOperandType(handler, operands, 0, first);
			if (operands[1].GetKind() != second)
				return InvalidOperandType(handler, operands, 1, second);
			if (operands[2].GetKind() != third)
				return InvalidOperandType(handler, operands, 2, third);
			return null;
		}
		return InvalidOperandCount(handler, operands, 3);
	}
	
	/// <summary>
	/// Every operand must be of kind, and there must be exactly count of them. For count 4 with a
	/// wrong kind at index 2, the error names index 2.
	/// </summary>
	internal static ErrorInfo ValidateOperands(this ColorFunctionBase handler, ContentOperandList operands, ValueKind kind, int count)
	{
		if (operands.Count == count)
		{
			for (int i = 0; i < operands.Count; i++)
			{
				if (operands[i].GetKind() != kind)
					return InvalidOperandType(handler, operands, i, kind);
			}
			return null;
		}
		return InvalidOperandCount(handler, operands, count);
	}
	
	/// <summary>
	/// Accepts any non-zero number of operands of kind; an empty list gets a count error with a
	/// fixed message instead of numbers.
	/// </summary>
	internal static ErrorInfo ValidateVariableOperands(this ColorFunctionBase handler, ContentOperandList operands, ValueKind kind)
	{
		if (operands.Count > 0)
		{
			for (int i = 0; i < operands.Count; i++)
			{
				if (operands[i].GetKind() != kind)
					return InvalidOperandType(handler, operands, i, kind);
			}
			return null;
		}
		return InvalidOperandCount(handler);
	}
	
	/// <summary>
	/// All operands except the last must be of kind; the last may be kind or any kind flagged in
	/// lastType. With three operands, indexes 0 and 1 are checked against kind, and index 2 against
	/// both.
	/// </summary>
	internal static ErrorInfo ValidateVariableOperands(this ColorFunctionBase handler, ContentOperandList operands, ValueKind kind, PdfObjectType lastType)
	{
		if (operands.Count > 0)
		{
			ValueKind lastKind;
			for (int i = 0; i < operands.Count - 1; i++)
			{
				if (operands[i].GetKind() != kind)
					return InvalidOperandType(handler, operands, i, kind);
			}
			lastKind = operands[operands.Count - 1].GetKind();
			if (lastKind == kind || ValueTypeNames.HasFlag(lastType, lastKind))
				return null;
			return InvalidOperandType(handler, operands, operands.Count - 1, lastType);
		}
		return InvalidOperandCount(handler);
	}
	
	private static ErrorInfo InvalidOperandCount(this ColorFunctionBase handler)
	{
		return InvalidOperandCount(handler, StringTable.bvwc(-1061096926));
	}
	
	/// <summary>
	/// With expected 1 the message carries only the actual count. Otherwise it carries both the
	/// actual and the expected count, for example 3 and 2.
	/// </summary>
	private static ErrorInfo InvalidOperandCount(this ColorFunctionBase handler, ContentOperandList operands, int expected)
	{
		return InvalidOperandCount(handler, expected != 1 ? MessageFormatter.FormatPair(operands.Count, expected) : MessageFormatter.FormatOne(operands.Count));
	}
	
	/// <summary>
	/// The message holds the index, the actual kind's name and the expected name; the index is also
	/// stored in the ErrorInfo.
	/// </summary>
	private static ErrorInfo InvalidOperandType(this ColorFunctionBase handler, ContentOperandList operands, int index, ValueKind expected)
	{
		return InvalidOperandType(handler, MessageFormatter.FormatTriple(index, ValueTypeNames.GetFlagName(operands[index].GetKind()), ValueTypeNames.GetFlagName(expected)), index);
	}
	
	private static ErrorInfo InvalidOperandType(this ColorFunctionBase handler, ContentOperandList operands, int index, PdfObjectType expected)
	{
		return InvalidOperandType(handler, MessageFormatter.FormatTriple(index, ValueTypeNames.GetFlagName(operands[index].GetKind()), ValueTypeNames.GetKindName(expected)), index);
	}
	
	private static ErrorInfo InvalidOperandType(this ColorFunctionBase handler, ContentOperandList operands, int index, string expected)
	{
		return InvalidOperandType(handler, MessageFormatter.FormatTriple(index, ValueTypeNames.GetFlagName(operands[index].GetKind()), expected), index);
	}
	
	/// <summary>
	/// Both ErrorInfo builders attach a value read from the handler alongside the error code and
	/// message.
	/// </summary>
	private static ErrorInfo InvalidOperandCount(this ColorFunctionBase handler, string message)
	{
		return new ErrorInfo(ErrorCode.InvalidNumberOfOperands, message, handler.__n6bcef0eff565d4a5ecd1c1fc());
	}
	
	private static ErrorInfo InvalidOperandType(this ColorFunctionBase handler, string message, int index)
	{
		return new ErrorInfo(ErrorCode.InvalidOperandType, message, index, handler.__n6bcef0eff565d4a5ecd1c1fc());
	}
}
