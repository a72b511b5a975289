internal partial class MetaRecord : TwoKeyRecordBase {
    /// <summary>
    /// The key goes to the base record, and only payload is stored here.
    /// </summary>
    public MetaRecord(GraphicsContext context, uint id, uint key, PayloadKind payload) : base(context, id, key) {
        this.payload = payload;
    }

    /// <summary>
    /// Copies payload after the base copy has taken its fields.
    /// </summary>
    protected MetaRecord(MetaRecord other) : base(other) {
        this.payload = other.payload;
    }

    /// <inheritdoc cref="object.ToString"/>
    public override string ToString() {
        var stringBuilder = new System.Text.StringBuilder(ResourceStrings.GetString(119524669));

        stringBuilder.Append(ResourceStrings.GetString(119523851));
        // A space goes before the closing brace only when PrintMembers reports that it wrote
        // members.
        if (PrintMembers(stringBuilder)) stringBuilder.Append(' ');

        stringBuilder.Append('}');

        return stringBuilder.ToString();
    }

    /// <summary>
    /// Determines whether the specified objects are not equal.
    /// </summary>
    public static bool operator !=(MetaRecord? left, MetaRecord? right) {
        return !(left == right);
    }

    /// <summary>
    /// Determines whether the specified objects are equal.
    /// </summary>
    public static bool operator ==(MetaRecord? left, MetaRecord? right) {
        // Nullable operands are allowed. Two nulls are equal, and a null left against a non-null
        // right is unequal.
        return ReferenceEquals(left, right) || (left is not null && left.Equals(right));
    }

    /// <inheritdoc/>
    public override int GetHashCode() {
        var hashCode = base.GetHashCode();

        // Extends the base hash. Relies on int wrap-around, which would throw in a checked
        // context.
        hashCode = (hashCode * -1521134295) + System.Collections.Generic.EqualityComparer<PayloadKind>.Default.GetHashCode(this.payload);

        return hashCode;
    }

    /// <inheritdoc/>
    public override bool Equals(object? other) {
        return this.Equals(other as MetaRecord);
    }

    /// <inheritdoc/>
    public sealed override bool Equals(TwoKeyRecordBase? other) {
        // Sealed, but the typed Equals below is virtual, so derived records can still refine the
        // comparison.
        return this.Equals((object?)other);
    }

    /// <summary>
    /// Determines whether this <see cref="MetaRecord"/> is equal to another <see cref="MetaRecord"/>.
    /// </summary>
    /// <param name="other">The instance to compare with this one.</param>
    /// <returns><see langword="true"/> if the instances are equal; otherwise, <see langword="false"/>.</returns>
    public virtual bool Equals(MetaRecord? other) {
        // payload is compared only after the base fields match and other is known not to be null.
        return ReferenceEquals(this, other) || (base.Equals(other) &&
                                                System.Collections.Generic.EqualityComparer<PayloadKind>.Default.Equals(this.payload, other.payload));
    }
}
