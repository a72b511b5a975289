/*
 * Exposes an array of PDF objects as a read-only list of doubles for content operands. Wrap and
 * Empty avoid allocating for empty input, CreateNumbers and CreateNumbersWithName build the
 * backing arrays, and Slice returns a view with a smaller Count over the same array. Reading an
 * element as a double casts it to PdfNumber. Every member that changes, searches or enumerates the
 * list throws NotSupportedException, so callers work through Count and the indexer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using GemBox.Pdf.Objects;

[DebuggerTypeProxy(typeof(GemBox.Pdf.Content.PdfBasicContentOperandListDebugView))]
internal class PdfOperandList : IList<double>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private protected readonly PdfBasicObject[] items;

    private protected PdfOperandList(PdfBasicObject[] items)
    {
        this.items = items;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly PdfOperandList Empty = new PdfOperandList(Array.Empty<PdfBasicObject>());

    /// <summary>
    /// Null or empty input returns the shared Empty instance; otherwise the array is wrapped
    /// without copying.
    /// </summary>
    internal static PdfOperandList Wrap(PdfBasicObject[] items)
    {
        return (items is { Length: > 0 }) ? new PdfOperandList(items) : Empty;
    }

    internal static PdfBasicObject[] CreateNumbers(IList<double> values)
    {
        if (values == null || values.Count == 0)
        {
            return Array.Empty<PdfBasicObject>();
        }

        PdfBasicObject[] result = new PdfBasicObject[values.Count];
        for (int i = 0; i < result.Length; i++)
        {
            result[i] = PdfNumber.Create(values[i]);
        }

        return result;
    }

    /// <summary>
    /// When a name is given it goes last, after the numbers. Values [1, 2] with a name give three
    /// items, a name alone gives one, and neither gives an empty array.
    /// </summary>
    internal static PdfBasicObject[] CreateNumbersWithName(IList<double> values, PdfName name)
    {
        int count = values != null ? values.Count : 0;
        bool hasValues = count > 0;
        bool hasName = name != null;

        if (hasValues | hasName)
        {
            PdfBasicObject[] result = new PdfBasicObject[count + (hasName ? 1 : 0)];

            if (hasValues)
            {
                for (int i = 0; i < count; i++)
                {
                    result[i] = PdfNumber.Create(values[i]);
                }
            }

            if (hasName)
            {
                result[result.Length - 1] = name;
            }

            return result;
        }

        return Array.Empty<PdfBasicObject>();
    }

    /// <summary>
    /// True for this type. OperandListSlice overrides it with the flag copied from the list it was
    /// sliced from.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private protected virtual bool IsReadOnly => true;

    public virtual int Count => items.Length;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public PdfBasicObject this[int index] => items[index];

    /// <summary>
    /// A read-only list is returned as it is. Otherwise the first Count items are copied into a new
    /// list, or Empty is returned when Count is 0 or less.
    /// </summary>
    public PdfOperandList Snapshot()
    {
        if (!IsReadOnly)
        {
            if (Count <= 0)
            {
                return Empty;
            }

            return new PdfOperandList(ToArray());
        }

        return this;
    }

    /// <summary>
    /// Copies only the first Count items, so a slice yields only its own length.
    /// </summary>
    internal PdfBasicObject[] ToArray()
    {
        int count = Count;
        PdfBasicObject[] result = new PdfBasicObject[count];
        for (int i = 0; i < count; i++)
        {
            result[i] = items[i];
        }

        return result;
    }

    /// <summary>
    /// Shares the backing array instead of copying it. The slice reports the given count and takes
    /// this list's read-only flag.
    /// </summary>
    internal PdfOperandList Slice(int count)
    {
        return new OperandListSlice(items, IsReadOnly, count);
    }

    bool ICollection<double>.IsReadOnly => IsReadOnly;

    double IList<double>.this[int index]
    {
        // Throws InvalidCastException for an element that is not a PdfNumber, such as the trailing
        // name from CreateNumbersWithName.
        get => ((PdfNumber)this[index]).Value;
        set => throw new NotSupportedException();
    }

    /// <summary>
    /// The target array needs room for Count values starting at arrayIndex, and each element is
    /// cast the same way as in the indexer.
    /// </summary>
    void ICollection<double>.CopyTo(double[] array, int arrayIndex)
    {
        for (int i = 0, count = Count; i < count; i++)
        {
            array[arrayIndex + i] = ((PdfNumber)this[i]).Value;
        }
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

    IEnumerator<double> IEnumerable<double>.GetEnumerator()
    {
        throw new NotSupportedException();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        throw new NotSupportedException();
    }

    private sealed class OperandListSlice : PdfOperandList
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly bool isReadOnly;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly int count;

        public OperandListSlice(PdfBasicObject[] items, bool isReadOnly, int count) : base(items)
        {
            this.isReadOnly = isReadOnly;
            this.count = count;
        }

        private protected override bool IsReadOnly => isReadOnly;

        public override int Count => count;
    }
}
