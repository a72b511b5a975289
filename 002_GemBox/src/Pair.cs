/*
 * Holds two readonly values and compares as a value. Two pairs are equal when both slots match
 * under the default equality comparers for their types. The hash mixes both slots in the same way,
 * so equal pairs hash alike.
 */
using System.Collections.Generic;

internal sealed class Pair<T0, T1>
{
    private readonly T0 value0;
    private readonly T1 value1;

    public Pair(T0 value0, T1 value1)
    {
        this.value0 = value0;
        this.value1 = value1;
    }

    public T0 First() => this.value0;

    public T1 Second() => this.value1;

    public override bool Equals(object obj)
    {
        var tuple = obj as Pair<T0, T1>;

        // The same reference returns true at once. A null or differently typed obj fails the as
        // cast and compares unequal.
        return ReferenceEquals(this, tuple) ||
               (tuple is not null &&
               EqualityComparer<T0>.Default.Equals(this.value0, tuple.value0) &&
               EqualityComparer<T1>.Default.Equals(this.value1, tuple.value1));
    }

    public override int GetHashCode() =>
        (((1808605744 + EqualityComparer<T0>.Default.GetHashCode(this.value0)) * -1521134295) +
         EqualityComparer<T1>.Default.GetHashCode(this.value1));

    public override string ToString() => string.Format("({0}, {1})", this.value0, this.value1);
}
