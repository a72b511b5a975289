/*
 * Holds a required array of profile sequence entries and exposes it as stored. Two tags are equal
 * only if the base comparison passes and the arrays have the same length with pairwise equal
 * entries, so the result depends on how the entry type defines its own equality.
 */
using System;

/// <summary>
/// <para>Tag holding profile sequence description data.</para>
/// <para>See <strong>10.16 profileSequenceDescType</strong> and
/// <strong>10.17 profileSequenceIdentifierType</strong> in the ICC spec.</para>
/// </summary>
internal sealed class SequenceTag : ColorSpaceBase, IEquatable<SequenceTag> {

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly ResourceKey2[] sequenceItems;

    // ------------------------------------------------------------------------------------------ //
    // ---------------------------------------- INITIALIZE -------------------------------------- //
    // ------------------------------------------------------------------------------------------ //

    public SequenceTag(ResourceKey2[] sequenceItems) : this(sequenceItems, ColorProfileKind.Unknown) {
    }

    public SequenceTag(ResourceKey2[] sequenceItems, ColorProfileKind kind) : base(ArrayKind.ProfileSequenceDesc, kind) {
        // A null array is refused with ArgumentNullException; an empty array is allowed.
        this.sequenceItems = sequenceItems ?? throw new ArgumentNullException(StringTable.GetLabel(-535575893));
    }

    // ------------------------------------------------------------------------------------------ //
    // ------------------------------------- PUBLIC METHODS ------------------------------------- //
    // ------------------------------------------------------------------------------------------ //

    public ResourceKey2[] GetSequenceItems() {
        // The stored array itself is returned, so replacing an element through it changes this
        // tag's equality and hash.
        return sequenceItems;
    }

    // ------------------------------------------------------------------------------------------ //
    // ------------------------------------ OBJECT OVERRIDES ------------------------------------ //
    // ------------------------------------------------------------------------------------------ //

    public override bool Equals(ColorSpaceBase other) {
        return other is SequenceTag equatable && Equals(equatable);
    }

    public bool Equals(SequenceTag other) {
        if (other == null) {
            return false;
        }

        // Same instance: equal without walking the entries.
        if (this == other) {
            return true;
        }

        // Entries are compared pairwise in order; the same entries in a different order make the
        // tags unequal.
        return base.Equals(other) && GetSequenceItems().AsSpan().SequenceEqual(other.GetSequenceItems());
    }

    public override bool Equals(object obj) {
        return obj is SequenceTag equatable && Equals(equatable);
    }

    public override int GetHashCode() {
        // Equality is by content, so the hash combines the items in order and equal tags hash
        // alike.
        var hash = new HashCode();
        hash.Add(GetTagKind());
        foreach (var item in GetSequenceItems()) {
            hash.Add(item);
        }
        return hash.ToHashCode();
    }
}
