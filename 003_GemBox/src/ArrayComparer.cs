using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

/// <summary>Equality comparer that compares two arrays element by element.</summary>
internal sealed partial class ArrayComparer<T> : IEqualityComparer<T[]> {

    public ArrayComparer() {
    }

    public bool Equals(T[] x, T[] y) {
        // Two null arrays are equal; one null and one non-null array are not.
        if (x == null || y == null) {
            return x == y;
        }

        // Equal means same length and same elements in the same order, using the default element
        // comparer.
        return x.SequenceEqual(y);
    }
}
