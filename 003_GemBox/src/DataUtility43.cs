/*
 * MatchFunction gives the 1-based position of a lookup value in a list. It takes an optional match
 * type: 0 means exact, a positive value means scan back from the end, and a negative value means
 * scan forward and stop at the first smaller item. Failures travel as CodedException and come back
 * as error values. FontCatalog forwards font lookups and sizing to one shared FontCollection that
 * is created on first use.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

internal sealed class MatchFunction : CalcFunctionBase {

    /// <summary>
    /// Only two or three arguments are accepted. Any CodedException raised while evaluating the
    /// match type, including #VALUE for text that is not a number, is reported as #REF. Fractional
    /// match types count by sign, so 0.5 behaves like 1.
    /// </summary>
    public Expression Evaluate(Expression[] arguments, int row, int column) {
        double matchType = 1d;
        int count = arguments.Length;
        if (count != 2) {
            if (count != 3) {
                return ErrorValue.ValueError;
            }
            try {
                matchType = EvaluateMatchType(arguments[2], row, column);
            }
            catch (CodedException) {
                return ErrorValue.ReferenceError;
            }
        }
        bool exactMatch = matchType == 0d;
        bool ascending = matchType > 0d;
        try {
            Expression lookupValue = ValueConverter3.Evaluate(arguments[0], row, column);
            IndexList lookupList = ToLookupList(arguments[1]);
            // FindIndex is 0-based; for example, an item found at index 2 is reported as 3.
            return new NumberValue((double)(FindIndex(lookupValue, lookupList, exactMatch, ascending) + 1));
        }
        catch (CodedException ex) {
            return ex.Error();
        }
    }

    /// <summary>
    /// A single-cell reference is wrapped as a one-item list, and multi-cell references and ranges
    /// become index lists. A bare number gives #N/A. Text gives #VALUE when it does not parse as a
    /// number and #N/A when it does. Any other expression type throws a plain Exception, which
    /// Evaluate does not catch.
    /// </summary>
    private static IndexList ToLookupList(Expression expression) {
        if (expression is ReferenceValue reference) {
            if (reference.GetCellCount() == 1) {
                return new SingleValueList(reference.GetCellValue(reference.GetFirstCell()));
            }
            return FormulaHelpers.CreateRange(reference);
        }
        if (expression is IRange range) {
            IndexList list = FormulaHelpers.CreateRange(range);
            if (list == null) {
                throw new CodedException(ErrorValue.NotAvailable);
            }
            return list;
        }
        if (expression is FloatValue) {
            throw new CodedException(ErrorValue.NotAvailable);
        }
        if (expression is StringPtg text) {
            if (double.IsNaN(ValueConverter3.ParseNumber(text.GetName()))) {
                throw new CodedException(ErrorValue.ValueError);
            }
            throw new CodedException(ErrorValue.NotAvailable);
        }
        throw new Exception(StringTable.GetLabel(-535692857) + expression.GetType().Name + StringTable.GetLabel(-535621368));
    }

    /// <summary>
    /// Error values are raised as CodedException, numbers are returned as they are, and text must
    /// parse as a number. Any other type throws a plain Exception, which escapes the catch in
    /// Evaluate.
    /// </summary>
    private static double EvaluateMatchType(Expression expression, int row, int column) {
        Expression value = ValueConverter3.Evaluate(expression, row, column);
        if (value is ErrorValue error) {
            throw new CodedException(error);
        }
        if (value is FloatValue number) {
            return number.GetValue();
        }
        if (value is StringPtg text) {
            double parsed = ValueConverter3.ParseNumber(text.GetName());
            if (double.IsNaN(parsed)) {
                throw new CodedException(ErrorValue.ValueError);
            }
            return parsed;
        }
        throw new Exception(StringTable.GetLabel(-535692935) + value.GetType().Name + StringTable.GetLabel(-535621368));
    }

    /// <summary>
    /// Exact mode returns the first equal item. Ascending mode scans from the end and returns the
    /// last item that is neither a type mismatch nor greater-than. The remaining mode scans
    /// forward: an equal item returns its own index, and the first less-than item returns the index
    /// before it, or #N/A at index 0. Every mode gives #N/A when nothing qualifies.
    /// </summary>
    private static int FindIndex(Expression lookupValue, IndexList lookupList, bool exactMatch, bool ascending) {
        IColorConverter criterion = CreateCriterion(lookupValue, exactMatch);
        if (exactMatch) {
            for (int index = 0; index < lookupList.GetCount(); index++) {
                if (criterion.Evaluate(lookupList.GetItem(index)).IsEqual()) {
                    return index;
                }
            }
            throw new CodedException(ErrorValue.NotAvailable);
        }
        if (ascending) {
            for (int index = lookupList.GetCount() - 1; index >= 0; index--) {
                CriterionResult result = criterion.Evaluate(lookupList.GetItem(index));
                if (!result.IsTypeMismatch() && !result.IsGreaterThan()) {
                    return index;
                }
            }
            throw new CodedException(ErrorValue.NotAvailable);
        }
        for (int index = 0; index < lookupList.GetCount(); index++) {
            CriterionResult result = criterion.Evaluate(lookupList.GetItem(index));
            if (result.IsEqual()) {
                return index;
            }
            if (result.IsLessThan()) {
                if (index < 1) {
                    throw new CodedException(ErrorValue.NotAvailable);
                }
                return index - 1;
            }
        }
        throw new CodedException(ErrorValue.NotAvailable);
    }

    private static IColorConverter CreateCriterion(Expression lookupValue, bool exactMatch) {
        return FormulaHelpers.CreateCriterion(lookupValue, exactMatch, true);
    }
}

internal static class FontCatalog {

    /// <summary>
    /// Lazy&lt;T&gt; in its default mode creates the collection once, even when several threads ask
    /// for it at the same time.
    /// </summary>
    private static readonly Lazy<FontCollection> s_instance = new Lazy<FontCollection>(() => new FontCollection());

    public static IFontCatalog GetCatalog() {
        return s_instance.Value;
    }

    public static IEnumerable<TextRun2> EnumerateAllFonts() {
        return GetCatalog().GetAllFonts();
    }

    public static TextRun2 GetFont(string name) {
        return s_instance.Value.GetFont(name);
    }

    public static bool TryGetFont(string name, out TextRun2 font) {
        // Lookup methods cast the collection to IFontLookup, so they rely on FontCollection
        // implementing that interface.
        return ((IFontLookup)GetCatalog()).TryGetFont(name, out font);
    }

    /// <summary>
    /// GetSizedFont overloads look the font up, then apply the size, and the style when one is
    /// given, through WithSize.
    /// </summary>
    public static FontFace GetSizedFont(string name, float size) {
        return ((IFontLookup)GetCatalog()).GetFont(name).WithSize(size);
    }

    public static FontFace GetSizedFont(string name, float size, FontStyleOptions style) {
        return ((IFontLookup)GetCatalog()).GetFont(name).WithSize(size, style);
    }

    public static IEnumerable<TextRun2> EnumerateFonts(CultureInfo culture) {
        return GetCatalog().GetFonts(culture);
    }

    public static TextRun2 GetFont(string name, CultureInfo culture) {
        return ((IFontLookup)GetCatalog()).GetFont(name, culture);
    }

    public static bool TryGetFont(string name, CultureInfo culture, out TextRun2 font) {
        return ((IFontLookup)GetCatalog()).TryGetFont(name, culture, out font);
    }

    public static FontFace GetSizedFont(string name, CultureInfo culture, float size) {
        return ((IFontLookup)GetCatalog()).GetFont(name, culture).WithSize(size);
    }

    public static FontFace GetSizedFont(string name, CultureInfo culture, float size, FontStyleOptions style) {
        return ((IFontLookup)GetCatalog()).GetFont(name, culture).WithSize(size, style);
    }
}
