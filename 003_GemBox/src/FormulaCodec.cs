/*
 * Converts formulas between token (Ptg) lists and a two-part binary form. The header holds each
 * token's fixed bytes in sequence, and the body holds extra data for the tokens that need it.
 * Reading decodes every header token first, then replaces each IPtgReader token with what it reads
 * from the body, in header order. Writing tokenizes text, writes each token's header bytes, then
 * writes body data for each ExtraPtgBase token in that same order. The reading and writing orders
 * must stay aligned, or body data lands on the wrong token.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

#nullable disable

using External.NPOI.SS.Formula.PTG;
using System;

internal static class FormulaCodec
{
	/// <summary>
	/// Any exception while decoding is swallowed and yields false, so a malformed formula counts as
	/// having no RefIndexPtg.
	/// </summary>
	public static bool ContainsRefIndexPtg(LengthPrefixedBlobs formula)
	{
		try
		{
			return ReadPtgList(formula).Any((Ptg ptg) => ptg is RefIndexPtg);
		}
		catch
		{
			return false;
		}
	}

	public static string FormulaToString(LengthPrefixedBlobs formula, IFormulaResolver2 resolver, int? row, int? column)
	{
		// The rendered token text gets a fixed StringTable label in front; row and column are
		// passed through to the renderer unchanged.
		return StringTable.GetLabel(-535704661) + FormulaRenderer.Render(resolver, ReadPtgList(formula).ToArray(), row, column);
	}

	public static string FormulaToString(Ptg[] ptgs, IFormulaResolver2 resolver)
	{
		return StringTable.GetLabel(-535704661) + FormulaRenderer.Render(resolver, ptgs, null, null);
	}

	public static IList<Ptg> ReadPtgList(LengthPrefixedBlobs formula)
	{
		List<Ptg> ptgs = new List<Ptg>();
		// Each entry keeps the token's position, so the body pass can overwrite that slot in
		// place.
		List<Tuple<int, IPtgReader>> readers = new List<Tuple<int, IPtgReader>>();
		ByteArrayReader headerReader = new ByteArrayReader(formula.GetHeader());
		int index = 0;
		// Each pass consumes one token's bytes, including any fixed operands that token reads
		// itself.
		while (headerReader.Available() > 0)
		{
			Ptg ptg = FormulaPtgFromStream(headerReader);
			IPtgReader ptgReader = ptg as IPtgReader;
			if (ptgReader != null)
			{
				readers.Add(new Tuple<int, IPtgReader>(index, ptgReader));
			}
			ptgs.Add(ptg);
			index++;
		}
		ByteArrayReader bodyReader = new ByteArrayReader(formula.GetBody());
		foreach (Tuple<int, IPtgReader> tuple in readers)
		{
			// The body reader is shared and read sequentially, so each token's extra data is taken
			// in header order. The returned token replaces the one from the header pass.
			ptgs[tuple.Item1] = tuple.Item2.ReadExtraData(bodyReader, WorkbookFormat.Xlsb);
		}
		return ptgs;
	}

	public static Ptg ReadPtg(byte[] bytes)
	{
		return FormulaPtgFromStream(new ByteArrayReader(bytes));
	}

	private static Ptg FormulaPtgFromStream(ByteArrayReader reader)
	{
		// Ids below 32 are base tokens with no class. Higher ids carry a class in bits 5–6: for
		// example, 36 gives class 0, 68 gives 32 and 100 gives 64.
		int id = reader.ReadByte();
		if (id < 32)
		{
			return CreateBasePtg(id, reader);
		}
		Ptg ptg = CreateNonbasePtg(id, reader);
		if (id >= 96)
		{
			ptg.SetPtgClass(64);
		}
		else if (id >= 64)
		{
			ptg.SetPtgClass(32);
		}
		else
		{
			ptg.SetPtgClass(0);
		}
		return ptg;
	}

	private static Ptg CreateNonbasePtg(int id, IBinaryReader reader)
	{
		// Drops the class bits and keeps the low five bits with bit 5 set. For example, 68 gives
		// 68 & 31 = 4, then 4 | 32 = 36, which is RefPtg. Ids that map to no listed case throw
		// NotSupportedException with the id in hex and decimal.
		int baseId = id & 31 | 32;
		switch (baseId)
		{
		case 32:
			return new ArrayPtg.ArrayPtgReader(reader, WorkbookFormat.Xlsb);
		case 33:
			return FuncPtg.Create(reader);
		case 34:
			return CustomFunctionPtg.Create(reader);
		case 35:
			return new NamePtg(reader);
		case 36:
			return new RefPtg(reader, WorkbookFormat.Xlsb);
		case 37:
			return new External.NPOI.SS.Formula.PTG.AreaPtg(reader, WorkbookFormat.Xlsb);
		case 38:
			return new MemPtgGroup.MemAreaPtg(reader);
		case 39:
			return new MemErrPtg(reader);
		case 41:
			return new MemFuncPtg(reader);
		case 42:
			return new ReferenceIndexPtg(reader, WorkbookFormat.Xlsb);
		case 43:
			return new AreaErrorPtg(reader, WorkbookFormat.Xlsb);
		case 44:
			return new CellReferencePtg(reader, WorkbookFormat.Xlsb);
		case 45:
			return new AreaPtg(reader, WorkbookFormat.Xlsb);
		case 57:
			return new NameXPtg(reader);
		case 58:
			return new CellReferencePtg2(reader, WorkbookFormat.Xlsb);
		case 59:
			return new Area3DPtg(reader, WorkbookFormat.Xlsb);
		case 60:
			return new RefErrorToken(reader, WorkbookFormat.Xlsb);
		case 61:
			return new ErrorPtg(reader, WorkbookFormat.Xlsb);
		default:
			throw new NotSupportedException(StringTable.GetLabel(-535821720) + ByteConverter.ToHex(id) + StringTable.GetLabel(-535657552) + id.ToString() + StringTable.GetLabel(-535621368));
		}
	}

	/// <summary>
	/// Operator tokens return shared Instance objects, while tokens with operands read them from
	/// the reader. Id 24 and any unlisted id, such as 26 or 27, throw.
	/// </summary>
	private static Ptg CreateBasePtg(int id, IBinaryReader reader)
	{
		switch (id)
		{
		case 0:
			return new EmptyPtg();
		case 1:
			return new RefIndexPtg.ExpPtg(reader);
		case 2:
			return new SizedRecordBase(reader);
		case 3:
			return AddPtg.Instance;
		case 4:
			return RangeTextFormatter.Instance;
		case 5:
			return MultiplyOperator.Instance;
		case 6:
			return DividePtg.Instance;
		case 7:
			return PowerOperator.Instance;
		case 8:
			return AmpersandOperator.Instance;
		case 9:
			return GenericTypeSyntax.Instance;
		case 10:
			return ConcatOperator.Instance;
		case 11:
			return PairFormatter2.Instance;
		case 12:
			return PairFormatter.Instance;
		case 13:
			return GreaterThanPtg.Instance;
		case 14:
			return LessOperator.Instance;
		case 15:
			return IntersectionPtg.Instance;
		case 16:
			return UnionPtg.Instance;
		case 17:
			return RangeOperatorPtg.Instance;
		case 18:
			return SubtractOperator.Instance;
		case 19:
			return DashFormatter.Instance;
		case 20:
			return ListOperator.Instance;
		case 21:
			return ParenthesisPtg.Instance;
		case 22:
			return ExpressionToken.Instance;
		case 23:
			return new PtgValue(reader, WorkbookFormat.Xlsb);
		case 24:
			throw new NotSupportedException(StringTable.GetLabel(-535155596));
		case 25:
			return new AttrPtg(reader, WorkbookFormat.Xlsb);
		case 28:
			return new ErrPtg(reader);
		case 29:
			return new BoolPtg(reader);
		case 30:
			return new IndexedShortValue(reader);
		case 31:
			return new NumPtg(reader);
		default:
			throw new Exception(StringTable.GetLabel(-535820918) + id.ToString() + StringTable.GetLabel(-535621368));
		}
	}

	/// <summary>
	/// Returns null for null or empty text, or for text containing a fixed StringTable label. One
	/// leading '=' is removed before tokenizing.
	/// </summary>
	public static LengthPrefixedBlobs ParseFormula(string text, SheetNameResolver sheetResolver, ReferenceKind referenceKind, int index)
	{
		if (string.IsNullOrEmpty(text))
		{
			return null;
		}
		if (text.Contains(StringTable.GetLabel(-535821620)))
		{
			return null;
		}
		if (StringHelper.StartsWith(text, '='))
		{
			text = text.Substring(1);
		}
		return FormulaCodec.EncodeFormula(FormulaTokenizer.Tokenize(text, sheetResolver, referenceKind, index, WorkbookFormat.Xlsb, null, null));
	}

	/// <summary>
	/// Tokens implementing IFormulaResolver write their header bytes through Resolve instead of
	/// WriteTo. Any token, resolver or not, that is also an ExtraPtgBase is queued for the body
	/// pass.
	/// </summary>
	private static LengthPrefixedBlobs EncodeFormula(Ptg[] ptgs)
	{
		LengthPrefixedBlobs formula = new LengthPrefixedBlobs();
		MemoryStream memoryStream = new MemoryStream();
		List<ExtraPtgBase> list;
		try
		{
			BinaryOutputStream output = new BinaryOutputStream(memoryStream);
			list = new List<ExtraPtgBase>();
			foreach (Ptg ptg in ptgs)
			{
				IFormulaResolver resolver = ptg as IFormulaResolver;
				if (resolver != null)
				{
					resolver.Resolve(output, WorkbookFormat.Xlsb);
				}
				else
				{
					ptg.WriteTo(output);
				}
				ExtraPtgBase item = ptg as ExtraPtgBase;
				if (item != null)
				{
					list.Add(item);
				}
			}
			// ToArray copies the bytes out before the finally block disposes the stream.
			formula.SetHeader(memoryStream.ToArray());
		}
		finally
		{
			((IDisposable)memoryStream).Dispose();
		}
		// The body is written to a separate stream, so its bytes follow the order of the queued
		// tokens and not their header positions.
		MemoryStream memoryStream2 = new MemoryStream();
		try
		{
			BinaryOutputStream output2 = new BinaryOutputStream(memoryStream2);
			foreach (ExtraPtgBase extraPtg in list)
			{
				extraPtg.WriteExtraData(output2, WorkbookFormat.Xlsb);
			}
			formula.SetBody(memoryStream2.ToArray());
		}
		finally
		{
			memoryStream2.Dispose();
		}
		return formula;
	}

	/// <summary>
	/// Builds a one-token formula from the given row and column.
	/// </summary>
	public static LengthPrefixedBlobs CreateRefIndexFormula(int row, int column)
	{
		return FormulaCodec.EncodeFormula(new Ptg[]
		{
			new RefIndexPtg(row, column)
		});
	}
}
