/*
 * Converts formulas between the XLSB binary form and NPOI Ptg tokens. The binary form is a
 * ParsedFormula holding a token stream (Rgce) and an extra-data stream (RgcExtra); FormulaRenderer
 * turns tokens into text and FormulaParser builds them from text. Decoding reads every token
 * first, keeping placeholders for tokens whose data continues in RgcExtra, then completes those
 * placeholders from RgcExtra in token order. Encoding writes each token to Rgce, then writes the
 * extra data of the tokens that carry any, in the same order that decoding expects.
 */
using GemBox.Spreadsheet.Xlsb.Structures;
using External.NPOI.SS.Formula;
using External.NPOI.SS.Formula.PTG;
using External.NPOI.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GemBox.Spreadsheet.Xlsb
{
    internal static class FormulaConverter
    {
        /// <summary>
        /// An ExpPtg token marks a cell whose formula is held by a shared or array formula. Any
        /// exception while decoding makes the answer false instead of propagating.
        /// </summary>
        public static bool IsPartOfArrayOrSharedFormula(ParsedFormula parsedFormula)
        {
            try
            {
                return FormulaConverter.ConvertToPtgs(parsedFormula).Any(ptg => ptg is ExpPtg);
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static string ConvertToString(ParsedFormula parsedFormula, IFormulaRenderingWorkbook renderingWorkbook, int? sourceRow = null, int? sourceColumn = null)
        {
            var formulaPtgs = FormulaConverter.ConvertToPtgs(parsedFormula);

            // The rendered text carries no leading equals sign, so one is added. sourceRow and
            // sourceColumn are passed to the renderer unchanged.
            return "=" + FormulaRenderer.ToFormulaString(renderingWorkbook, formulaPtgs.ToArray(), sourceRow, sourceColumn);
        }

        public static string ConvertToString(Ptg[] ptgs, IFormulaRenderingWorkbook renderingWorkbook)
        {
            return "=" + FormulaRenderer.ToFormulaString(renderingWorkbook, ptgs);
        }

        public static IList<Ptg> ConvertToPtgs(ParsedFormula parsedFormula)
        {
            var ptgs = new List<Ptg>();
            // Pairs of token index and placeholder, kept in stream order for the second pass.
            var initialPtgsWithExtra = new List<Tuple<int, IPtgInitialWithExtra>>();

            var rgce = new LittleEndianByteArrayInputStream(parsedFormula.Rgce);
            int index = 0;

            // Ptg stream
            while (rgce.Available() > 0)
            {
                Ptg ptg = CreatePtg(rgce);

                if (ptg is IPtgInitialWithExtra ptgInitialWithExtra)
                {
                    initialPtgsWithExtra.Add(new Tuple<int, IPtgInitialWithExtra>(index, ptgInitialWithExtra));
                }

                ptgs.Add(ptg);
                index++;
            }

            // Extra data stream
            var rgceExtra = new LittleEndianByteArrayInputStream(parsedFormula.RgcExtra);

            // RgcExtra is read sequentially with no per-token offsets, so placeholders must be
            // finished in the order their tokens appeared. Each finished token replaces its
            // placeholder at the same index.
            foreach (var initialPtgWithExtra in initialPtgsWithExtra)
            {
                ptgs[initialPtgWithExtra.Item1] = initialPtgWithExtra.Item2.FinishReading(rgceExtra, PtgFormat.Xlsb);
            }

            return ptgs;
        }

        public static Ptg CreatePtg(byte[] bytes)
        {
            var in1 = new LittleEndianByteArrayInputStream(bytes);
            return CreatePtg(in1);
        }

        private static Ptg CreatePtg(ILittleEndianInput in1)
        {
            // Ids below 0x20 are unclassified base tokens. Higher ids repeat a token from the 0x20
            // to 0x3F range, with its class held in bits 5 and 6.
            int id = in1.ReadByte();

            if (id < 0x20)
            {
                return CreateBasePtg(id, in1);
            }

            Ptg ptg = CreateClassifiedPtg(id, in1);

            // The class comes from the id range: 0x20 to 0x3F is reference, 0x40 to 0x5F is value,
            // and 0x60 and up is array. Example: 0x44 decodes as a RefPtg with the value class.
            if (id >= 0x60)
            {
                ptg.PtgClass = Ptg.CLASS_ARRAY;
            }
            else if (id >= 0x40)
            {
                ptg.PtgClass = Ptg.CLASS_VALUE;
            }
            else
            {
                ptg.PtgClass = Ptg.CLASS_REF;
            }

            return ptg;
        }

        private static Ptg CreateClassifiedPtg(int id, ILittleEndianInput in1)
        {
            // Keeps the low five bits and forces bit 5, which folds the value and array variants
            // onto the reference id. Example: 0x65 becomes 0x25, an AreaPtg.
            int baseId = id & 0x1F | 0x20;

            switch (baseId)
            {
                case 0x20: return new ArrayPtg.Initial(in1, PtgFormat.Xlsb);
                case 0x21: return FuncPtg.Create(in1);
                case 0x22: return FuncVarPtg.Create(in1);
                case 0x23: return new NamePtg(in1);
                case 0x24: return new RefPtg(in1, PtgFormat.Xlsb);
                case 0x25: return new AreaPtg(in1, PtgFormat.Xlsb);
                case 0x26: return new MemAreaPtg.Initial(in1);
                case 0x27: return new MemErrPtg(in1);
                case 0x29: return new MemFuncPtg(in1);
                case 0x2A: return new RefErrorPtg(in1, PtgFormat.Xlsb);
                case 0x2B: return new AreaErrPtg(in1, PtgFormat.Xlsb);
                case 0x2C: return new RefNPtg(in1, PtgFormat.Xlsb);
                case 0x2D: return new AreaNPtg(in1, PtgFormat.Xlsb);
                case 0x39: return new NameXPtg(in1);
                case 0x3A: return new Ref3DPtg(in1, PtgFormat.Xlsb);
                case 0x3B: return new Area3DPtg(in1, PtgFormat.Xlsb);
                case 0x3C: return new DeletedRef3DPtg(in1, PtgFormat.Xlsb);
                case 0x3D: return new DeletedArea3DPtg(in1, PtgFormat.Xlsb);
            }

            // Ids without a case, such as 0x28 or 0x2E, end up here.
            throw new NotSupportedException(" Unknown Ptg in Formula: 0x" + StringUtil.ToHexString(id) + " (" + id + ")");
        }

        private static Ptg CreateBasePtg(int id, ILittleEndianInput in1)
        {
            switch (id)
            {
                case 0x00: return new UnknownPtg();
                case 0x01: return new ExpPtg.Initial(in1);
                case 0x02: return new TblPtg(in1);
                case 0x03: return AddPtg.instance;
                case 0x04: return SubtractPtg.instance;
                case 0x05: return MultiplyPtg.instance;
                case 0x06: return DividePtg.instance;
                case 0x07: return PowerPtg.instance;
                case 0x08: return ConcatPtg.instance;
                case 0x09: return LessThanPtg.instance;
                case 0x0A: return LessEqualPtg.instance;
                case 0x0B: return EqualPtg.instance;
                case 0x0C: return GreaterEqualPtg.instance;
                case 0x0D: return GreaterThanPtg.instance;
                case 0x0E: return NotEqualPtg.instance;
                case 0x0F: return IntersectionPtg.instance;
                case 0x10: return UnionPtg.instance;
                case 0x11: return RangePtg.instance;
                case 0x12: return UnaryPlusPtg.instance;
                case 0x13: return UnaryMinusPtg.instance;
                case 0x14: return PercentPtg.instance;
                case 0x15: return ParenthesisPtg.instance;
                case 0x16: return MissingArgPtg.instance;
                case 0x17: return new StringPtg(in1, PtgFormat.Xlsb);
                // 0x18 is refused with its own message instead of falling through to the default.
                case 0x18: throw new NotSupportedException("PtgList is currently not supported");
                case 0x19: return new AttrPtg(in1, PtgFormat.Xlsb);
                case 0x1C: return new ErrPtg(in1);
                case 0x1D: return new BoolPtg(in1);
                case 0x1E: return new IntPtg(in1);
                case 0x1F: return new NumberPtg(in1);
                // 0x1A and 0x1B, which have no case, also end up here.
                default: throw new System.Exception("Unexpected base token id (" + id + ")");
            }
        }

        public static ParsedFormula ConvertToParsedFormula(string formula, IFormulaParsingWorkbook parsingWorkbook, FormulaType formulaType, int sheetIndex)
        {
            // Null or empty text gives empty token and extra streams without parsing.
            if (string.IsNullOrEmpty(formula))
            {
                return new ParsedFormula()
                {
                    Rgce = new byte[] { },
                    RgcExtra = new byte[] { }
                };
            }

            // Only one leading equals sign is removed; FormulaParser receives the rest.
            if (formula.StartsWith("="))
            {
                formula = formula.Substring(1);
            }

            Ptg[] ptgs = FormulaParser.Parse(formula, parsingWorkbook, formulaType, sheetIndex, PtgFormat.Xlsb);

            return FormulaConverter.ConvertToParsedFormula(ptgs);
        }

        private static ParsedFormula ConvertToParsedFormula(Ptg[] ptgs)
        {
            var parsedFormula = new ParsedFormula();
            var ptgsWithExtra = new List<IPtgWithExtra>();

            // Ptg stream
            using (var outputStream = new MemoryStream())
            {
                var loe = new LittleEndianOutputStream(outputStream);

                foreach (var ptg in ptgs)
                {
                    // Tokens whose layout depends on the file format are written in their XLSB
                    // form; all other tokens use their single layout.
                    if (ptg is IDifferingFormatPtg ptgV3)
                    {
                        ptgV3.Write(loe, PtgFormat.Xlsb);
                    }
                    else
                    {
                        ptg.Write(loe);
                    }

                    // Extra data cannot go inline, so these tokens are collected and their extra
                    // data is written after the whole token stream.
                    if (ptg is IPtgWithExtra ptgExtra)
                    {
                        ptgsWithExtra.Add(ptgExtra);
                    }
                }

                parsedFormula.Rgce = outputStream.ToArray();
            }

            // Extra data stream
            using (var outputStream = new MemoryStream())
            {
                var loe = new LittleEndianOutputStream(outputStream);

                // Written in token order, which is the order ConvertToPtgs reads them back.
                foreach (var ptgExtra in ptgsWithExtra)
                {
                    ptgExtra.WriteExtra(loe, PtgFormat.Xlsb);
                }

                parsedFormula.RgcExtra = outputStream.ToArray();
            }

            return parsedFormula;
        }

        /// <summary>
        /// Builds a formula of a single ExpPtg token that names the cell at rowIndex and
        /// columnIndex. ExpPtg is the token type that IsPartOfArrayOrSharedFormula checks for.
        /// </summary>
        public static ParsedFormula CreateParsedFormulaForSharedFormula(int rowIndex, int columnIndex)
        {
            return FormulaConverter.ConvertToParsedFormula(new Ptg[] { new ExpPtg(rowIndex, columnIndex) });
        }
    }
}
