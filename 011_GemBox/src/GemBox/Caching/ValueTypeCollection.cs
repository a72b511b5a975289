/*
 * A freezable collection of value-type elements whose typed Equals reuses the base class's
 * element-wise comparison.
 */
using GemBox.Collections;
using System;
using System.Collections.Generic;

namespace GemBox.Caching
{
    internal sealed class ValueTypeCollection<TStruct> : FreezableCollectionBase<TStruct>, IEquatable<ValueTypeCollection<TStruct>>
        where TStruct : struct, IEquatable<TStruct>
    {
        public ValueTypeCollection()
            : base()
        {
        }

        public ValueTypeCollection(IEnumerable<TStruct> collection)
            : base(collection)
        {
        }

        /// <summary>
        /// Also true when both references point to the same instance.
        /// </summary>
        public bool Equals(ValueTypeCollection<TStruct> other)
        {
            return base.Equals(other);
        }
    }
}
