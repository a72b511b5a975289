/*
 * Defines a sealed set of value-type elements built on aqx<T0>, with one shared Empty instance per
 * element type made by the static constructor.
 */
#nullable enable

using System.Collections.Generic;

namespace GemBox.Pdf.Ocr
{
    internal sealed partial class StructSet<T0> : aqx<T0> where T0 : struct, System.IEquatable<T0>
    {
        public StructSet()
        {
        }

        public StructSet(System.Collections.Generic.IEnumerable<T0> items) : base(items)
        {
        }

        static StructSet()
        {
            // Runs once for each closed type, such as StructSet<int>, so every T0 gets its own
            // Empty.
            StructSet<T0>.Empty = StructSet<T0>.CreateEmpty();
        }

        private static StructSet<T0> CreateEmpty()
        {
            StructSet<T0> set = new StructSet<T0>();
            set.__n50189740b31d837c0151fbe4((object?)null);
            return set;
        }

        public bool Equals(StructSet<T0>? other)
        {
            // Equality is passed to the inherited iqm, with other unchanged even when null.
            return iqm(other);
        }
    }
}
