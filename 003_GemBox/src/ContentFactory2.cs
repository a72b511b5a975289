/*
 * Evaluates spreadsheet cells by running each formula's token array on an operand stack.
 * EvaluateCell finds the sheet index, which is cached per sheet object. EvaluateAny then either
 * reads a plain value directly or takes the formula's entry from the CellUpdater cache, guards
 * against cycles through the ShapeCollector, and calls EvaluateTokens. EvaluateTokens handles jump
 * tokens that pick a branch by index or by condition, dispatches operators, and turns operands and
 * defined names into values through GetEvalForToken. Initialize and ResetState swap the registry,
 * cache and current sheet index that all later evaluations share, and an optional tracker is
 * called around each evaluation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using External.NPOI.SS.Formula.PTG;
using External.NPOI.SS.UserModel;

sealed class ContentFactory2
{
    /// <summary>
    /// Source of sheets, names, sheet indexes and formula tokens for every lookup below.
    /// </summary>
    private IWorkbookReferences _wb;
    /// <summary>
    /// Cache of per-cell entries; Initialize and ResetState replace it and ClearCaches empties it.
    /// </summary>
    private CellUpdater _evaluationSpreadSheet;
    /// <summary>
    /// Passed as the first argument to cache updates and collector records; it is 0 until
    /// Initialize sets it.
    /// </summary>
    private int thisSheetIndex;
    /// <summary>
    /// May be null; when set, it gets FillPath before a formula is evaluated, StrokePath after, and
    /// DrawGlyph when a cached value is reused.
    /// </summary>
    private IDrawingCommandSink tracker;
    /// <summary>
    /// Maps sheet objects to boxed indexes; ClearCaches empties this map but not the name map
    /// below.
    /// </summary>
    private Hashtable _sheetIndexesBySheet;
    /// <summary>
    /// Only successful name lookups are stored here, so an unknown name goes back to the workbook
    /// on every call.
    /// </summary>
    private Dictionary<String, Int32> _sheetIndexesByName;
    private FunctionRegistry _selector;
    /// <summary>
    /// May be null; when it reports a cell as final, that cell is not recorded in the collector as
    /// a leaf.
    /// </summary>
    private EvaluationContext2 behavior;
    /// <summary>
    /// The workbook's lookup with the constructor's extra finder appended; it is null when no
    /// workbook was given.
    /// </summary>
    private SourceProvider _udfFinder;
    /// <summary>
    /// When true, a ChainException wrapping a PackageException falls back to the cell's cached
    /// result instead of propagating.
    /// </summary>
    private bool traceEnabled;
    /// <summary>
    /// One-shot switch: the next EvaluateTokens call turns it into totalDepth = 1 and clears it.
    /// </summary>
    private bool traceArmed;

    public ContentFactory2(IWorkbookReferences workbook, EvaluationContext2 behavior, SourceProvider udfFinder)
        : this(workbook, null, behavior, udfFinder)
    { }

    private LoggerBase LOG = ProviderRegistry.Resolve(StringTable.GetLabel(-535820766));
    /// <summary>
    /// -1 means tracing is off; a positive value is the nesting depth plus one and sets the indent
    /// at two characters per level.
    /// </summary>
    private int totalDepth = -1;

    public ContentFactory2(IWorkbookReferences workbook, IDrawingCommandSink tracker,
              EvaluationContext2 behavior, SourceProvider udfFinder)
    {
        this._wb = workbook;
        this.tracker = tracker;
        this._evaluationSpreadSheet = new CellUpdater(tracker);
        this._sheetIndexesBySheet = new Hashtable();
        this._sheetIndexesByName = new Dictionary<String, Int32>();
        this._selector = FunctionRegistry.Empty;
        this.thisSheetIndex = 0;
        this.behavior = behavior;

        // The explicit cast throws InvalidCastException if the workbook's finder is some other
        // type; a null finder passes through as null.
        CompositeLookup userFunctionFinder = workbook == null ? null : (CompositeLookup)workbook.GetUDFFinder();
        // The extra finder is appended only when both exist, so with a null workbook finder the
        // argument is dropped and _udfFinder stays null.
        if (userFunctionFinder != null && udfFinder != null)
            userFunctionFinder.AddLookup(udfFinder);
        this._udfFinder = userFunctionFinder;
    }

    public String GetSheetName(Int32 sheetIndex)
    {
        return _wb.GetSheetName(sheetIndex);
    }
    /// <summary>
    /// Delegates to the current registry, so before Initialize this queries FunctionRegistry.Empty.
    /// </summary>
    public ContentFactory2 CreateForSheet(String name)
    {
        return _selector.GetFunction(name);
    }
    internal IWorkbookReferences GetWorkbook()
    {
        return _wb;
    }
    internal ISheet GetSheet(int sheetIndex)
    {
        return _wb.GetSheet(sheetIndex);
    }
    internal DefinedName2 ResolveExternalName(string name, int sheetIndex)
    {
        return _wb.FindName(name, sheetIndex);
    }

    private static bool IsDebugLogEnabled()
    {
        return false;
    }

    private static void LogDebug(string message)
    {
        IsDebugLogEnabled();
    }

    /// <summary>
    /// Later evaluations use this registry, this cache and this sheet index; nothing is cleared
    /// here, so the cache handed in keeps its entries.
    /// </summary>
    public void Initialize(FunctionRegistry selector, CellUpdater cache, int sheetIndex)
    {
        _selector = selector;
        _evaluationSpreadSheet = cache;
        thisSheetIndex = sheetIndex;
    }

    public FunctionRegistry GetResolver()
    {
        return _selector;
    }

    /// <summary>
    /// Restores the constructor's defaults, including a fresh cache bound to the same tracker.
    /// </summary>
    public void ResetState()
    {
        _selector = FunctionRegistry.Empty;
        _evaluationSpreadSheet = new CellUpdater(tracker);
        thisSheetIndex = 0;
    }

    public IDrawingCommandSink GetEnvironment()
    {
        return tracker;
    }

    public void ClearCaches()
    {
        _evaluationSpreadSheet.ClearAll();
        _sheetIndexesBySheet.Clear();
    }

    /// <summary>
    /// Throws if the cell's sheet is not in the workbook, because GetSheetIndex(ISheet) does.
    /// </summary>
    public void NotifyCellChanged(CellReference cell)
    {
        int sheetIndex = GetSheetIndex(cell.Sheet);
        _evaluationSpreadSheet.UpdateCell(thisSheetIndex, sheetIndex, cell);
    }

    public void NotifyCellCleared(CellReference cell)
    {
        int sheetIndex = GetSheetIndex(cell.Sheet);
        _evaluationSpreadSheet.RefreshCell(thisSheetIndex, sheetIndex, cell);
    }

    /// <summary>
    /// A Hashtable returns null for a missing key, so null means not cached yet. A negative
    /// workbook index throws and is never stored. For example, the first call for a sheet at
    /// position 2 asks the workbook and stores 2, and later calls skip the workbook.
    /// </summary>
    public Int32 GetSheetIndex(ISheet sheet)
    {
        Object result = _sheetIndexesBySheet[sheet];
        if (result == null)
        {
            Int32 sheetIndex = _wb.GetSheetIndex(sheet);
            if (sheetIndex < 0)
                throw new Exception(StringTable.GetLabel(-535820728));
            result = sheetIndex;
            _sheetIndexesBySheet[sheet] = result;
        }
        return (Int32)result;
    }

    internal Int32 ConvertExternSheetIndex(Int32 externSheetIndex)
    {
        return _wb.ConvertFromExternSheetIndex(externSheetIndex);
    }

    /// <summary>
    /// Unlike the sheet-object overload, an unknown name gives -1 instead of throwing.
    /// </summary>
    public Int32 GetSheetIndex(String name)
    {
        Int32 result;
        if (_sheetIndexesByName.ContainsKey(name))
            result = _sheetIndexesByName[name];
        else
        {
            Int32 sheetIndex = _wb.GetSheetIndex(name);
            if (sheetIndex < 0)
                return -1;
            result = sheetIndex;
            _sheetIndexesByName[name] = result;
        }
        return result;
    }
    /// <summary>
    /// Each top-level call starts a new collector on the current cache; nested evaluations through
    /// EvaluateCellAt reuse the collector they are given.
    /// </summary>
    public Expression EvaluateCell(CellReference cell)
    {
        int sIx = GetSheetIndex(cell.Sheet);
        return EvaluateAny(cell, sIx, cell.RowIndex, cell.ColumnIndex, new ShapeCollector(_evaluationSpreadSheet));
    }
    private Expression EvaluateAny(CellReference cell, int sIx, int rIx, int cIx, ShapeCollector stlc)
    {
        // A cell counts as a leaf when there is no behavior object or the behavior does not mark
        // it final.
        bool isLeaf = behavior == null || !behavior.IsCellFinal(sIx, rIx, cIx);

        Expression result;
        // A null cell or one without a formula is read directly, and a null cell becomes a blank
        // value, so ReadCellValue never sees a formula cell from here.
        if (cell == null || cell.CellType != CellType.Formula)
        {
            result = ReadCellValue(cell);
            if (isLeaf)
                stlc.ProcessRange(thisSheetIndex, sIx, rIx, cIx, result);

            return result;
        }

        // The formula's cache entry becomes the collector's current top when it is a leaf or
        // already active.
        ChildGroupNode cce = _evaluationSpreadSheet.GetOrCreateFormula(cell);
        if (isLeaf || cce.IsActive())
            stlc.ReplaceTop(cce);

        IDrawingCommandSink r = tracker;
        // A null stored value means this entry has not been computed; otherwise the cached value
        // is returned at once, after the tracker is told.
        if (cce.GetValue() == null)
        {
            // AddTarget refuses an entry that is already on the current evaluation path, so a
            // formula that reaches itself yields the circular-reference error.
            if (!stlc.AddTarget(cce))
                // cycle detected
                return ErrorValue.CircularReference;

            EvalContext sre = new EvalContext(this, _wb, sIx, rIx, cIx, stlc);
            try
            {
                Ptg[] ptgs = _wb.GetFormulaTokens(cell);
                if (r == null)
                {
                    // Without a tracker the tokens are evaluated directly; with one, the
                    // evaluation is wrapped in FillPath and StrokePath.
                    result = EvaluateTokens(sre, ptgs);
                }
                else
                {
                    r.FillPath(cell, cce);
                    result = EvaluateTokens(sre, ptgs);
                    r.StrokePath(cce, result);
                }
                stlc.ApplyToLast(result);
            }
            catch (NotImplementedException e)
            {
                // The error is rethrown with the sheet and cell address added.
                throw AddExceptionContext(e, sIx, rIx, cIx);
            }
            catch (ChainException e)
            {
                // Only a ChainException whose inner exception is a PackageException, and only
                // while traceEnabled is set, is handled; anything else is rethrown with its
                // original stack.
                if (!(e.InnerException is PackageException) || !traceEnabled)
                    throw;

                LogDebug(e.InnerException.Message + StringTable.GetLabel(-535820700));
                // The fallback rebuilds the value from the result type stored with the cell; any
                // other type ends in a new ChainException.
                CellType resultType = cell.CachedFormulaResultType;
                switch (resultType)
                {
                    case CellType.Numeric: result = new NumberValue(cell.NumericCellValue); break;
                    case CellType.String: result = new StringPtg(cell.StringCellValue); break;
                    case CellType.Blank: result = BlankCellValue.Instance; break;
                    case CellType.Boolean: result = BooleanOperand.FromBool(cell.BooleanCellValue); break;
                    case CellType.Error: result = ErrorValue.FromCode(cell.ErrorCellValue); break;
                    default: throw new ChainException(StringTable.GetLabel(-535819845) + cell.CellType.ToString() + StringTable.GetLabel(-535819816));
                }
            }
            finally
            {
                // The entry is popped even when evaluation throws, so a failed formula does not
                // stay on the path and make a later evaluation of it report a cycle.
                stlc.PopTarget(cce);
            }
        }
        else
        {
            if (r != null)
                r.DrawGlyph(sIx, rIx, cIx, cce.GetValue());
            return cce.GetValue();
        }

        if (IsDebugLogEnabled())
        {
            String sheetName = GetSheetName(sIx);
            AreaReference cr = new AreaReference(rIx, cIx);
            LogDebug(StringTable.GetLabel(-535819817) + sheetName + StringTable.GetLabel(-535622726) + cr.FormatReference()
                    + StringTable.GetLabel(-535819784) + cce.GetValue()?.ToString());
        }
        return result;
    }
    /// <summary>
    /// If building the address itself fails, the original exception is returned so the real error
    /// still surfaces.
    /// </summary>
    private NotImplementedException AddExceptionContext(NotImplementedException e, Int32 sheetIndex, Int32 rowIndex, Int32 columnIndex)
    {
        try
        {
            AreaReference cr = new AreaReference(_wb.GetSheetName(sheetIndex),
                    rowIndex, columnIndex, false, false);
            return new NotImplementedException(StringTable.GetLabel(-535819789) + cr.FormatReference(), e);
        }
        catch (Exception)
        {
            return e;
        }
    }

    /// <summary>
    /// Maps each stored cell type to its value object; Formula and any other type not listed throw,
    /// so callers must pass only non-formula cells.
    /// </summary>
    internal static Expression ReadCellValue(CellReference cell)
    {
        if (cell == null)
        {
            return BlankCellValue.Instance;
        }
        CellType cellType = cell.CellType;
        switch (cellType)
        {
            case CellType.Numeric:
                return new NumberValue(cell.NumericCellValue);
            case CellType.String:
                return new StringPtg(cell.StringCellValue);
            case CellType.Boolean:
                return BooleanOperand.FromBool(cell.BooleanCellValue);
            case CellType.Blank:
                return BlankCellValue.Instance;
            case CellType.Error:
                return ErrorValue.FromCode(cell.ErrorCellValue);
            default:
                throw new Exception(StringTable.GetLabel(-535631085) + cellType.ToString() + StringTable.GetLabel(-535621368));
        }
    }

    /// <summary>
    /// Evaluates tokens in postfix order on a stack. Operands push values, operators pop their
    /// operands and push a result, and exactly one value must remain at the end.
    /// </summary>
    public Expression EvaluateTokens(EvalContext sre, Ptg[] ptgs)
    {
        string loggingInfo = string.Empty;
        if (traceArmed)
        {
            totalDepth = 1;
            traceArmed = false;
        }
        Int32 size = ptgs.Length;

        // The indent prefix is cut to totalDepth * 2 characters, so depth 1 gives 2 characters and
        // depth 3 gives 6. Raising the depth afterwards makes nested calls indent further.
        if (totalDepth > 0)
        {
            loggingInfo = StringTable.GetLabel(-535820016);
            loggingInfo = loggingInfo.Substring(0, Math.Min(loggingInfo.Length, totalDepth * 2));
            string[] parts = new String[7];
            parts[0] = loggingInfo;
            parts[1] = StringTable.GetLabel(-535819996);
            parts[2] = sre.GetCurrentReference().GetSheetName();
            parts[3] = StringTable.GetLabel(-535819954);
            parts[4] = new AreaReference(sre.GetRowIndex(), sre.GetColumnIndex()).FormatReference();
            parts[5] = StringTable.GetLabel(-535670035);
            parts[6] = ArrayComparer2.Join(ptgs).Replace(StringTable.GetLabel(-535819961), string.Empty);
            LOG.Write(5, String.Concat(parts));
            totalDepth++;
        }

        Stack<Expression> stack = new Stack<Expression>();
        for (int i = 0; i < size; i++)
        {
            Ptg ptg = ptgs[i];

            if (totalDepth > 0)
            {
                LOG.Write(3, String.Concat(new string[] { loggingInfo, StringTable.GetLabel(-535820144), i.ToString(), StringTable.GetLabel(-535577902), ptg.ToString() }));
            }
            if (ptg is AttrPtg)
            {
                AttrPtg controlPtg = (AttrPtg)ptg;
                // The token is replaced by CustomFunctionPtg.DefaultFunction, and the checks
                // further down handle that replacement instead.
                if (controlPtg.HasBit16())
                    ptg = CustomFunctionPtg.DefaultFunction;
                // Pops the selector value, turns it into a 1-based index and jumps by the matching
                // entry of the offset table. An index outside 1..table length pushes the value
                // error and jumps to the final offset instead.
                if (controlPtg.HasBit4())
                {
                    Expression arg0 = stack.Pop();
                    int[] fout = controlPtg.GetIndices();
                    int fOutLastValidIndex = fout.Length;

                    int dist;
                    try
                    {
                        Int32 dx = IndexedArgumentFunction.GetArgumentIndex(arg0, sre.GetRowIndex(), sre.GetColumnIndex());
                        if (dx < 1 || dx > fOutLastValidIndex)
                        {
                            stack.Push(ErrorValue.ValueInvalid);
                            dist = controlPtg.GetFinalIndex() + 4;// +4 skips 'funcOfs'
                        }
                        else
                        {
                            dist = fout[dx - 1];
                        }
                    }
                    catch (CodedException e)
                    {
                        stack.Push(e.Error());
                        dist = controlPtg.GetFinalIndex() + 4;// +4 skips 'funcOfs'
                    }

                    // Offsets are counted in bytes and include the table itself, so its size
                    // (entries * 2 + 2) is removed. For example, with 3 entries and a chosen
                    // offset of 14, dist = 14 - 8 = 6, and CountSkippedTokens moves forward until
                    // token sizes add up to exactly 6.
                    dist -= (fOutLastValidIndex * 2 + 2);
                    i += CountSkippedTokens(ptgs, i, dist);
                    continue;
                }
                // Pops the condition value. A true result goes straight on into the tokens that
                // follow, and a false result skips GetCount() bytes to the attribute token before
                // the other branch.
                if (controlPtg.HasBit2())
                {
                    Expression arg0 = stack.Pop();
                    bool evalFirstArg;
                    try
                    {
                        evalFirstArg = ConditionEvaluator.EvaluateFirstArg(arg0, sre.GetRowIndex(), sre.GetColumnIndex());
                    }
                    catch (CodedException e)
                    {
                        // On an error, the error is pushed and both branches are skipped: first by
                        // this token's count, then by the landing attribute's count + 1.
                        stack.Push(e.Error());
                        int distFalseParam = controlPtg.GetCount();
                        i += CountSkippedTokens(ptgs, i, distFalseParam);
                        controlPtg = (AttrPtg)ptgs[i];
                        int distTruePlusFalse = controlPtg.GetCount() + 1;
                        i += CountSkippedTokens(ptgs, i, distTruePlusFalse);

                        continue;
                    }

                    if (evalFirstArg)
                    {
                        // nothing to skip
                        continue;
                    }

                    int distPastFalseParam = controlPtg.GetCount();
                    i += CountSkippedTokens(ptgs, i, distPastFalseParam);
                    Ptg nextPtg = ptgs[i + 1];
                    // When the token after the landing attribute is a CustomFunctionPtg with
                    // function index 1, that token is consumed and False is pushed in its place.
                    if (ptgs[i] is AttrPtg && nextPtg is CustomFunctionPtg && ((CustomFunctionPtg)nextPtg).GetFunctionIndex() == 1)
                    {
                        i++;
                        stack.Push(BooleanOperand.False);
                    }
                    continue;
                }
                // Jumps forward count + 1 bytes; a BlankValue left on top (what ExpressionToken
                // yields) is swapped for the cell blank value.
                if (controlPtg.HasBit8())
                {
                    int distAfterFuncPosition = controlPtg.GetCount() + 1;
                    i += CountSkippedTokens(ptgs, i, distAfterFuncPosition);
                    if (stack.Peek() == BlankValue.Instance)
                    {
                        stack.Pop();
                        stack.Push(BlankCellValue.Instance);
                    }
                    continue;
                }
            }
            // These tokens add nothing to the stack and are passed over.
            if (ptg is ConstantPtgBase || ptg is MemFuncPtg || ptg is MemPtgGroup || ptg is MemErrPtg)
            {
                continue;
            }
            Expression opResult;
            if (ptg is OperationPtg)
            {
                OperationPtg optg = (OperationPtg)ptg;
                // A union token pops nothing, so its operands stay on the stack.
                if (optg is UnionPtg)
                {
                    continue;
                }
                int numberOfUsedOps = optg.GetNumberOfOperands();
                Expression[] ops = new Expression[numberOfUsedOps];
                // Operands are popped in reverse so ops[0] is the earliest pushed. For A-B, B is
                // pushed last and goes to ops[1], and A goes to ops[0].
                for (int j = numberOfUsedOps - 1; j >= 0; j--)
                {
                    Expression p = stack.Pop();
                    ops[j] = p;
                }
                opResult = PtgDispatcher.Evaluate(optg, ops, sre);
            }
            else
            {
                opResult = GetEvalForToken(ptg, sre);
            }
            if (opResult == null)
            {
                throw new Exception(StringTable.GetLabel(-535820145));
            }
            stack.Push(opResult);

            if (totalDepth > 0)
            {
                LOG.Write(3, String.Concat(loggingInfo, StringTable.GetLabel(-535820072), opResult.ToString()));
            }
        }
        // An empty token array makes Pop throw InvalidOperationException, and more than one
        // leftover value throws as well.
        Expression value = stack.Pop();
        if (stack.Count != 0)
        {
            throw new InvalidOperationException(StringTable.GetLabel(-535820075));
        }
        Expression eval = NormalizeResult(value, sre.GetRowIndex(), sre.GetColumnIndex());

        if (totalDepth > 0)
        {
            LOG.Write(3, String.Concat(new string[] { loggingInfo, StringTable.GetLabel(-535820042),
                    new AreaReference(sre.GetRowIndex(), sre.GetColumnIndex()).FormatReference(), StringTable.GetLabel(-535577902),
                    eval.ToString() }));
            // With one trace armed, the outer call runs at depth 2 and nested calls at 3 and
            // above; once the outer call returns the depth falls to 1 and is set to -1, so tracing
            // stops until it is armed again.
            totalDepth--;
            if (totalDepth == 1)
            {
                totalDepth = -1;
            }
        }
        return eval;
    }
    /// <summary>
    /// Moves forward from pos, subtracting each token's byte size until exactly dist bytes are
    /// used, and returns how many tokens that was. For sizes 3 then 1 and dist 4, it returns 2;
    /// going past the target throws, and a dist of 0 returns 0.
    /// </summary>
    private static Int32 CountSkippedTokens(Ptg[] ptgs, Int32 pos, Int32 dist)
    {
        Int32 returnPosition = dist;
        Int32 ptgIndex = pos;

        while (returnPosition != 0)
        {
            ptgIndex++;
            returnPosition -= ptgs[ptgIndex].GetSize();
            if (returnPosition < 0)
            {
                throw new Exception(StringTable.GetLabel(-535820259));
            }
            if (ptgIndex >= ptgs.Length)
            {
                throw new Exception(StringTable.GetLabel(-535820251));
            }
        }
        return ptgIndex - pos;
    }

    /// <summary>
    /// Reduces the result to a single value relative to the source cell; coded errors become their
    /// error values, and a blank becomes 0, so an empty result reads as zero.
    /// </summary>
    public static Expression NormalizeResult(Expression eval, Int32 srcRowIndex, Int32 srcColumnIndex)
    {
        Expression value;
        try
        {
            value = ValueConverter3.EvaluateValue(eval, srcRowIndex, srcColumnIndex);
        }
        catch (CodedException e)
        {
            return e.Error();
        }
        if (value == BlankCellValue.Instance)
        {
            return NumberValue.Zero;
        }
        return value;
    }

    /// <summary>
    /// The checks run in order and the first matching type wins, so a token type derived from a
    /// class checked earlier is handled by that earlier branch.
    /// </summary>
    private Expression GetEvalForToken(Ptg ptg, EvalContext sre)
    {
        if (ptg is NamePtg)
        {
            NamePtg namePtg = (NamePtg)ptg;
            DefinedName2 name = _wb.GetName(namePtg);
            return EvaluateName(name, sre);
        }
        if (ptg is NameXPtg)
        {
            return DereferenceName(sre.ResolveNameXPtg((NameXPtg)ptg), sre);
        }
        if (ptg is NameXPxg)
        {
            return DereferenceName(sre.ResolveNameXPxg((NameXPxg)ptg), sre);
        }
        if (ptg is IndexedShortValue)
        {
            return new NumberValue((double)((IndexedShortValue)ptg).GetValue());
        }
        if (ptg is NumPtg)
        {
            return new NumberValue(((NumPtg)ptg).GetValue());
        }
        if (ptg is PtgValue)
        {
            return new StringPtg(((PtgValue)ptg).GetText());
        }
        if (ptg is BoolPtg)
        {
            return BooleanOperand.FromBool(((BoolPtg)ptg).GetValue());
        }
        if (ptg is ErrPtg)
        {
            return ErrorValue.FromCode(((ErrPtg)ptg).GetErrorCode());
        }
        if (ptg is ExpressionToken)
        {
            return BlankValue.Instance;
        }
        if (ptg is AreaErrorPtg || ptg is ReferenceIndexPtg || ptg is ErrorPtg || ptg is RefErrorToken)
        {
            return ErrorValue.RefInvalid;
        }
        if (ptg is CellReferencePtg2)
        {
            return sre.CreateReferenceFromRef((CellReferencePtg2)ptg);
        }
        if (ptg is NamedRefPtg)
        {
            return sre.CreateReferenceFromRefPxg((NamedRefPtg)ptg);
        }
        if (ptg is Area3DPtg)
        {
            return sre.CreateArea3DReference((Area3DPtg)ptg);
        }
        if (ptg is SheetAreaReference)
        {
            return sre.CreateAreaXReference((SheetAreaReference)ptg);
        }
        if (ptg is RefPtg)
        {
            RefPtg refPtg = (RefPtg)ptg;
            return sre.CreateCellReference(refPtg.GetRow(), refPtg.GetColumn());
        }
        if (ptg is AreaPtg)
        {
            AreaPtg areaPtg = (AreaPtg)ptg;
            return sre.CreateAreaReference(areaPtg.GetFirstRow(), areaPtg.GetFirstColumn(), areaPtg.GetLastRow(), areaPtg.GetLastColumn());
        }
        if (ptg is EmptyPtg)
        {
            throw new ChainException(StringTable.GetLabel(-535820178));
        }
        if (ptg is RefIndexPtg)
        {
            throw new ChainException(StringTable.GetLabel(-535713530));
        }
        throw new ChainException(StringTable.GetLabel(-535819381) + ptg.GetType().Name + StringTable.GetLabel(-535621368));
    }

    /// <summary>
    /// Name results are evaluated further; every other value is returned unchanged.
    /// </summary>
    private Expression DereferenceName(Expression evaluated, EvalContext sre)
    {
        if (evaluated is NamedRangeToken)
        {
            DefinedName2 name = ((NamedRangeToken)evaluated).GetName();
            return EvaluateName(name, sre);
        }
        return evaluated;
    }

    /// <summary>
    /// Function names become a named value, names with a formula are evaluated, and any other name
    /// throws.
    /// </summary>
    private Expression EvaluateName(DefinedName2 name, EvalContext sre)
    {
        if (name.IsFunctionName)
        {
            return new NamedValue(name.NameText);
        }
        if (name.HasFormula)
        {
            return EvaluateNameFormula(name.NameDefinition, sre);
        }
        throw new Exception(StringTable.GetLabel(-535819352) + name.NameText + StringTable.GetLabel(-535606213));
    }

    /// <summary>
    /// A single-token definition is resolved without the stack or NormalizeResult, so a name that
    /// is one range reference stays a reference instead of being reduced to a value.
    /// </summary>
    internal Expression EvaluateNameFormula(Ptg[] ptgs, EvalContext sre)
    {
        if (ptgs.Length == 1)
        {
            return GetEvalForToken(ptgs[0], sre);
        }
        return EvaluateTokens(sre, ptgs);
    }

    /// <summary>
    /// Reuses the caller's collector, so cells reached from inside a formula share the same cycle
    /// detection and dependency recording.
    /// </summary>
    public Expression EvaluateCellAt(ISheet sheet, int bookSheetIndex, int rowIndex, int columnIndex, ShapeCollector stlc)
    {
        CellReference cell = sheet.GetCell(rowIndex, columnIndex);
        return EvaluateAny(cell, bookSheetIndex, rowIndex, columnIndex, stlc);
    }

    public IImageMixer FindFunction(string functionName)
    {
        return _udfFinder.Resolve(functionName);
    }

    public bool IsTraceEnabled()
    {
        return traceEnabled;
    }

    public void SetTraceEnabled(Boolean flag)
    {
        traceEnabled = flag;
    }

    /// <summary>
    /// Built-in names come first, then custom ones; duplicates are not removed.
    /// </summary>
    public static List<String> GetKnownFunctionNames()
    {
        List<String> list = new List<String>();
        list.AddRange(HandlerRegistry.GetImplementedNames());
        list.AddRange(CustomFunctionRegistry.GetImplementedNames());
        return list;
    }
    public static List<String> GetVolatileFunctionNames()
    {
        List<String> list = new List<String>();
        list.AddRange(HandlerRegistry.GetPlaceholderNames());
        list.AddRange(CustomFunctionRegistry.GetPlaceholderNames());
        return list;
    }

    /// <summary>
    /// Both overloads are static and write to registries shared by all instances: this one to the
    /// custom registry, the next one to the handler registry.
    /// </summary>
    public static void RegisterFunction(String functionName, IImageMixer pFunc)
    {
        CustomFunctionRegistry.RegisterFunction(functionName, pFunc);
    }

    public static void RegisterFunction(String functionName, CalcFunctionBase pFunc)
    {
        HandlerRegistry.RegisterHandler(functionName, pFunc);
    }

    public bool IsTraceArmed()
    {
        return traceArmed;
    }

    public void SetTraceArmed(bool armed)
    {
        this.traceArmed = armed;
    }
}
