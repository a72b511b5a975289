/*
 * A list of equatable struct values that builds one shared default instance for each T0 and hands
 * equality checks to a base-class method.
 */
using System;
using System.Collections.Generic;

#pragma warning disable 1591

namespace GemBox.Document
{
    internal sealed partial class StructValueList<T0> : StructListBase<T0> where T0 : struct, IEquatable<T0>
    {
        static StructValueList()
        {
            // Runs once for each closed type T0, so every StructValueList<T0> shares this one
            // instance.
            tfv = CreateDefault();
        }

        private static StructValueList<T0> CreateDefault()
        {
            var list = new StructValueList<T0>();
            list.__n93ea753a6f1a07ded312c8fa(null);
            return list;
        }

        public StructValueList() { }

        public StructValueList(IEnumerable<T0> items) : base(items) { }

        public bool Equals(StructValueList<T0> other)
        {
            return pwm(other);
        }
    }
}
