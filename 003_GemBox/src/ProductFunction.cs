/*
 * Computes a product over formula arguments and chooses the path by the type of the first
 * argument. For numbers, references and ranges that pass both flag checks, every argument is
 * reduced to one number and all of them are multiplied together. Other ranges are treated as
 * equal-shaped arrays whose element-wise products are summed. A CodedException raised on either
 * path is returned as its error value.
 */
using System;

internal sealed class ProductFunction : CalcFunctionBase
{
    public Expression EvaluateProduct(Expression[] a, int b, int c)
    {
        // With no arguments the result is the umv error, not 1.
        if (a.Length < 1) return ErrorValue.umv;
        var dt = a[0];
        try
        {
            if (dt is FloatValue) return MultiplyArguments(a);
            if (dt is ReferenceValue) return MultiplyArguments(a);
            if (dt is IRange r)
            {
                if (r.__n42fb9d3c48a6a0036702db9f() && r.__n285b0ee5959b374bb3e080cf()) return MultiplyArguments(a);
                return SumOfProducts(a);
            }
        }
        catch (CodedException ex) { return ex.Error(); }

        // Any other first-argument type reaches this throw, which lies outside the try, so it is
        // not turned into an error value.
        throw new ChainException(StringTable.GetLabel(-535692790) + dt.GetType().Name + StringTable.GetLabel(-535621368));
    }

    private Expression MultiplyArguments(Expression[] a)
    {
        var n = a.Length;
        // Starting at 1.0 makes a single argument return its own value; arguments 2, 3 and 4 give
        // 24.
        var temp = 1.0;
        for (var k = 0; k < n; k++)
        {
            var v = GetParamValue(a[k]);
            temp *= v;
        }

        return new NumberValue(temp);
    }

    private static double GetParamValue(Expression dt)
    {
        if (dt is ReferenceValue)
        {
            var ra = (ReferenceValue)dt;
            // A reference that reports a count above 1 is rejected; otherwise its value at the
            // first index is used.
            if (ra.__nc8df6b2cdf1e1b25f7cf1a45() > 1) throw new CodedException(ErrorValue.umv);
            dt = ra.__n6275e2267f48dc208c95dea9(ra.FirstIndex());
        }

        if (dt == null) throw new ArgumentException(StringTable.GetLabel(-535692765));

        if (dt is IGridMatrix)
        {
            var ca = (IGridMatrix)dt;
            // A grid must pass both flag checks, and then only its element at (0, 0) is used.
            if (!ca.__n285b0ee5959b374bb3e080cf() || !ca.__n42fb9d3c48a6a0036702db9f()) throw new CodedException(ErrorValue.umv);
            dt = ca.GetColumn(0, 0);
        }

        if (dt == null) throw new ArgumentException(StringTable.GetLabel(-535692733) + dt.GetType().Name + StringTable.GetLabel(-535621368));

        // Passing true makes blanks, nulls and strings raise the umv error instead of counting as
        // zero.
        return XToDouble(dt, true);
    }

    private Expression SumOfProducts(Expression[] a)
    {
        // First check range of arrays
        var count = a.Length;
        var ca = new IGridMatrix[count];
        try
        {
            Array.Copy(a, 0, ca, 0, count);
        }
        catch (Exception) { return ErrorValue.umv; } // At least one element is not IGridMatrix

        var t_0 = ca[0];
        // The first array alone sets the expected shape. If its GetColumnCount is 5 and its
        // GetRowCount is 2, rows is 4.
        var rows = t_0.GetColumnCount() - t_0.GetRowCount() + 1;
        var columns = t_0.GetCellCount() - t_0.GetSheetCount() + 1;
        IRange[] ranges = ca;
        if (!AreDimensionsEqual(ranges, rows, columns))
        {
            // ForceArrayValuation throws on the first error value it finds, and the catch in
            // EvaluateProduct returns that error, so an error cell takes precedence over the
            // generic umv.
            for (var l = 1; l < ca.Length; l++) ForceArrayValuation(ca[l]);
            return ErrorValue.umv;
        }

        var res = 0.0;
        // Now calculate
        for (var row = 0; row < rows; row++)
        {
            for (var column = 0; column < columns; column++)
            {
                var val = 1.0;
                // For example, two 2-by-1 arrays holding 1, 2 and 3, 4 give 1*3 + 2*4 = 11.
                for (var i = 0; i < count; i++)
                {
                    // Passing false lets blanks, nulls and strings count as 0, which zeroes that
                    // position's product; error values still throw.
                    var xDbl = XToDouble(ca[i].GetColumn(row, column), false);
                    val *= xDbl;
                }

                res += val;
            }
        }

        return new NumberValue(res);
    }

    private static void ForceArrayValuation(IRange ca)
    {
        var row = ca.__nc0b8d37c6f2aec5ff772d7c5();
        var column = ca.__n8f46ca9a91c880aa6d72f76f();
        for (var k = 0; k < row; k++)
        {
            for (var l = 0; l < column; l++)
            {
                var v = ca.__n17a28318c0858191f221a22d(k, l);
                if (v is ErrorValue) throw new CodedException((ErrorValue)v);
            }
        }
    }

    private static bool AreDimensionsEqual(IRange[] a, int rc, int cc)
    {
        for (var k = 0; k < a.Length; k++)
        {
            var ca = a[k];
            if (ca.__nc0b8d37c6f2aec5ff772d7c5() != rc) return false;
            if (ca.__n8f46ca9a91c880aa6d72f76f() != cc) return false;
        }

        return true;
    }

    private static double XToDouble(Expression val, bool throwException)
    {
        if (val is BlankCellValue || val == null)
        {
            if (throwException) throw new CodedException(ErrorValue.umv);
            return 0.0;
        }

        if (val is ErrorValue) throw new CodedException((ErrorValue)val);
        if (val is StringPtg)
        {
            if (throwException) throw new CodedException(ErrorValue.umv);
            return 0.0;
        }

        // Only FloatValue is converted; any other type ends in a ChainException.
        if (val is FloatValue) return ((FloatValue)val).__nc44a2bf926abe932e012c31d();

        throw new ChainException(StringTable.GetLabel(-535692733) + val.GetType().Name + StringTable.GetLabel(-535621368));
    }
}
