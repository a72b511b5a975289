/*
 * Declares two private readonly generic structs that pair four integers and a BlockKind with one
 * constrained payload, either an IFrameItem item or an IFrameSlot slot. Their fields are fixed
 * once the inlined constructors assign them.
 */
using System.Runtime.CompilerServices;

internal static class FrameLayouts
{
    /// <summary>
    /// TItem must be a struct implementing IFrameItem&lt;TValue&gt;, and TValue must be unmanaged,
    /// so it cannot hold references.
    /// </summary>
    private readonly struct FrameHeader<TItem, TValue> where TItem : struct, IFrameItem<TValue> where TValue : unmanaged
    {
        public readonly int First;
        public readonly int Second;
        public readonly int Third;
        public readonly int Fourth;
        public readonly BlockKind Kind;
        public readonly TItem Item;

        /// <summary>
        /// The in parameter passes the item by read-only reference, but storing it in the readonly
        /// field still copies the whole struct.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public FrameHeader(int first, int second, int third, int fourth, BlockKind kind, in TItem item)
        {
            First = first;
            Second = second;
            Third = third;
            Fourth = fourth;
            Kind = kind;
            Item = item;
        }
    }

    private readonly struct FrameRecord<TSlot, TValue> where TSlot : struct, IFrameSlot<TValue> where TValue : unmanaged
    {
        public readonly int First;
        public readonly int Second;
        public readonly int Third;
        public readonly int Fourth;
        public readonly BlockKind Kind;
        public readonly TSlot Slot;

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public FrameRecord(int first, int second, int third, int fourth, BlockKind kind, in TSlot slot)
        {
            First = first;
            Second = second;
            Third = third;
            Fourth = fourth;
            Kind = kind;
            Slot = slot;
        }
    }
}
