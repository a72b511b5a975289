/*
 * Fixed-size collection preallocated with default slots, read-only to outside callers but settable
 * by index inside the assembly.
 */
using System.Collections.ObjectModel;

namespace External.Fixed.StructureRecognition
{
    internal sealed class ReadOnlyVisualCollection<T> : ReadOnlyCollection<T> where T : Visual
    {
        public ReadOnlyVisualCollection(int capacity)
            : base(new T[capacity])
        {
        }

        public new T this[int index]
        {
            get { return Items[index]; }
            internal set { Items[index] = value; }
        }
    }
}
