/*
 * Maps byte keys to double values in one of two layouts, chosen by the count field. A table built
 * from a first key, a last key and a value array keeps count at zero and stores key k at values[k
 * - first], returning the missing value for keys outside first..last. The parameterless
 * constructor starts with a 256-slot array, first above last and NaN as the missing value. Each
 * AddValue call widens the first/last bounds, stores at the key itself and raises count, after
 * which lookups index the array directly.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal sealed class ByteLookupTable : ValueSource3 {
    private readonly double[] values;

    internal readonly double missingValue;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private byte first;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private byte last;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private byte count;

    /// <summary>
    /// Initializes a new instance of the <see cref="ByteLookupTable"/> class.
    /// </summary>
    /// <param name="first">The first.</param>
    /// <param name="last">The last.</param>
    /// <param name="values">The values.</param>
    /// <param name="defaultValue">The default value.</param>
    public ByteLookupTable(byte first, byte last, double[] values, double defaultValue) {
        this.first = first;
        this.last = last;
        this.values = values;
        missingValue = defaultValue;
    }

    internal ByteLookupTable() {
        first = byte.MaxValue;
        last = 0;
        values = new double[byte.MaxValue + 1];
        missingValue = double.NaN;
    }

    public byte GetMinIndex() {
        return first;
    }

    public byte GetMaxIndex() {
        return last;
    }

    /// <value>The count.</value>
    internal byte GetCount() {
        return count;
    }

    /// <summary>
    /// Gets the value with the specified key.
    /// </summary>
    [IndexerName("ddpc")]
    public double this[byte i] {
        get {
            // Once AddValue has run, slots that were never added read as 0 rather than the missing
            // value, since the array starts zeroed.
            if (count != 0) {
                return values[i];
            }
            // Example: with first 10, last 12 and three values, key 11 reads values[1] and key 9
            // returns the missing value.
            if (i < first || i > last) {
                return missingValue;
            }
            return values[i - first];
        }
        internal set {
            if (count != 0) {
                values[i] = value;
            } else if (i < first || i > last) {
                throw new ArgumentOutOfRangeException(StringTable.GetLabel(-535439395));
            } else {
                values[i - first] = value;
            }
        }
    }

    public override double GetValueAt(int a) {
        double result;
        if (count != 0) {
            result = values[a];
        } else if (a >= first && a <= last) {
            result = values[a - first];
        } else {
            result = missingValue;
        }
        return result;
    }

    internal void AddValue(byte i, double item) {
        if (i < first) {
            first = i;
        }
        if (i > last) {
            last = i;
        }
        values[i] = item;
        count++;
    }
}
