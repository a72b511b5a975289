internal sealed partial class EncodedRecord : DrawableBase {
    /// <summary>
    /// Stores each argument as given, with no checks; header and payload keep the caller's list
    /// objects, not copies.
    /// </summary>
    private EncodedRecord(GraphicsContext context, uint id, uint first, uint second, uint third, uint fourth, uint fifth, EncodingKind kind, System.Collections.Generic.IReadOnlyList<byte> header, System.Collections.Generic.IReadOnlyList<byte> payload) : base(context, id) {
        this.first = first;
        this.second = second;
        this.third = third;
        this.fourth = fourth;
        this.fifth = fifth;
        this.kind = kind;
        this.header = header;
        this.payload = payload;
    }

    /// <summary>
    /// Runs base(other) before these assignments, then takes every field from other, so the copy
    /// shares the same header and payload list objects.
    /// </summary>
    protected EncodedRecord(EncodedRecord other) : base(other) {
        this.first = other.first;
        this.second = other.second;
        this.third = other.third;
        this.fourth = other.fourth;
        this.fifth = other.fifth;
        this.kind = other.kind;
        this.header = other.header;
        this.payload = other.payload;
    }

    /// <inheritdoc cref="object.ToString"/>
    public override string ToString() {
        // The text is built from two resource strings, then whatever PrintMembers writes, then a
        // closing brace; the space before the brace is added only when PrintMembers returns true.
        var stringBuilder = new System.Text.StringBuilder(ResourceStrings.GetString(119536353));

        stringBuilder.Append(ResourceStrings.GetString(119523851));
        if (PrintMembers(stringBuilder)) stringBuilder.Append(' ');

        stringBuilder.Append('}');

        return stringBuilder.ToString();
    }

    /// <summary>
    /// Determines whether the specified objects are not equal.
    /// </summary>
    public static bool operator !=(EncodedRecord left, EncodedRecord right) {
        // Defined through ==, so the two operators always give opposite results.
        return !(left == right);
    }

    /// <summary>
    /// Determines whether the specified objects are equal.
    /// </summary>
    public static bool operator ==(EncodedRecord left, EncodedRecord right) {
        // ReferenceEquals covers the same instance and two nulls; a null left with a non-null
        // right gives false, and a non-null left passes right to the typed Equals overload.
        return ReferenceEquals(left, right) || (left is not null && left.Equals(right));
    }

    /// <inheritdoc/>
    public override int GetHashCode() {
        // Starts from the base hash and folds in the same eight fields Equals compares, in the
        // same order, by multiply-then-add; the order of these lines affects the result.
        var hashCode = base.GetHashCode();

        hashCode = (hashCode * -1521134295) + System.Collections.Generic.EqualityComparer<uint>.Default.GetHashCode(this.first);
        hashCode = (hashCode * -1521134295) + System.Collections.Generic.EqualityComparer<uint>.Default.GetHashCode(this.second);
        hashCode = (hashCode * -1521134295) + System.Collections.Generic.EqualityComparer<uint>.Default.GetHashCode(this.third);
        hashCode = (hashCode * -1521134295) + System.Collections.Generic.EqualityComparer<uint>.Default.GetHashCode(this.fourth);
        hashCode = (hashCode * -1521134295) + System.Collections.Generic.EqualityComparer<uint>.Default.GetHashCode(this.fifth);
        hashCode = (hashCode * -1521134295) + System.Collections.Generic.EqualityComparer<EncodingKind>.Default.GetHashCode(this.kind);
        // The default comparer for an interface type uses the object's own GetHashCode, so these
        // lists hash by identity unless their concrete type overrides it.
        hashCode = (hashCode * -1521134295) + System.Collections.Generic.EqualityComparer<System.Collections.Generic.IReadOnlyList<byte>>.Default.GetHashCode(this.header);
        hashCode = (hashCode * -1521134295) + System.Collections.Generic.EqualityComparer<System.Collections.Generic.IReadOnlyList<byte>>.Default.GetHashCode(this.payload);

        return hashCode;
    }

    /// <inheritdoc/>
    public override bool Equals(object? other) {
        // Any object that is not an EncodedRecord arrives at the typed overload as null.
        return this.Equals(other as EncodedRecord);
    }

    /// <inheritdoc/>
    public sealed override bool Equals(DrawableBase? other) {
        // DrawableBase comparisons go through Equals(object), so an argument of any other
        // DrawableBase type reaches the typed overload as null.
        return this.Equals((object?)other);
    }

    /// <summary>
    /// Determines whether this <see cref="EncodedRecord"/> is equal to another <see cref="EncodedRecord"/>.
    /// </summary>
    /// <param name="other">The instance to compare with this one.</param>
    /// <returns><see langword="true"/> if the instances are equal; otherwise, <see langword="false"/>.</returns>
    public bool Equals(EncodedRecord? other) {
        // The reads of other's fields run only after base.Equals(other) returns true, so a null
        // other has to be rejected there; header and payload match only when their list objects
        // are equal by their own Equals, which for arrays and List<T> means the same instance.
        return ReferenceEquals(this, other) || (base.Equals(other) &&
                                                System.Collections.Generic.EqualityComparer<uint>.Default.Equals(this.first, other.first) &&
                                                System.Collections.Generic.EqualityComparer<uint>.Default.Equals(this.second, other.second) &&
                                                System.Collections.Generic.EqualityComparer<uint>.Default.Equals(this.third, other.third) &&
                                                System.Collections.Generic.EqualityComparer<uint>.Default.Equals(this.fourth, other.fourth) &&
                                                System.Collections.Generic.EqualityComparer<uint>.Default.Equals(this.fifth, other.fifth) &&
                                                System.Collections.Generic.EqualityComparer<EncodingKind>.Default.Equals(this.kind, other.kind) &&
                                                System.Collections.Generic.EqualityComparer<System.Collections.Generic.IReadOnlyList<byte>>.Default.Equals(this.header, other.header) &&
                                                System.Collections.Generic.EqualityComparer<System.Collections.Generic.IReadOnlyList<byte>>.Default.Equals(this.payload, other.payload));
    }
}
