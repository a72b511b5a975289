/*
 * Exposes an array of PDF operand values as a fixed-size list of doubles, converting each entry by
 * casting it to NumericValue. Only Count, the indexers and CopyTo work; every mutating member,
 * search and enumeration throws NotSupportedException. Static helpers turn doubles back into
 * operand arrays, optionally with a trailing binary value. Slice returns a view limited to a
 * prefix count, which AsReadOnly or CopyOperands can turn into an independent copy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

[DebuggerTypeProxy(typeof(GemBox.Pdf.Content.PdfBasicContentOperandListDebugView))]
internal class ContentOperandList : IList<double>, ICollection<double>, IEnumerable<double>, IEnumerable
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private protected readonly PdfValue[] operands;

    private protected ContentOperandList(PdfValue[] operands)
    {
        // The array is kept by reference, not copied, so the list reflects any later writes to it.
        this.operands = operands;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly ContentOperandList Empty = new ContentOperandList(Array.Empty<PdfValue>());

    /// <summary>
    /// Null or empty input returns the shared Empty instance, so no empty wrappers are allocated.
    /// </summary>
    internal static ContentOperandList FromArray(PdfValue[] operands)
    {
        if (operands != null && operands.Length != 0)
            return new ContentOperandList(operands);
        return Empty;
    }

    internal static PdfValue[] ToNativeArray(IList<double> values)
    {
        if (values == null || values.Count == 0)
            return Array.Empty<PdfValue>();

        var result = new PdfValue[values.Count];
        for (int i = 0; i < result.Length; i++)
            result[i] = NumericValue.Create(values[i]);
        return result;
    }

    /// <summary>
    /// For example, values [1, 2] with a tail give three entries: the two numbers, then the tail.
    /// Null values with a tail give just the tail, and no values with no tail give an empty array.
    /// </summary>
    internal static PdfValue[] AppendToNativeArray(IList<double> values, BinarySequence tail)
    {
        int count = values != null ? values.Count : 0;
        bool hasValues = count > 0;
        bool hasTail = tail != null;
        if (hasValues || hasTail)
        {
            var result = new PdfValue[count + (hasTail ? 1 : 0)];
            if (hasValues)
            {
                for (int i = 0; i < count; i++)
                    result[i] = NumericValue.Create(values[i]);
            }

            if (hasTail)
                result[result.Length - 1] = tail;

            return result;
        }

        return Array.Empty<PdfValue>();
    }

    /// <summary>
    /// True for the base class; only ReadOnlyOperandView can report false, and it carries the flag
    /// of the list it was sliced from.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private protected virtual bool IsReadOnly
    {
        get
        {
            return true;
        }
    }

    public virtual int Count
    {
        get
        {
            return operands.Length;
        }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public PdfValue this[int index]
    {
        get
        {
            return operands[index];
        }
    }

    /// <summary>
    /// A read-only list returns itself. Otherwise the first Count operands are copied into a new
    /// list, so later changes to the shared array don't show through; a count of zero yields Empty.
    /// </summary>
    public ContentOperandList AsReadOnly()
    {
        if (!IsReadOnly)
        {
            if (Count <= 0)
                return Empty;
            return new ContentOperandList(CopyOperands());
        }

        return this;
    }

    internal PdfValue[] CopyOperands()
    {
        int count = Count;
        var result = new PdfValue[count];
        for (int i = 0; i < count; i++)
            result[i] = operands[i];
        return result;
    }

    /// <summary>
    /// The view shares the same array and reports count as its Count. For example, Slice(2) over
    /// five operands has Count 2, and CopyOperands on it copies two values.
    /// </summary>
    internal ContentOperandList Slice(int count)
    {
        return new ReadOnlyOperandView(operands, IsReadOnly, count);
    }

    bool ICollection<double>.IsReadOnly
    {
        get
        {
            return IsReadOnly;
        }
    }

    double IList<double>.this[int index]
    {
        get
        {
            // A non-numeric operand raises InvalidCastException here and in CopyTo.
            return ((NumericValue)this[index]).GetDouble();
        }
        set
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Does no bounds checking of its own: the target array must hold Count values starting at
    /// arrayIndex.
    /// </summary>
    void ICollection<double>.CopyTo(double[] array, int arrayIndex)
    {
        for (int i = 0, count = Count; i < count; i++)
            array[arrayIndex + i] = ((NumericValue)this[i]).GetDouble();
    }

    void IList<double>.Insert(int index, double item)
    {
        throw new NotSupportedException();
    }

    void ICollection<double>.Add(double item)
    {
        throw new NotSupportedException();
    }

    void IList<double>.RemoveAt(int index)
    {
        throw new NotSupportedException();
    }

    bool ICollection<double>.Remove(double item)
    {
        throw new NotSupportedException();
    }

    void ICollection<double>.Clear()
    {
        throw new NotSupportedException();
    }

    int IList<double>.IndexOf(double item)
    {
        throw new NotSupportedException();
    }

    bool ICollection<double>.Contains(double item)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Enumeration is not supported, so foreach over this list throws; callers must index from 0 to
    /// Count instead.
    /// </summary>
    IEnumerator<double> IEnumerable<double>.GetEnumerator()
    {
        throw new NotSupportedException();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        throw new NotSupportedException();
    }

    private sealed class ReadOnlyOperandView : ContentOperandList
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly bool isReadOnly;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly int count;

        public ReadOnlyOperandView(PdfValue[] operands, bool isReadOnly, int count) : base(operands)
        {
            this.isReadOnly = isReadOnly;
            this.count = count;
        }

        private protected override bool IsReadOnly
        {
            get
            {
                return isReadOnly;
            }
        }

        public override int Count
        {
            get
            {
                return count;
            }
        }
    }
}
