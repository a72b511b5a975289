/// <summary>
/// Evaluates a set of lookup, reference and dynamic-array spreadsheet functions, and
/// RegisterFunctions binds each evaluator to a name. Each evaluator receives the formula arguments
/// and the evaluation context. It draws values, matrices or ranges from the arguments and returns a
/// scalar, a cell range, a picture value or a ResultArray, and it reports failures as
/// SpreadsheetCalculationException with an error kind. The matching evaluators share two searches:
/// FindMatchIndex scans ordered runs and FindIndex scans unordered data for the best fit. Both pick
/// a comparer through GetComparerForType and send string patterns to FindWildcardIndex. Several
/// evaluators cast the context to FormulaParser to reach the current cell, worksheet or pivot data.
/// </summary>
internal static class WorksheetFunctions {
    /// <summary>
    /// Picks a comparer from the runtime TypeCode of the lookup value and returns that code, so
    /// callers compare only items of the same TypeCode and skip the rest. Only Boolean, Double,
    /// DateTime and String are accepted. A null value (TypeCode.Empty), a boxed Int32 or any other
    /// type throws a Value error. Strings compare ordinally and ignore case, so "abc" and "ABC"
    /// count as equal.
    /// </summary>
    public static System.Collections.IComparer GetComparerForType(object value, out System.TypeCode typeCode) {
        typeCode = System.Convert.GetTypeCode(value);
        switch (typeCode) {
        case System.TypeCode.Boolean: return System.Collections.Generic.Comparer<bool>.Default;
        case System.TypeCode.Double:  return System.Collections.Generic.Comparer<double>.Default;
        case System.TypeCode.DateTime: return System.Collections.Generic.Comparer<System.DateTime>.Default;
        case System.TypeCode.String:  return System.StringComparer.OrdinalIgnoreCase;
        default: throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.Value, StringTable.avjf(247160252));
        }
    }

    /// <summary>
    /// The numbers passed before each evaluator match how many arguments it reads. EvaluateVLookup
    /// and EvaluateHLookup get 3 and 4 and test arguments.Count==4 for their optional flag. The
    /// overload that takes one number is used for evaluators that read only arguments[0].
    /// </summary>
    public static void RegisterFunctions(IFunctionRegistry registry) {
        registry.bhzm(StringTable.avjf(247398573),2,255,EvaluateIndex,ArgumentHelper.btjt(new int[1]),null);
        registry.bhzm(StringTable.avjf(247434481),0,1,EvaluateColumn,ArgumentHelper.btjn,null);
        registry.bhzm(StringTable.avjf(247160226),1,EvaluateColumns,ArgumentHelper.btjn,null);
        registry.bhzm(StringTable.avjf(247434491),0,1,EvaluateRow,ArgumentHelper.btjn,null);
        registry.bhzm(StringTable.avjf(247160212),1,EvaluateRows,ArgumentHelper.btjn,null);
        registry.bhzm(StringTable.avjf(247160203),3,4,EvaluateVLookup,ArgumentHelper.btjt(new int[]{0,2,3}),null);
        registry.bhzm(StringTable.avjf(247160317),3,4,EvaluateHLookup,ArgumentHelper.btjt(new int[]{0,2,3}),null);
        registry.bhzm(StringTable.avjf(247160303),3,6,EvaluateMatch,new ArgumentHelper(new System.Collections.Generic.List<int>(3){0,3,4},new System.Collections.Generic.List<int>(2){1,2}),StringTable.avjf(247385674));
        registry.bhzm(StringTable.avjf(247160289),2,3,EvaluateLookup,new ArgumentHelper(new System.Collections.Generic.List<int>(1){0},new System.Collections.Generic.List<int>(1){1}),null);
        registry.bhzm(StringTable.avjf(247160274),2,5,EvaluateAddress,ArgumentHelper.btjo,null);
        registry.bhzm(StringTable.avjf(247160260),2,3,EvaluateOffset,new ArgumentHelper(new System.Collections.Generic.List<int>(2){1,2},new System.Collections.Generic.List<int>(1){0}),null);
        registry.bhzm(StringTable.avjf(247159864),2,3,EvaluateMatchPosition,ArgumentHelper.btjt(new int[]{0,2}),null);
        registry.bhzm(StringTable.avjf(247391899),1,2,EvaluateIndirect,ArgumentHelper.btjn,null);
        registry.bhzm(StringTable.avjf(247159852),2,4,EvaluateLastMatchPosition,ArgumentHelper.btjt(new int[]{0,2}),StringTable.avjf(247385674));
        registry.bhzm(StringTable.avjf(247159841),3,5,EvaluateReference,ArgumentHelper.btjn,null);
        registry.bhzm(StringTable.avjf(247159826),1,2,EvaluateHyperlink,ArgumentHelper.btjn,null);
        registry.bhzm(StringTable.avjf(247159810),1,3,EvaluateUnique,ArgumentHelper.btjn,StringTable.avjf(247385674));
        registry.bhzm(StringTable.avjf(247159927),2,255,EvaluatePivotData,ArgumentHelper.btjn,null);
        registry.bhzm(StringTable.avjf(247159906),2,3,EvaluateFilter,ArgumentHelper.btjn,StringTable.avjf(247395662));
        registry.bhzm(StringTable.avjf(247366355),1,4,EvaluateSort,ArgumentHelper.btjn,StringTable.avjf(247395662));
        registry.bhzm(StringTable.avjf(247159895),2,255,EvaluateSortBy,ArgumentHelper.btjn,StringTable.avjf(247385674));
        registry.bhzm(StringTable.avjf(247159880),0,5,EvaluateRandomArray,ArgumentHelper.btjn,StringTable.avjf(247385674));
        registry.bhzm(StringTable.avjf(247389525),1,EvaluateTranspose,ArgumentHelper.btjn,null);
        registry.bhzm(StringTable.avjf(247159992),1,EvaluatePassThrough,ArgumentHelper.btjn,StringTable.avjf(247385674));
        registry.bhzm(StringTable.avjf(247159981),1,EvaluateSingleCell,ArgumentHelper.btjn,StringTable.avjf(247385674));
        registry.bhzm(StringTable.avjf(247159963),1,5,EvaluatePicture,ArgumentHelper.btjt(new int[1]),StringTable.avjf(247385674));
        registry.bhzm(StringTable.avjf(247159951),2,255,EvaluateChooseRows,ArgumentHelper.btjn,StringTable.avjf(247385674));
        registry.bhzm(StringTable.avjf(247160060),2,255,EvaluateChooseColumns,ArgumentHelper.btjn,StringTable.avjf(247385674));
        registry.bhzm(StringTable.avjf(247160045),1,3,EvaluateCellsAsColumn,ArgumentHelper.btjn,StringTable.avjf(247385674));
        registry.bhzm(StringTable.avjf(247160033),1,3,EvaluateCellsAsRow,ArgumentHelper.btjn,StringTable.avjf(247385674));
    }

    public static object EvaluateIndex(System.Collections.Generic.IList<IFormulaArgument> arguments, IEvaluationContext context) {
        // The first argument is a 1-based choice number, so argument i is returned directly.
        // Values below 1 are rejected like values past the last argument.
        int index=(int)arguments[0].__n25af53179427787786f81d8e(context);
        // With three arguments, choice numbers 1 and 2 pass. The number 3 equals arguments.Count
        // and fails, because argument 0 is the choice itself.
        if(index<1 || index>=arguments.Count) throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.Value, StringTable.avjf(247160021));
        return arguments[index].__n37c000fd07ed2d9b700784dc(context);
    }

    /// <summary>
    /// Returns 1-based column numbers. With no argument it reports the column of the cell being
    /// calculated, which requires the context to be a FormulaParser.
    /// </summary>
    public static object EvaluateColumn(System.Collections.Generic.IList<IFormulaArgument> arguments, IEvaluationContext context) {
        if(arguments.Count==0) return ((FormulaParser)context).bsgc().Column.Index+1;
        CellRangeValue range=RangeResolver.cunl(arguments[0].__n10ef6f2c3204684005420472(context));
        if(range!=null) {
            // Lists the 0-based column indices the range covers: FirstColumnIndex 2 and
            // LastColumnIndex 4 give 2, 3 and 4.
            System.Collections.Generic.IEnumerable<int> indices=System.Linq.Enumerable.Range(range.cwut().FirstColumnIndex,range.cwut().LastColumnIndex-range.cwut().FirstColumnIndex+1);
            // When the context's __n4f3744376e027f601618fe80 check is true, the numbers come back
            // as a one-row array, {3, 4, 5} for the example above. Otherwise only the first one,
            // 3, is returned.
            if(context.__n4f3744376e027f601618fe80()) return new ResultArray(new object[][]{System.Linq.Enumerable.ToArray<object>(System.Linq.Enumerable.Select<int,object>(indices,(index)=>index+1))});
            return System.Linq.Enumerable.First<int>(indices)+1;
        }
        // Reached when RangeResolver.cunl yields null, that is, when the argument does not resolve
        // to a cell range.
        throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.Value, StringTable.avjf(247160604));
    }

    public static object EvaluateColumns(System.Collections.Generic.IList<IFormulaArgument> arguments, IEvaluationContext context) {
        // Counts the columns of the argument's matrix form, so inline arrays work as well as
        // ranges.
        return arguments[0].__n10ef6f2c3204684005420472(context).__naed313cff8f913c74ce44aa1().__nbb4ecfbd6ab4bfa3a9c83c8f();
    }

    public static object EvaluateRow(System.Collections.Generic.IList<IFormulaArgument> arguments, IEvaluationContext context) {
        // Same as EvaluateColumn, but for rows: with no argument it returns the current cell's
        // 1-based row.
        if(arguments.Count==0) return ((FormulaParser)context).bsgc().Row.Index+1;
        CellRangeValue range=RangeResolver.cunl(arguments[0].__n10ef6f2c3204684005420472(context));
        if(range!=null) {
            System.Collections.Generic.IEnumerable<int> indices=System.Linq.Enumerable.Range(range.cwut().FirstRowIndex,range.cwut().LastRowIndex-range.cwut().FirstRowIndex+1);
            // Each row number becomes a single-element row, so row indices 4 to 6 give the column
            // {5};{6};{7}.
            if(context.__n4f3744376e027f601618fe80()) return new ResultArray(System.Linq.Enumerable.ToArray<object[]>(System.Linq.Enumerable.Select<int,object[]>(indices,(index)=>new object[]{index+1})));
            return System.Linq.Enumerable.First<int>(indices)+1;
        }
        throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.Value, StringTable.avjf(247160604));
    }

    public static object EvaluateRows(System.Collections.Generic.IList<IFormulaArgument> arguments, IEvaluationContext context) {
        return arguments[0].__n10ef6f2c3204684005420472(context).__naed313cff8f913c74ce44aa1().__n6a401489d4265933986fceb0();
    }

    /// <summary>
    /// Searches the first column of a table and returns the cell in the requested column of the
    /// matched row. Approximate mode uses FindMatchIndex's ordered-run search in Lesser mode. Exact
    /// mode returns the first equal row and also matches a string that WildcardMatcher.ofn accepts
    /// as a pattern.
    /// </summary>
    public static object EvaluateVLookup(System.Collections.Generic.IList<IFormulaArgument> arguments, IEvaluationContext context) {
        object value=ValueConverter.mso(arguments[0].__n99ebe7a3ae97dfadec95ee96(context),false);
        // The column argument is 1-based, so 2 becomes matrix column 1.
        int columnIndex=(int)arguments[2].__n25af53179427787786f81d8e(context)-1;
        IValueOperand table;
        bool approximate=arguments.Count==4?arguments[3].__n071364d07a51cae4d39aec1c(context):true;
        table=arguments[1].__n10ef6f2c3204684005420472(context);
        IMultiAreaReference areas=table as IMultiAreaReference;
        // A multi-area reference is accepted only when it holds one area, which then replaces the
        // table. Two or more areas give NotAvailable.
        if(areas!=null) {
            if(areas.aubw().Count>1) throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.NotAvailable, StringTable.avjf(247160697));
            table=areas.aubw()[0];
        }
        IValueMatrix matrix=table.__naed313cff8f913c74ce44aa1();
        // For a 3-column table, argument 4 gives columnIndex 3 and a Reference error; argument 0
        // gives -1 and the same error.
        if(columnIndex<0 || columnIndex>=matrix.__nbb4ecfbd6ab4bfa3a9c83c8f()) throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.Reference, StringTable.avjf(247160765));
        IValueMatrix firstColumn=matrix.__nf027c267f0a6b052d893ea7d(0);
        // Approximate mode walks the first column while items stay below the value and stops at
        // the first larger one. For {10, 20, 30} and value 25 the match is row 1. A failed match
        // throws NotAvailable inside FindMatchIndex.
        int rowIndex=FindMatchIndex(value,firstColumn,(approximate?MatchMode.Lesser:MatchMode.Exact),false);
        // An empty cell in the chosen column yields 0 instead of null.
        return matrix[rowIndex,columnIndex]??0;
    }

    /// <summary>
    /// Searches a one-dimensional lookup array and returns the matching entry of a return array.
    /// The optional fourth to sixth arguments are a not-found value, a mode number and a direction
    /// number. Mode numbers -1, 0, 1 and 2 map to Lesser, Exact, Greater and Wildcard.
    /// MatchMode.Lesser itself is stored as 1, so the number the user passes differs from the
    /// enum's integer.
    /// </summary>
    public static object EvaluateMatch(System.Collections.Generic.IList<IFormulaArgument> arguments, IEvaluationContext context) {
        object value=ValueConverter.mso(arguments[0].__n99ebe7a3ae97dfadec95ee96(context),false);
        // This argument is evaluated before the search, but its value is used only when FindIndex
        // finds nothing.
        object notFound=arguments.Count>3?arguments[3].__n99ebe7a3ae97dfadec95ee96(context):null;
        int modeNumber=(int)(arguments.Count>4?arguments[4].__n25af53179427787786f81d8e(context):0);
        MatchMode mode;
        switch(modeNumber) {
        case -1: mode=MatchMode.Lesser;break;
        case 0: mode=MatchMode.Exact;break;
        case 1: mode=MatchMode.Greater;break;
        case 2: mode=MatchMode.Wildcard;break;
        default: throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.Value, StringTable.avjf(247160725));
        }
        // The direction number is cast straight to SearchDirection, with TopToBottom as the
        // default.
        SearchDirection direction=(SearchDirection)(int)(arguments.Count>5?arguments[5].__n25af53179427787786f81d8e(context):1);
        IValueMatrix lookupArray=arguments[1].__n10ef6f2c3204684005420472(context).__naed313cff8f913c74ce44aa1();
        // A lookup array with more than one row and more than one column is rejected. A single
        // cell passes and counts as vertical.
        if(lookupArray.__n6a401489d4265933986fceb0()>1 && lookupArray.__nbb4ecfbd6ab4bfa3a9c83c8f()>1) throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.Value, StringTable.avjf(247160820));
        bool horizontal=lookupArray.__nbb4ecfbd6ab4bfa3a9c83c8f()>1;
        IValueMatrix returnArray=arguments[2].__n10ef6f2c3204684005420472(context).__naed313cff8f913c74ce44aa1();
        System.Collections.Generic.IEnumerable<object> resultValues;
        // Horizontal lookups take result values from the first row of the return array and
        // vertical ones from its first column, so they line up with the lookup positions.
        if(horizontal) resultValues=returnArray.__n3914fcf10a9f7355fb30586b(0);
        else resultValues=returnArray.__nf027c267f0a6b052d893ea7d(0);
        resultValues=System.Linq.Enumerable.Select<object,object>(resultValues,(item)=>ValueConverter.mso(item,false));
        // The index counts in search order, not source order, and is -1 when nothing fits.
        int index=FindIndex(value,lookupArray,mode,direction);
        // A supplied not-found value is returned as it is. If there is none, or it evaluated to
        // null, NotAvailable is thrown.
        if(index<0) return notFound??throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.NotAvailable, StringTable.avjf(247160372));
        // In this mode the whole matching row or column of the return array is returned instead of
        // a single value.
        if(context.__n4f3744376e027f601618fe80()) {
            int length=horizontal?lookupArray.__nbb4ecfbd6ab4bfa3a9c83c8f():lookupArray.__n6a401489d4265933986fceb0();
            // Converts the search-order index back to a source position. For a reversed search
            // over 5 entries, index 0 is the last entry: position 5-0-1 = 4.
            int position=(direction==SearchDirection.TopToBottom || direction==SearchDirection.BinarySearchAsc)?index:(length-index-1);
            // A vertical lookup returns a row of the return array at that position; a horizontal
            // one returns a column.
            if(!horizontal) return returnArray.__n3914fcf10a9f7355fb30586b(position);
            return returnArray.__nf027c267f0a6b052d893ea7d(position);
        }
        // Walks the result values in the same direction as the search, so the index needs no
        // conversion. The post-decrement counts down to the matching entry.
        foreach(object result in EnumerateInDirection(resultValues,direction)) if(index--==0) return result;
        // Reached when the return array has fewer entries than the matched position.
        throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.NotAvailable, StringTable.avjf(247160372));
    }

    /// <summary>
    /// Yields forward for TopToBottom and BinarySearchAsc and backward for every other value,
    /// including numbers outside the enum. The backward case buffers the whole sequence first,
    /// because it cannot start until the last item is known. The forward case streams.
    /// </summary>
    private static System.Collections.Generic.IEnumerable<object> EnumerateInDirection(System.Collections.Generic.IEnumerable<object> values, SearchDirection direction) {
        System.Collections.Generic.List<object> list;
        if(direction!=SearchDirection.TopToBottom && direction!=SearchDirection.BinarySearchAsc) {
            list=System.Linq.Enumerable.ToList<object>(values);
            for(int index=list.Count-1;index>=0;index--) yield return list[index];
            yield break;
        }
        foreach(object value in values) yield return value;
    }

    /// <summary>
    /// Scans every item and needs no sorted data. It returns the first exact match at once.
    /// Otherwise it returns the position of the closest smaller item for Lesser, of the closest
    /// larger item for Greater, or -1 for Exact. Example with values {5, 1, 4, 8} and value 3: 5
    /// becomes the greater candidate at 0, 1 the lesser at 1, 4 replaces 5 at 2, and 8 is passed
    /// over. Lesser gives 1 and Greater gives 2.
    /// </summary>
    private static int FindIndex(object value, System.Collections.Generic.IEnumerable<object> values, MatchMode mode, SearchDirection direction) {
        values=System.Linq.Enumerable.Select<object,object>(values,(item)=>ValueConverter.mso(item,false));
        if(mode==MatchMode.Wildcard) {
            string pattern=value as string;
            // Wildcard mode uses the pattern only for a string that WildcardMatcher.ofn accepts.
            // Any other value is searched as an exact match.
            if(pattern!=null && WildcardMatcher.ofn(pattern)) return FindWildcardIndex(pattern,values);
            mode=MatchMode.Exact;
        }
        System.TypeCode typeCode;
        System.Collections.IComparer comparer=GetComparerForType(value,out typeCode);
        int index=-1;
        int lesserIndex=-1;
        object lesserValue=null;
        int greaterIndex=-1;
        object greaterValue=null;
        foreach(object item in EnumerateInDirection(values,direction)) {
            // The counter is incremented before the type check, so skipped items of another type
            // still take a position and indices stay aligned with the source.
            index++;
            if(System.Convert.GetTypeCode(item)==typeCode) {
                int comparison=comparer.Compare(value,item);
                if(comparison==0) return index;
                if(comparison>0) {
                    // Compare(value, item) is positive for items below the value. The strict
                    // comparisons keep the earliest of equal candidates.
                    if(lesserValue==null || comparer.Compare(item,lesserValue)>0){lesserIndex=index;lesserValue=item;}
                } else if(comparison<0) {
                    if(greaterValue==null || comparer.Compare(item,greaterValue)<0){greaterIndex=index;greaterValue=item;}
                }
            }
        }
        // Exact falls through to -1. EvaluateMatch turns this into its not-found value and
        // EvaluateLastMatchPosition into NotAvailable.
        if(mode==MatchMode.Lesser) return lesserIndex;
        if(mode==MatchMode.Greater) return greaterIndex;
        return -1;
    }

    /// <summary>
    /// Works like EvaluateVLookup turned sideways. The value is sought in the table's first row,
    /// and the cell in the requested 1-based row of the matched column is returned. An out-of-range
    /// row gives a Reference error.
    /// </summary>
    public static object EvaluateHLookup(System.Collections.Generic.IList<IFormulaArgument> arguments, IEvaluationContext context) {
        object value=ValueConverter.mso(arguments[0].__n99ebe7a3ae97dfadec95ee96(context),false);
        int rowIndex=(int)arguments[2].__n25af53179427787786f81d8e(context)-1;
        bool approximate=arguments.Count==4?arguments[3].__n071364d07a51cae4d39aec1c(context):true;
        IValueOperand table=arguments[1].__n10ef6f2c3204684005420472(context);
        IMultiAreaReference areas=table as IMultiAreaReference;
        if(areas!=null) {
            if(areas.aubw().Count>1) throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.NotAvailable, StringTable.avjf(247160697));
            table=areas.aubw()[0];
        }
        IValueMatrix matrix=table.__naed313cff8f913c74ce44aa1();
        if(rowIndex<0 || rowIndex>=matrix.__n6a401489d4265933986fceb0()) throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.Reference, StringTable.avjf(247160351));
        IValueMatrix firstRow=matrix.__n3914fcf10a9f7355fb30586b(0);
        int columnIndex=FindMatchIndex(value,firstRow,(approximate?MatchMode.Lesser:MatchMode.Exact),false);
        return matrix[rowIndex,columnIndex];
    }

    /// <summary>
    /// Looks up a value with the approximate Lesser search and returns the matching entry of a
    /// result vector. Without a third argument the lookup table also serves as the result. When it
    /// is at least as tall as it is wide, the value is sought in its first column and read from its
    /// last column; otherwise it is sought in the first row and read from the last row. A square
    /// table counts as tall.
    /// </summary>
    public static object EvaluateLookup(System.Collections.Generic.IList<IFormulaArgument> arguments, IEvaluationContext context) {
        object value=ValueConverter.mso(arguments[0].__n99ebe7a3ae97dfadec95ee96(context),false);
        CellRangeValue range;
        FormulaParser parser=(FormulaParser)context;
        IValueOperand operand=arguments[1].__n10ef6f2c3204684005420472(context);
        IMultiAreaReference areas=operand as IMultiAreaReference;
        if(areas!=null) {
            if(areas.aubw().Count>1) throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.NotAvailable, StringTable.avjf(247160697));
            operand=areas.aubw()[0];
        }
        IValueMatrix matrix=operand.__naed313cff8f913c74ce44aa1();
        System.Collections.Generic.IEnumerable<object> lookupValues;
        if(matrix.__n6a401489d4265933986fceb0()>=matrix.__nbb4ecfbd6ab4bfa3a9c83c8f()) lookupValues=matrix.__nf027c267f0a6b052d893ea7d(0);
        else lookupValues=matrix.__n3914fcf10a9f7355fb30586b(0);
        // stopAfterLastEqual is false, so an equal item returns its first position at once.
        int index=FindMatchIndex(value,lookupValues,MatchMode.Lesser,false);
        if(arguments.Count>2) {
            matrix=arguments[2].__n10ef6f2c3204684005420472(context).__naed313cff8f913c74ce44aa1();
            // A result vector must be one row or one column; a 2 by 2 block gives NotAvailable.
            if(matrix.__n6a401489d4265933986fceb0()!=1 && matrix.__nbb4ecfbd6ab4bfa3a9c83c8f()!=1) throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.NotAvailable, StringTable.avjf(247160440));
        }
        range=RangeResolver.cunl(matrix);
        if(range!=null) {
            // Reads the worksheet cells rather than the matrix, relative to the range's corner. In
            // a tall range with FirstRowIndex 4, match index 2 reads row index 6 of the range's
            // last column.
            if(matrix.__n6a401489d4265933986fceb0()>=matrix.__nbb4ecfbd6ab4bfa3a9c83c8f()) return range.cwut().Parent.Cells[range.cwut().FirstRowIndex+index,range.cwut().LastColumnIndex].cqgr(parser,true);
            return range.cwut().Parent.Cells[range.cwut().LastRowIndex,range.cwut().FirstColumnIndex+index].cqgr(parser,true);
        }
        // For a result that is not a cell range, the same choice is made on the matrix itself.
        if(matrix.__n6a401489d4265933986fceb0()>=matrix.__nbb4ecfbd6ab4bfa3a9c83c8f()) return matrix[index,matrix.__nbb4ecfbd6ab4bfa3a9c83c8f()-1];
        return matrix[matrix.__n6a401489d4265933986fceb0()-1,index];
    }

    /// <summary>
    /// Builds an address string from 1-based row and column numbers. A MissingArgument in the third
    /// or fourth slot counts as absent and takes the default: reference type 1 and the A1 flag set
    /// to true.
    /// </summary>
    public static object EvaluateAddress(System.Collections.Generic.IList<IFormulaArgument> arguments, IEvaluationContext context) {
        int rowIndex=(int)arguments[0].__n25af53179427787786f81d8e(context)-1;
        int columnIndex=(int)arguments[1].__n25af53179427787786f81d8e(context)-1;
        int referenceType=arguments.Count>2 && !(arguments[2] is MissingArgument)?(int)arguments[2].__n25af53179427787786f81d8e(context):1;
        bool a1Style=arguments.Count>3 && !(arguments[3] is MissingArgument)?arguments[3].__n071364d07a51cae4d39aec1c(context):true;
        string sheetName=arguments.Count>4?arguments[4].__n11bcd12ade6348d6fbf1c481(context):null;
        // After the conversion to 0-based indices, row numbers 1 to 1048576 and column numbers 1
        // to 16384 are accepted.
        if(rowIndex<0 || rowIndex>1048575) throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.Value, StringTable.avjf(247160384));
        if(columnIndex<0 || columnIndex>16383) throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.Value, StringTable.avjf(247160473));
        // A false A1 flag gives NotAvailable, so only one notation is produced.
        if(!a1Style) throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.NotAvailable, StringTable.avjf(247160557));
        // A non-empty sheet name gets a string-table suffix. A null or empty name adds nothing to
        // the result, because concatenating null adds nothing.
        if(!string.IsNullOrEmpty(sheetName)) sheetName+=StringTable.avjf(247204636);
        // The four reference types differ only in where string-table entry 247378224 is inserted.
        // Type 1 puts it before both the column name and the row name, type 2 before the row only,
        // type 3 before the column only, and type 4 nowhere. Any other number gives a Value error.
        switch(referenceType) {
        case 1: return sheetName+StringTable.avjf(247378224)+GemBox.Spreadsheet.ExcelColumnCollection.ColumnIndexToName(columnIndex)+StringTable.avjf(247378224)+GemBox.Spreadsheet.ExcelRowCollection.RowIndexToName(rowIndex);
        case 2: return sheetName+GemBox.Spreadsheet.ExcelColumnCollection.ColumnIndexToName(columnIndex)+StringTable.avjf(247378224)+GemBox.Spreadsheet.ExcelRowCollection.RowIndexToName(rowIndex);
        case 3: return sheetName+StringTable.avjf(247378224)+GemBox.Spreadsheet.ExcelColumnCollection.ColumnIndexToName(columnIndex)+GemBox.Spreadsheet.ExcelRowCollection.RowIndexToName(rowIndex);
        case 4: return sheetName+GemBox.Spreadsheet.ExcelColumnCollection.ColumnIndexToName(columnIndex)+GemBox.Spreadsheet.ExcelRowCollection.RowIndexToName(rowIndex);
        default: throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.Value, StringTable.avjf(247160512));
        }
    }

    /// <summary>
    /// Selects part of a matrix by 1-based row and column numbers. A row of 0 selects a whole
    /// column, a column of 0 a whole row, and both 0 the whole matrix. A missing column argument is
    /// held as -1. Negative numbers give Value errors, and a fourth argument other than 1 gives a
    /// Reference error.
    /// </summary>
    public static object EvaluateOffset(System.Collections.Generic.IList<IFormulaArgument> arguments, IEvaluationContext context) {
        int row=(int)arguments[1].__n25af53179427787786f81d8e(context);
        if(row<0) throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.Value, StringTable.avjf(247161115));
        int column=-1;
        if(arguments.Count>2) {
            column=(int)arguments[2].__n25af53179427787786f81d8e(context);
            if(column<0) throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.Value, StringTable.avjf(247161088));
        }
        IValueMatrix matrix=arguments[0].__n10ef6f2c3204684005420472(context).__naed313cff8f913c74ce44aa1();
        if(arguments.Count>3 && (int)arguments[3].__n25af53179427787786f81d8e(context)!=1) throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.Reference, StringTable.avjf(247161193));
        // In a one-row matrix a lone second number becomes the column, so a 1 by 4 matrix with 3
        // selects its third entry. A lone 0 selects the first entry, and a row of 0 becomes 1 when
        // a column is given.
        if(matrix.__n6a401489d4265933986fceb0()==1) {
            if(column<0) {
                column=row>0?row:1;
                row=1;
            } else if(row<1) row=1;
        } else if(matrix.__nbb4ecfbd6ab4bfa3a9c83c8f()==1 && column<1) column=1;
        // Numbers larger than the matrix give a Reference error; a 3-row matrix accepts rows up to
        // 3.
        if(row>matrix.__n6a401489d4265933986fceb0() || column>matrix.__nbb4ecfbd6ab4bfa3a9c83c8f()) throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.Reference, StringTable.avjf(247161155));
        if(row==0 && column==0) return matrix;
        if(row==0) return matrix.__nf027c267f0a6b052d893ea7d(column-1);
        if(column==0) return matrix.__n3914fcf10a9f7355fb30586b(row-1);
        return matrix.__ne5ccc145d45144783a19e368(row-1,column-1);
    }

    /// <summary>
    /// Returns the 1-based position of a value in a vector. The mode number is cast straight to
    /// MatchMode: 1 or omitted means Lesser, 0 Exact and -1 Greater. Any number above 1 is also
    /// treated as Lesser.
    /// </summary>
    public static object EvaluateMatchPosition(System.Collections.Generic.IList<IFormulaArgument> arguments, IEvaluationContext context) {
        object value=ValueConverter.mso(arguments[0].__n99ebe7a3ae97dfadec95ee96(context),false);
        System.Collections.Generic.IEnumerable<object> values=arguments[1].__n10ef6f2c3204684005420472(context);
        MatchMode mode=(MatchMode)(arguments.Count>2?(int)arguments[2].__n25af53179427787786f81d8e(context):1);
        if((int)mode>1) mode=MatchMode.Lesser;
        // Text is always matched exactly here, which also lets wildcard patterns apply.
        if(mode==MatchMode.Lesser && value is string) mode=MatchMode.Exact;
        // stopAfterLastEqual is true, so in Lesser mode a run of equal items yields the last of
        // them. For {1, 3, 3, 5} and value 3 the index is 2 and the position returned is 3.
        return FindMatchIndex(value,values,mode,true)+1;
    }

    /// <summary>
    /// Scans values expected to be in order and returns the 0-based index where the match ends, or
    /// throws NotAvailable. Exact returns the first equal item. Lesser extends the result while
    /// items stay below the value, and Greater while they stay above it; the first item on the
    /// other side ends the run. Example, Lesser over {1, 3, 5, 7} with value 4: indices 0 and 1
    /// pass, 5 breaks, and the result is 1. Value 0 breaks at the first item and throws.
    /// </summary>
    private static int FindMatchIndex(object value, System.Collections.Generic.IEnumerable<object> values, MatchMode mode, bool stopAfterLastEqual) {
        int result=-1;
        values=RangeFunctions.cxsv(values);
        if(mode==MatchMode.Exact) {
            string pattern=value as string;
            // Patterns are used only in Exact mode, so approximate string lookups compare text
            // literally.
            if(pattern!=null && WildcardMatcher.ofn(pattern)) return FindWildcardIndex(pattern,values);
        }
        System.TypeCode typeCode;
        System.Collections.IComparer comparer=GetComparerForType(value,out typeCode);
        int index=-1;
        bool equalFound=false;
        foreach(object item in values) {
            index++;
            if(System.Convert.GetTypeCode(item)!=typeCode) {
                // Items of another type are skipped but still counted. The exception is after an
                // equal run with stopAfterLastEqual set: there the first item of another type ends
                // the search at the last equal item.
                if(!(stopAfterLastEqual && equalFound)) continue;
                return index-1;
            }
            int comparison=comparer.Compare(value,item);
            if(comparison==0) {
                // In Lesser mode with stopAfterLastEqual, an equal item is recorded and treated
                // like a smaller one, so the run continues through later equal items.
                if(!(mode==MatchMode.Lesser && stopAfterLastEqual)) return index;
                equalFound=true;
                comparison=1;
            } else {
                // The first unequal item after an equal run ends the search, and index-1 is the
                // last equal position.
                if(equalFound) return index-1;
                // Comparers may return any magnitude, so the sign is clamped to -1 or 1 to compare
                // with the MatchMode values.
                if(comparison< -1) comparison=-1;
                else if(comparison>1) comparison=1;
            }
            if(mode!=MatchMode.Exact) {
                // The first item whose sign differs from the mode ends the run, and result keeps
                // the last index that fit. Exact never sets result, so having no equal item leads
                // to NotAvailable.
                if(comparison!=(int)mode) break;
                result=index;
            }
        }
        if(result<0) throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.NotAvailable, StringTable.avjf(247160372));
        return result;
    }

    /// <summary>
    /// Returns the 0-based position of the first value the matcher accepts, counting every value,
    /// and throws NotAvailable when none matches.
    /// </summary>
    private static int FindWildcardIndex(string pattern, System.Collections.Generic.IEnumerable<object> values) {
        WildcardMatcher matcher=new WildcardMatcher(pattern);
        int index=0;
        foreach(object value in values) {
            if(matcher.ofm(value)) return index;
            index++;
        }
        throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.NotAvailable, StringTable.avjf(247160372));
    }

    /// <summary>
    /// Turns reference text into a live reference, parsed against the worksheet of the cell being
    /// calculated. A false second argument gives a Value error.
    /// </summary>
    public static object EvaluateIndirect(System.Collections.Generic.IList<IFormulaArgument> arguments, IEvaluationContext context) {
        string reference=arguments[0].__n11bcd12ade6348d6fbf1c481(context);
        if(arguments.Count>1 && !arguments[1].__n071364d07a51cae4d39aec1c(context)) throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.Value, StringTable.avjf(247161237));
        FormulaParser parser=(FormulaParser)context;
        GemBox.Spreadsheet.ExcelWorksheet worksheet=parser.bsgc().Worksheet;
        ReferenceParser parsed=ReferenceParser.sir(worksheet.Parent,reference,worksheet,null,null,false,false);
        // A parsed result whose __na77ceff185a254c46b39ae4d value is 0 is reported as a Reference
        // error.
        if((int)parsed.__na77ceff185a254c46b39ae4d()==0) throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.Reference, StringTable.avjf(247161318));
        return CellReferenceFactory.cvkt(parsed,parser,false);
    }

    /// <summary>
    /// Returns the 1-based position from FindIndex over a top-to-bottom scan, so the data need not
    /// be sorted. Mode numbers map as in EvaluateMatch, with 0 (Exact) as the default, and other
    /// numbers give a Value error. In approximate modes, ties keep the first position.
    /// </summary>
    public static object EvaluateLastMatchPosition(System.Collections.Generic.IList<IFormulaArgument> arguments, IEvaluationContext context) {
        object value=ValueConverter.mso(arguments[0].__n99ebe7a3ae97dfadec95ee96(context),false);
        System.Collections.Generic.IEnumerable<object> values=arguments[1].__n10ef6f2c3204684005420472(context);
        MatchMode mode;
        switch((int)(arguments.Count>2?arguments[2].__n25af53179427787786f81d8e(context):0)) {
        case -1: mode=MatchMode.Lesser;break;
        case 0: mode=MatchMode.Exact;break;
        case 1: mode=MatchMode.Greater;break;
        case 2: mode=MatchMode.Wildcard;break;
        default: throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.Value, StringTable.avjf(247160725));
        }
        int index=FindIndex(value,values,mode,SearchDirection.TopToBottom);
        // There is no not-found argument here, so -1 always becomes NotAvailable.
        if(index<0) throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.NotAvailable, StringTable.avjf(247160372));
        return index+1;
    }

    /// <summary>
    /// Builds a new range shifted from the top-left corner of the source range by the given row and
    /// column counts. Its height and width are the source's unless the fourth or fifth argument
    /// sets them; a zero height or width gives a Reference error.
    /// </summary>
    public static object EvaluateReference(System.Collections.Generic.IList<IFormulaArgument> arguments, IEvaluationContext context) {
        FormulaParser parser=(FormulaParser)context;
        CellRangeValue range=RangeResolver.cunl(arguments[0].__n10ef6f2c3204684005420472(context));
        if(range==null) throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.Value, StringTable.avjf(247160725));
        int rows=(int)arguments[1].__n25af53179427787786f81d8e(context);
        int columns=(int)arguments[2].__n25af53179427787786f81d8e(context);
        int height=arguments.Count>3?(int)arguments[3].__n25af53179427787786f81d8e(context):range.cwut().Height;
        int width=arguments.Count>4?(int)arguments[4].__n25af53179427787786f81d8e(context):range.cwut().Width;
        if(height==0 || width==0) throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.Reference, StringTable.avjf(247161288));
        // A range starting at row index 2, shifted by 1 with height 3, spans row indices 3 to 5.
        // Cell values are read through cqgr with the parser.
        return new CellRangeValue(range.cwut().Parent.Cells.GetSubrangeAbsolute(range.cwut().FirstRowIndex+rows,range.cwut().FirstColumnIndex+columns,range.cwut().FirstRowIndex+rows+height-1,range.cwut().FirstColumnIndex+columns+width-1),(cell)=>cell.cqgr(parser,true));
    }

    /// <summary>
    /// As a side effect, sets a hyperlink on the cell being calculated and returns the display
    /// text, which defaults to the location. SpreadsheetHyperlink.cswo decides from the location
    /// string whether the link is external. Without a current cell only the text is returned.
    /// </summary>
    public static object EvaluateHyperlink(System.Collections.Generic.IList<IFormulaArgument> arguments, IEvaluationContext context) {
        string location=arguments[0].__n11bcd12ade6348d6fbf1c481(context);
        string friendlyName=arguments.Count>1?arguments[1].__n11bcd12ade6348d6fbf1c481(context):location;
        GemBox.Spreadsheet.ExcelCell cell=((FormulaParser)context).bsgc();
        if(cell!=null) {
            cell.Hyperlink.Location=location;
            cell.Hyperlink.IsExternal=GemBox.Spreadsheet.SpreadsheetHyperlink.cswo(location);
        }
        return friendlyName;
    }

    /// <summary>
    /// Returns the distinct rows of a matrix, or its distinct columns when the second argument is
    /// true. A true third argument keeps only the vectors that occur exactly once.
    /// ArrayEqualityComparer decides equality over each whole vector.
    /// </summary>
    public static object EvaluateUnique(System.Collections.Generic.IList<IFormulaArgument> arguments, IEvaluationContext context) {
        IValueMatrix matrix=arguments[0].__n10ef6f2c3204684005420472(context).__naed313cff8f913c74ce44aa1();
        System.Collections.Generic.List<object[]> vectors=new System.Collections.Generic.List<object[]>();
        System.Collections.Generic.Dictionary<object[],int> counts=new System.Collections.Generic.Dictionary<object[],int>((System.Collections.Generic.IEqualityComparer<object[]>)new ArrayEqualityComparer<object>());
        bool byColumn=arguments.Count>1?arguments[1].__n071364d07a51cae4d39aec1c(context):false;
        bool exactlyOnce=arguments.Count>2?arguments[2].__n071364d07a51cae4d39aec1c(context):false;
        foreach(object[] vector in EnumerateVectors(matrix,byColumn,context)) {
            vectors.Add(vector);
            if(!counts.ContainsKey(vector)) counts[vector]=0;
            counts[vector]++;
        }
        // Exactly-once keeps vectors with a count of 1 in source order, and Distinct keeps the
        // first occurrence of each. Rows {1,2}, {3,4}, {1,2} give {1,2} and {3,4}, or only {3,4}.
        System.Collections.Generic.List<object[]> unique=exactlyOnce?System.Linq.Enumerable.ToList<object[]>(System.Linq.Enumerable.Where<object[]>(vectors,(vector)=>counts[vector]==1)):System.Linq.Enumerable.ToList<object[]>(System.Linq.Enumerable.Distinct<object[]>(vectors,(System.Collections.Generic.IEqualityComparer<object[]>)new ArrayEqualityComparer<object>()));
        // If no vectors remain, or the vectors are empty, an empty ResultArray is returned.
        if(unique.Count==0 || unique[0].Length==0) return new ResultArray();
        // In column mode each unique vector becomes a column again, so two unique columns of 3
        // values give 3 rows by 2 columns.
        int rowCount=byColumn?unique[0].Length:unique.Count;
        int columnCount=byColumn?unique.Count:unique[0].Length;
        object[,] values=new object[rowCount,columnCount];
        for(int row=0;row<rowCount;row++) for(int column=0;column<columnCount;column++) values[row,column]=byColumn?unique[column][row]:unique[row][column];
        return new ResultArray(values);
    }

    /// <summary>
    /// Yields each column or row as an array, and nested ranges are expanded through FlattenValues.
    /// </summary>
    private static System.Collections.Generic.IEnumerable<object[]> EnumerateVectors(IValueMatrix matrix, bool byColumn, IEvaluationContext context) {
        if(byColumn) {
            for(int column=0;column<matrix.__nbb4ecfbd6ab4bfa3a9c83c8f();column++)
                yield return System.Linq.Enumerable.ToArray<object>(FlattenValues(matrix.__nf027c267f0a6b052d893ea7d(column),context));
            yield break;
        }
        for(int row=0;row<matrix.__n6a401489d4265933986fceb0();row++)
            yield return System.Linq.Enumerable.ToArray<object>(FlattenValues(matrix.__n3914fcf10a9f7355fb30586b(row),context));
    }

    /// <summary>
    /// An element that is itself a CellRangeValue is replaced in place by the range's items; other
    /// elements pass through.
    /// </summary>
    private static System.Collections.Generic.IEnumerable<object> FlattenValues(System.Collections.Generic.IEnumerable<object> values, IEvaluationContext context) {
        foreach(object value in values) {
            CellRangeValue range=value as CellRangeValue;
            if(range!=null) {
                foreach(object item in range) yield return item;
            } else yield return value;
        }
    }

    /// <summary>
    /// Reads a value from a pivot table. The second argument's first cell must be the top-left cell
    /// of a pivot table on that worksheet. The data field is found by Name first and then by
    /// SourceName. The remaining arguments come in field-name and item-value pairs that filter the
    /// result, which comes from the object parser.bshb returns for the table.
    /// </summary>
    public static object EvaluatePivotData(System.Collections.Generic.IList<IFormulaArgument> arguments, IEvaluationContext context) {
        FormulaParser parser=(FormulaParser)context;
        object dataFieldName=arguments[0].__n37c000fd07ed2d9b700784dc(context);
        CellRangeValue pivotRange=RangeResolver.cunl(arguments[1].__n10ef6f2c3204684005420472(context));
        if(pivotRange==null) throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.Reference, StringTable.avjf(247160869));
        GemBox.Spreadsheet.ExcelCell topLeftCell=pivotRange.cwut()[0];
        GemBox.Spreadsheet.PivotTables.PivotTable pivotTable=System.Linq.Enumerable.FirstOrDefault<GemBox.Spreadsheet.PivotTables.PivotTable>(topLeftCell.Worksheet.PivotTables,(table)=>table.TopLeftCell==topLeftCell);
        if(pivotTable==null) throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.Reference, StringTable.avjf(247160869));
        GemBox.Spreadsheet.PivotTables.PivotField dataField=System.Linq.Enumerable.FirstOrDefault<GemBox.Spreadsheet.PivotTables.PivotField>(pivotTable.DataFields,(field)=>object.Equals(field.Name,dataFieldName))??System.Linq.Enumerable.FirstOrDefault<GemBox.Spreadsheet.PivotTables.PivotField>(pivotTable.DataFields,(field)=>object.Equals(field.SourceName,dataFieldName));
        if(dataField==null) throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.Reference, StringTable.avjf(247160958));
        System.Collections.Generic.List<System.Tuple<GemBox.Spreadsheet.PivotTables.PivotField,GemBox.Spreadsheet.PivotTables.PivotItem>> filters=new System.Collections.Generic.List<System.Tuple<GemBox.Spreadsheet.PivotTables.PivotField,GemBox.Spreadsheet.PivotTables.PivotItem>>();
        // Pairs start at argument 2: arguments 2 and 3 are the first field and item, 4 and 5 the
        // next.
        for(int index=2;index<arguments.Count;index+=2) {
            object fieldName=arguments[index].__n37c000fd07ed2d9b700784dc(context);
            object itemValue=arguments[index+1].__n37c000fd07ed2d9b700784dc(context);
            GemBox.Spreadsheet.PivotTables.PivotField pivotField=System.Linq.Enumerable.FirstOrDefault<GemBox.Spreadsheet.PivotTables.PivotField>(pivotTable.PivotFields,(field)=>object.Equals(field.Name,fieldName));
            if(pivotField==null) throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.Reference, StringTable.avjf(247160922));
            // object.Equals also compares types, so the number 5 does not match the text "5".
            GemBox.Spreadsheet.PivotTables.PivotItem pivotItem=System.Linq.Enumerable.FirstOrDefault<GemBox.Spreadsheet.PivotTables.PivotItem>(pivotField.PivotItems,(item)=>object.Equals(item.Value,itemValue));
            if(pivotItem==null) throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.Reference, StringTable.avjf(247161021));
            filters.Add(new System.Tuple<GemBox.Spreadsheet.PivotTables.PivotField,GemBox.Spreadsheet.PivotTables.PivotItem>(pivotField,pivotItem));
        }
        return parser.bshb(pivotTable).cglq(dataField,filters);
    }

    private static bool[] ToBooleanArray(int count, System.Func<int,object> getValue) {
        bool[] result=new bool[count];
        for(int index=0;index<count;index++) result[index]=ToBoolean(getValue(index));
        return result;
    }

    /// <summary>
    /// Booleans pass through, and a number is true only when it is above zero, so 0 and -1 are
    /// false. Text, empty cells and other types throw a Value error.
    /// </summary>
    private static bool ToBoolean(object value) {
        if(value is bool) return (bool)value;
        if(value is double) return (double)value>0;
        throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.Value, StringTable.avjf(247160991));
    }

    /// <summary>
    /// Keeps the rows or columns of a source matrix that a criteria vector selects. A single column
    /// as tall as the source filters rows, and a single row as wide as the source filters columns;
    /// the column shape is checked first. Any other shape gives a Value error. When nothing is
    /// kept, the third argument's text is returned, or null if it is absent.
    /// </summary>
    public static object EvaluateFilter(System.Collections.Generic.IList<IFormulaArgument> arguments, IEvaluationContext context) {
        IValueMatrix source=arguments[0].__n10ef6f2c3204684005420472(context).__naed313cff8f913c74ce44aa1();
        // The criteria argument is first unwrapped through reference links to the ReferenceValue
        // behind it.
        ReferenceValue criteriaReference=ResolveReference(arguments[1]);
        IValueMatrix criteria=criteriaReference.cwpu(context).__naed313cff8f913c74ce44aa1();
        string ifEmpty=arguments.Count>2?arguments[2].__n11bcd12ade6348d6fbf1c481(context):null;
        if(criteria.__nbb4ecfbd6ab4bfa3a9c83c8f()==1 && criteria.__n6a401489d4265933986fceb0()==source.__n6a401489d4265933986fceb0()) {
            int rowCount=source.__n6a401489d4265933986fceb0();
            // All criteria values are converted before any row is copied, so a single invalid
            // value fails the whole call.
            bool[] include=ToBooleanArray(rowCount,(index)=>criteria[index,0]);
            System.Collections.Generic.List<object[]> rows=new System.Collections.Generic.List<object[]>();
            for(int row=0;row<rowCount;row++) {
                if(include[row]) rows.Add(System.Linq.Enumerable.ToArray<object>(source.__n3914fcf10a9f7355fb30586b(row)));
            }
            if(rows.Count==0) return ifEmpty;
            return new ResultArray(rows.ToArray());
        }
        if(criteria.__n6a401489d4265933986fceb0()==1 && criteria.__nbb4ecfbd6ab4bfa3a9c83c8f()==source.__nbb4ecfbd6ab4bfa3a9c83c8f()) {
            int columnCount=source.__nbb4ecfbd6ab4bfa3a9c83c8f();
            int rowCount=source.__n6a401489d4265933986fceb0();
            bool[] include=ToBooleanArray(columnCount,(index)=>criteria[0,index]);
            // Column filtering fills the output row by row: each kept column appends one value to
            // every row list.
            System.Collections.Generic.List<object>[] rows=new System.Collections.Generic.List<object>[rowCount];
            for(int row=0;row<rowCount;row++) rows[row]=new System.Collections.Generic.List<object>();
            for(int column=0;column<columnCount;column++) {
                if(include[column]) {
                    object[] columnValues=System.Linq.Enumerable.ToArray<object>(source.__nf027c267f0a6b052d893ea7d(column));
                    for(int row=0;row<rowCount;row++) rows[row].Add(columnValues[row]);
                }
            }
            // All row lists have the same length, so an empty first list means that no column was
            // kept.
            if(System.Linq.Enumerable.First<System.Collections.Generic.List<object>>(rows).Count==0) return ifEmpty;
            return new ResultArray(System.Linq.Enumerable.ToArray<object[]>(System.Linq.Enumerable.Select<System.Collections.Generic.List<object>,object[]>(rows,(row)=>row.ToArray())));
        }
        throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.Value, StringTable.avjf(247161082));
    }

    /// <summary>
    /// Follows IReferenceLink.cydv until it reaches an argument that is not a link, then returns
    /// that argument as a ReferenceValue, or null if it is another type.
    /// </summary>
    private static ReferenceValue ResolveReference(IFormulaArgument argument) {
        while(true) {
            IReferenceLink link=argument as IReferenceLink;
            if(link==null) break;
            argument=link.cydv();
        }
        return argument as ReferenceValue;
    }

    /// <summary>
    /// Sorts a copy of the source with SortHelper.clsr and a ValueComparer. The sort index is
    /// 1-based and defaults to the first. The order is ascending only when it is omitted or exactly
    /// 1, so -1 or any other number sorts descending. Sorting is by rows unless the fourth argument
    /// is true.
    /// </summary>
    public static object EvaluateSort(System.Collections.Generic.IList<IFormulaArgument> arguments, IEvaluationContext context) {
        IValueMatrix source=arguments[0].__n10ef6f2c3204684005420472(context).__naed313cff8f913c74ce44aa1();
        int sortIndex=arguments.Count>1?(int)arguments[1].__n25af53179427787786f81d8e(context)-1:0;
        bool ascending=arguments.Count<=2 || arguments[2].__n25af53179427787786f81d8e(context)==1;
        bool byRows=arguments.Count<=3 || !arguments[3].__n071364d07a51cae4d39aec1c(context);
        int rowCount=source.__n6a401489d4265933986fceb0();
        int columnCount=source.__nbb4ecfbd6ab4bfa3a9c83c8f();
        object[,] values=new object[rowCount,columnCount];
        for(int row=0;row<rowCount;row++)
            for(int column=0;column<columnCount;column++) values[row,column]=source[row,column];
        SortHelper.clsr<object>(values,sortIndex,ascending,byRows,(System.Collections.IComparer)new ValueComparer(context));
        return new ResultArray(values);
    }

    /// <summary>
    /// Sorts a copy of the source range by one or more key ranges. Each key may be followed by an
    /// order number, and only 1 or omission means ascending. The source must resolve to a cell
    /// range.
    /// </summary>
    public static object EvaluateSortBy(System.Collections.Generic.IList<IFormulaArgument> arguments, IEvaluationContext context) {
        CellRangeValue source=RangeResolver.cunl(arguments[0].__n10ef6f2c3204684005420472(context));
        int rowCount=source.__n6a401489d4265933986fceb0();
        int columnCount=source.__nbb4ecfbd6ab4bfa3a9c83c8f();
        object[,] values=new object[rowCount,columnCount];
        for(int row=0;row<rowCount;row++)
            for(int column=0;column<columnCount;column++) values[row,column]=source[row,column];
        // Applies the key and order pairs from last to first, so the first key is applied last.
        // The start index skips a trailing order slot. With 5 arguments it is 3, giving keys at 3
        // and 1. With 4 arguments it is also 3, and that key's order is then omitted.
        for(int index=arguments.Count-1-(arguments.Count%2!=0?1:0);index>=1;index-=2) {
            CellRangeValue byRange=RangeResolver.cunl(arguments[index].__n10ef6f2c3204684005420472(context));
            bool ascending=arguments.Count<=index+1 || arguments[index+1].__n25af53179427787786f81d8e(context)==1;
            bool isColumnKey=byRange.__nbb4ecfbd6ab4bfa3a9c83c8f()==1;
            System.Collections.Generic.IEnumerable<object> keys;
            // When source.cwut().cnqj accepts the key range, the keys come from the working copy
            // and not the sheet. They then follow the reordering done by earlier passes, whereas
            // sheet values would pair old keys with moved rows.
            if(source.cwut().cnqj(byRange.cwut())) {
                if(byRange.__nbb4ecfbd6ab4bfa3a9c83c8f()==1) {
                    object[] columnKeys=new object[byRange.__n6a401489d4265933986fceb0()];
                    // The offset of the key column inside the source: a source starting at column
                    // index 2 and a key at column index 4 give offset 2.
                    int columnOffset=byRange.cwut().FirstColumnIndex-source.cwut().FirstColumnIndex;
                    for(int row=0;row<columnKeys.Length;row++) columnKeys[row]=values[row,columnOffset];
                    keys=columnKeys;
                } else {
                    object[] rowKeys=new object[byRange.__nbb4ecfbd6ab4bfa3a9c83c8f()];
                    int rowOffset=byRange.cwut().FirstRowIndex-source.cwut().FirstRowIndex;
                    for(int column=0;column<rowKeys.Length;column++) rowKeys[column]=values[rowOffset,column];
                    keys=rowKeys;
                }
            } else {
                // A key range outside the source supplies its first column, or its first row when
                // it is wider than one column.
                keys=byRange.__nbb4ecfbd6ab4bfa3a9c83c8f()==1?byRange.__nf027c267f0a6b052d893ea7d(0):byRange.__n3914fcf10a9f7355fb30586b(0);
            }
            SortHelper.clsr<object,object>(values,keys,ascending,isColumnKey,(System.Collections.IComparer)new ValueComparer(context));
        }
        return new ResultArray(values);
    }

    /// <summary>
    /// Fills a rows-by-columns array with random numbers. The defaults are one row, one column,
    /// minimum 0, maximum 1 and decimal values. Counts below 1 give a Calc error. Counts above
    /// 1048576 rows or 16384 columns give a Value error, and so does a minimum that is not below
    /// the maximum.
    /// </summary>
    public static object EvaluateRandomArray(System.Collections.Generic.IList<IFormulaArgument> arguments, IEvaluationContext context) {
        int rowCount=arguments.Count>0?(int)arguments[0].__n25af53179427787786f81d8e(context):1;
        int columnCount=arguments.Count>1?(int)arguments[1].__n25af53179427787786f81d8e(context):1;
        double minimum=arguments.Count>2?arguments[2].__n25af53179427787786f81d8e(context):0;
        double maximum=arguments.Count>3?arguments[3].__n25af53179427787786f81d8e(context):1;
        bool wholeNumbers=arguments.Count>4 && arguments[4].__n071364d07a51cae4d39aec1c(context);
        if(rowCount<1) throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.Calc, StringTable.avjf(247161027));
        if(columnCount<1) throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.Calc, StringTable.avjf(247161630));
        if(rowCount>1048576) throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.Value, StringTable.avjf(247160384));
        if(columnCount>16384) throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.Value, StringTable.avjf(247160473));
        if(minimum>=maximum) throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.Value, StringTable.avjf(247161720));
        // A new Random is created with no explicit seed on each evaluation, so the results change
        // on every recalculation.
        System.Random random=new System.Random();
        System.Func<object> nextValue;
        if(wholeNumbers) {
            // Whole-number mode needs integral bounds: a bound of 1.5 gives a Value error.
            if(minimum%1!=0 || maximum%1!=0) throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.Value, StringTable.avjf(247161666));
            int lower=(int)minimum,upper=(int)maximum;
            // Random.Next treats its upper bound as exclusive, so one is added to include the
            // maximum. Example: bounds 1 and 3 yield 1, 2 or 3.
            nextValue=()=>random.Next(lower,upper==int.MaxValue?upper:upper+1);
        } else {
            double span=maximum-minimum;
            // NextDouble lies in [0, 1), so values run from the minimum up to, but not including,
            // the maximum. Bounds 2 and 5 with a draw of 0.5 give 3.5.
            nextValue=()=>random.NextDouble()*span+minimum;
        }
        object[,] values=new object[rowCount,columnCount];
        int rows=values.GetLength(0);
        int columns=values.GetLength(1);
        for(int row=0;row<rows;row++) for(int column=0;column<columns;column++) values[row,column]=nextValue();
        return new ResultArray(values);
    }

    /// <summary>
    /// Entry (row, column) moves to (column, row), so a 2 by 3 matrix becomes 3 by 2.
    /// </summary>
    public static object EvaluateTranspose(System.Collections.Generic.IList<IFormulaArgument> arguments, IEvaluationContext context) {
        IValueMatrix matrix=arguments[0].__n10ef6f2c3204684005420472(context).__naed313cff8f913c74ce44aa1();
        object[,] values=new object[matrix.__nbb4ecfbd6ab4bfa3a9c83c8f(),matrix.__n6a401489d4265933986fceb0()];
        for(int row=0;row<matrix.__n6a401489d4265933986fceb0();row++)
            for(int column=0;column<matrix.__nbb4ecfbd6ab4bfa3a9c83c8f();column++) values[column,row]=matrix[row,column];
        return new ResultArray(values);
    }

    /// <summary>
    /// Returns the first argument's value as produced by __n99ebe7a3ae97dfadec95ee96, with no
    /// further checks.
    /// </summary>
    private static object EvaluatePassThrough(System.Collections.Generic.IList<IFormulaArgument> arguments, IEvaluationContext context) {
        return arguments[0].__n99ebe7a3ae97dfadec95ee96(context);
    }

    /// <summary>
    /// The argument must resolve to exactly one cell; a larger range or a non-range gives a
    /// Reference error. The value is read through cqgs with the parser.
    /// </summary>
    private static object EvaluateSingleCell(System.Collections.Generic.IList<IFormulaArgument> arguments, IEvaluationContext context) {
        CellRangeValue range=RangeResolver.cunl(arguments[0].__n10ef6f2c3204684005420472(context));
        if(range==null || range.__n6a401489d4265933986fceb0()!=1 || range.__nbb4ecfbd6ab4bfa3a9c83c8f()!=1) throw new GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationException(GemBox.Spreadsheet.CalculationEngine.SpreadsheetCalculationError.Reference, StringTable.avjf(247161839));
        return range.cwut()[0,0].cqgs((FormulaParser)context);
    }

    /// <summary>
    /// Builds a picture value from a source string. ImageStreamLoader.bkms supplies the bytes and
    /// ExcelPicture.crax the format, both from the same string. The optional arguments give
    /// alternative text, a sizing number (default 0, truncated to int), and a height and width that
    /// stay null when omitted.
    /// </summary>
    private static object EvaluatePicture(System.Collections.Generic.IList<IFormulaArgument> arguments, IEvaluationContext context) {
        string source=arguments[0].__n11bcd12ade6348d6fbf1c481(context);
        System.IO.MemoryStream stream=ImageStreamLoader.bkms(source);
        GemBox.Spreadsheet.ExcelPictureFormat format=GemBox.Spreadsheet.ExcelPicture.crax(source,false);
        string alternativeText=arguments.Count>1?arguments[1].__n11bcd12ade6348d6fbf1c481(context):null;
        double sizing=arguments.Count>2?arguments[2].__n25af53179427787786f81d8e(context):0;
        double? height=arguments.Count>3?(double?)arguments[3].__n25af53179427787786f81d8e(context):(double?)null;
        double? width=arguments.Count>4?(double?)arguments[4].__n25af53179427787786f81d8e(context):(double?)null;
        GemBox.Spreadsheet.RichData.RichPictureValue picture=new GemBox.Spreadsheet.RichData.RichPictureValue(stream,format);
        picture.csqt(source);
        picture.csqr(alternativeText);
        picture.csqp(1);
        picture.csqx((int)sizing);
        picture.csrb(height);
        picture.csqz(width);
        return picture;
    }

    /// <summary>
    /// Returns the chosen columns in the order listed, using 1-based numbers from GetIndices.
    /// Repeats are allowed, so {3, 1, 3} on a 4-column matrix yields matrix columns 2, 0 and 2.
    /// </summary>
    private static object EvaluateChooseColumns(System.Collections.Generic.IList<IFormulaArgument> arguments, IEvaluationContext context) {
        IValueMatrix matrix=arguments[0].__n10ef6f2c3204684005420472(context).__naed313cff8f913c74ce44aa1();
        System.Collections.Generic.IList<int> indices=GetIndices(arguments,context);
        object[,] values=new object[matrix.__n6a401489d4265933986fceb0(),indices.Count];
        for(int row=0;row<matrix.__n6a401489d4265933986fceb0();row++)
            for(int column=0;column<indices.Count;column++) values[row,column]=matrix[row,indices[column]-1];
        return new ResultArray(values);
    }

    /// <summary>
    /// Returns whole rows selected by 1-based row numbers, in the order given.
    /// </summary>
    private static object EvaluateChooseRows(System.Collections.Generic.IList<IFormulaArgument> arguments, IEvaluationContext context) {
        IValueMatrix matrix=arguments[0].__n10ef6f2c3204684005420472(context).__naed313cff8f913c74ce44aa1();
        System.Collections.Generic.IList<int> indices=GetIndices(arguments,context);
        object[,] values=new object[indices.Count,matrix.__nbb4ecfbd6ab4bfa3a9c83c8f()];
        for(int row=0;row<indices.Count;row++)
            for(int column=0;column<matrix.__nbb4ecfbd6ab4bfa3a9c83c8f();column++) values[row,column]=matrix[indices[row]-1,column];
        return new ResultArray(values);
    }

    /// <summary>
    /// Collects 1-based positions. If the second argument is a single cell, it and every later
    /// argument give one number each, truncated to int. Otherwise only the second argument is read:
    /// its double elements are taken in enumeration order, other elements are dropped, and later
    /// arguments are ignored.
    /// </summary>
    private static System.Collections.Generic.IList<int> GetIndices(System.Collections.Generic.IList<IFormulaArgument> arguments, IEvaluationContext context) {
        IValueMatrix first=arguments[1].__n10ef6f2c3204684005420472(context).__naed313cff8f913c74ce44aa1();
        System.Collections.Generic.List<int> indices=new System.Collections.Generic.List<int>();
        if(first.__n6a401489d4265933986fceb0()==1 && first.__nbb4ecfbd6ab4bfa3a9c83c8f()==1) {
            indices.Add((int)first.__n64bbf2ee52beda5e8fb5d66c(0,0).__n25af53179427787786f81d8e(context));
            for(int index=2;index<arguments.Count;index++) indices.Add((int)arguments[index].__n25af53179427787786f81d8e(context));
        } else {
            indices.AddRange(System.Linq.Enumerable.Select<object,int>(System.Linq.Enumerable.Where<object>(first,(value)=>value is double),(value)=>(int)(double)value));
        }
        return indices;
    }

    /// <summary>
    /// Lays the collected elements out as one column, with each element in its own single-entry
    /// row.
    /// </summary>
    private static object EvaluateCellsAsColumn(System.Collections.Generic.IList<IFormulaArgument> arguments, IEvaluationContext context) {
        IValueMatrix matrix=arguments[0].__n10ef6f2c3204684005420472(context).__naed313cff8f913c74ce44aa1();
        int ignoreMode=arguments.Count>1?(int)arguments[1].__n25af53179427787786f81d8e(context):0;
        bool byColumn=arguments.Count>2 && arguments[2].__n071364d07a51cae4d39aec1c(context);
        return new ResultArray(System.Linq.Enumerable.ToArray<object[]>(System.Linq.Enumerable.Select<IFormulaArgument,object[]>(CollectCellArguments(matrix,ignoreMode,byColumn),(argument)=>new object[]{argument})));
    }

    private static object EvaluateCellsAsRow(System.Collections.Generic.IList<IFormulaArgument> arguments, IEvaluationContext context) {
        IValueMatrix matrix=arguments[0].__n10ef6f2c3204684005420472(context).__naed313cff8f913c74ce44aa1();
        int ignoreMode=arguments.Count>1?(int)arguments[1].__n25af53179427787786f81d8e(context):0;
        bool byColumn=arguments.Count>2 && arguments[2].__n071364d07a51cae4d39aec1c(context);
        System.Collections.Generic.IList<IFormulaArgument> cells=CollectCellArguments(matrix,ignoreMode,byColumn);
        return new ResultArray(new object[][]{System.Linq.Enumerable.ToArray<object>(System.Linq.Enumerable.Select<IFormulaArgument,object>(cells,(argument)=>argument))});
    }

    /// <summary>
    /// Walks the matrix in the order CellIndexEnumerator.cykx yields for byColumn and wraps each
    /// element as an argument. Ignore mode 1 drops null elements, and mode 2 drops elements whose
    /// read throws. Mode 3 drops both, and any other number keeps everything.
    /// </summary>
    private static System.Collections.Generic.IList<IFormulaArgument> CollectCellArguments(IValueMatrix matrix, int ignoreMode, bool byColumn) {
        System.Collections.Generic.List<IFormulaArgument> result=new System.Collections.Generic.List<IFormulaArgument>();
        foreach(var position in CellIndexEnumerator.cykx(matrix,byColumn)) {
            int row=position.Item1, column=position.Item2;
            try {
                object value=matrix[row,column];
                if(value!=null || (ignoreMode!=1 && ignoreMode!=3)) result.Add(new ValueArgument(value));
            } catch(System.Exception error) {
                // The exception is kept in an ErrorArgument that rethrows it when evaluated, so
                // the failure is deferred to whatever reads that element instead of stopping the
                // whole collection.
                if(ignoreMode!=2 && ignoreMode!=3) result.Add(new ErrorArgument(()=>{throw error;}));
            }
        }
        return result;
    }

    /// <summary>
    /// The integers of Lesser and Greater equal the clamped sign of Compare(value, item) that
    /// FindMatchIndex checks to continue a run: 1 while items are smaller, -1 while they are
    /// larger. Exact, at 0, skips that check. EvaluateMatchPosition casts user numbers straight
    /// into this enum.
    /// </summary>
    private enum MatchMode {
        Lesser = 1,
        Exact = 0,
        Greater = -1,
        Wildcard = 2,
    }

    /// <summary>
    /// Only the positive TopToBottom and BinarySearchAsc mean a forward walk. EnumerateInDirection
    /// and EvaluateMatch treat every other value as a backward walk.
    /// </summary>
    private enum SearchDirection {
        TopToBottom = 1,
        BottomToTop = -1,
        BinarySearchAsc = 2,
        BinarySearchDesc = -2,
    }
}
