/*
 * Holds a rectangular grid of objects and serves it through the Grid interface. Constructors
 * accept a 2-D array, a jagged array, one row or one item. Reads through the indexer unwrap
 * IValueProvider2 entries. GetCell, GetRow and GetColumn build new matrices from the raw stored
 * entries, so providers in the copies stay unevaluated until they are read. Equality first
 * compares dimensions, then compares each cell's unwrapped value through LazyEquals.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

internal sealed class ObjectMatrix : Grid, CompiledNode, IEnumerable<object>
{
    /// <summary>
    /// Backing store: dimension 0 is rows and dimension 1 is columns; every other member reads
    /// sizes from here.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly object[,] value;

    public ObjectMatrix()
    {
        this.value = new object[0, 0];
    }

    /// <summary>
    /// The array is kept by reference, so later writes by the caller show through this matrix.
    /// </summary>
    public ObjectMatrix(object[,] value)
    {
        this.value = value;
    }

    /// <summary>
    /// Width is the longest inner array, and shorter rows are padded with null; for example
    /// {{1,2},{3}} gives a 2x2 matrix whose cell [1,1] is null.
    /// </summary>
    public ObjectMatrix(object[][] items)
    {
        int innerLength = items.Max(t => t.Length);
        this.value = new object[items.Length, innerLength];

        for (int i = 0; i < items.Length; i++)
        for (int j = 0; j < items[i].Length; j++)
            this.value[i, j] = items[i][j];
    }

    /// <summary>
    /// One row of n items becomes a 1-by-n matrix.
    /// </summary>
    public ObjectMatrix(object[] items)
        : this(new[] {items})
    {
    }

    /// <summary>
    /// A single item becomes a 1-by-1 matrix, so GetFirstValue returns that item.
    /// </summary>
    public ObjectMatrix(object item)
        : this(new[] { new[] { item } })
    {
    }

    public int GetRowCount()
    {
        return this.value.GetLength(0);
    }

    public int GetColumnCount()
    {
        return this.value.GetLength(1);
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public object this[int row, int column]
    {
        // GetValue runs on every read and its result is not stored, so repeated reads call the
        // provider again.
        get
        {
            var value = this.value[row, column];
            if (value is IValueProvider2 provider)
            {
                return provider.GetValue();
            }
            return value;
        }
    }

    public Grid AsGrid()
    {
        return this;
    }

    public object GetFirstValue()
    {
        // A matrix with zero rows or columns, such as one from the parameterless constructor,
        // yields null.
        return GetRowCount() <= 0 || GetColumnCount() <= 0 ? null : this[0, 0];
    }

    public IEnumerable<object> EnumerateRow(int row)
    {
        for (int column = 0; column < this.GetColumnCount(); column++)
            yield return this[row, column];
    }

    public IEnumerable<object> EnumerateColumn(int column)
    {
        for (int row = 0; row < this.GetRowCount(); row++)
            yield return this[row, column];
    }

    public Grid GetCell(int row, int column)
    {
        // The entry has static type object, so the single-item constructor is chosen even when the
        // entry is itself an array.
        return new ObjectMatrix(this.value[row, column]);
    }

    public Grid GetRow(int row)
    {
        // Copies raw entries rather than indexer values, which keeps providers intact in the
        // result.
        var newArr = new object[1, GetColumnCount()];

        for (int i = 0; i < this.GetColumnCount(); i++)
            newArr[0, i] = this.value[row, i];

        return new ObjectMatrix(newArr);
    }

    public Grid GetColumn(int column)
    {
        var newArr = new object[GetRowCount(), 1];

        for (int i = 0; i < this.GetRowCount(); i++)
            newArr[i, 0] = this.value[i, column];

        return new ObjectMatrix(newArr);
    }

    public DataValue GetCellNode(int row, int column)
    {
        var value = this.value[row, column];
        // Entries that are already DataValue are returned as they are; anything else is wrapped as
        // a literal.
        if (value is DataValue typedValue)
            return typedValue;
        return new LiteralExpression(value);
    }

    protected bool EqualsMatrix(ObjectMatrix other)
    {
        if (this.GetRowCount() != other.GetRowCount())
            return false;

        if (this.GetColumnCount() != other.GetColumnCount())
            return false;

        // Test equality without converting to lists
        for (int i = 0; i < this.GetRowCount(); i++)
        for (int j = 0; j < this.GetColumnCount(); j++)
            if (!LazyEquals(() => this[i, j], () => other[i, j]))
                return false;

        return true;
    }

    private static bool LazyEquals(Func<object> x, Func<object> y)
    {
        // If x throws, y is still called: a result of true means both threw the same exception
        // type. If only y throws, the result is false. Two nulls count as equal.
        bool xRead = false;
        try
        {
            var vx = x();
            xRead = true;
            var vy = y();
            return vx == null && vy == null || vx != null && vx.Equals(vy);
        }
        catch (Exception ix)
        {
            if (xRead)
                return false;
            try
            {
                y();
                return false;
            }
            catch (Exception iy)
            {
                return ix.GetType() == iy.GetType();
            }
        }
    }

    public override bool Equals(object other)
    {
        if (other == null)
            return false;
        if ((object)this == other)
            return true;
        // Requires the exact same runtime type before the cell-by-cell comparison.
        if (other.GetType() != this.GetType())
            return false;
        return this.EqualsMatrix((ObjectMatrix) other);
    }

    public override int GetHashCode()
    {
        return HashExtensions.SafeHashCode<object[,]>(this.value);
    }

    public IEnumerator<object> GetEnumerator()
    {
        return new MatrixEnumerator(this);
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
