/*
 * Sequence of struct elements built on SequenceBase, supplying element-wise equality and hashing;
 * a shared empty instance is created once per element type.
 */
using System.Collections.Generic;
using System;

internal sealed class ValueSequence<T0> : SequenceBase<T0> where T0 : struct, System.IEquatable<T0>
{
    public ValueSequence() { }

    public ValueSequence(IEnumerable<T0> items) : base(items) { }

    static ValueSequence()
    {
        // Runs once per closed element type before first use.
        emd = CreateEmpty();
    }

    private static ValueSequence<T0> CreateEmpty()
    {
        ValueSequence<T0> sequence = new ValueSequence<T0>();
        sequence.__n104638cf01920ddb4ee37518((object)null);
        return sequence;
    }

    public bool Equals(ValueSequence<T0> other)
    {
        return egx(other);
    }

    protected override bool ElementsEqual(IList<T0> first, IList<T0> second)
    {
        return SequenceHelpers.amf(first, second);
    }

    protected override void AddElementHashes(ref HashBuilder hash, IList<T0> items)
    {
        for (int o = 0; o < items.Count; o++)
        {
            // Each element's hash goes to the builder in index order; an empty list adds nothing.
            hash.eds(items[o].GetHashCode());
        }
    }
}
