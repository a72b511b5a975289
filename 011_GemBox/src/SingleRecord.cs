internal sealed partial class SingleRecord : DrawableBase {
    /// <summary>
    /// bounds is stored as given, without any check.
    /// </summary>
    private SingleRecord(GraphicsContext context, uint id, IntRect bounds) : base(context, id) {
        this.bounds = bounds;
    }

    protected SingleRecord(SingleRecord other) : base(other) {
        this.bounds = other.bounds;
    }

    /// <inheritdoc cref="object.ToString"/>
    public override string ToString() {
        var stringBuilder = new System.Text.StringBuilder(ResourceStrings.GetString(119536072));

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
    public static bool operator !=(SingleRecord left, SingleRecord right) {
        return !(left == right);
    }

    /// <summary>
    /// Determines whether the specified objects are equal.
    /// </summary>
    public static bool operator ==(SingleRecord left, SingleRecord right) {
        // Two nulls are equal. A null left against a non-null right is unequal without calling
        // Equals.
        return ReferenceEquals(left, right) || (left is not null && left.Equals(right));
    }

    /// <inheritdoc/>
    public override int GetHashCode() {
        var hashCode = base.GetHashCode();

        // Relies on int wrap-around. A checked context would throw on overflow.
        hashCode = (hashCode * -1521134295) + System.Collections.Generic.EqualityComparer<IntRect>.Default.GetHashCode(this.bounds);

        return hashCode;
    }

    /// <inheritdoc/>
    public override bool Equals(object? other) {
        return this.Equals(other as SingleRecord);
    }

    /// <inheritdoc/>
    public sealed override bool Equals(DrawableBase? other) {
        // Sealed and routed through the SingleRecord cast, so other DrawableBase types compare
        // unequal.
        return this.Equals((object?)other);
    }

    /// <summary>
    /// Determines whether this <see cref="SingleRecord"/> is equal to another <see cref="SingleRecord"/>.
    /// </summary>
    /// <param name="other">The instance to compare with this one.</param>
    /// <returns><see langword="true"/> if the instances are equal; otherwise, <see langword="false"/>.</returns>
    public bool Equals(SingleRecord? other) {
        // other is only read after base.Equals(other) has rejected null.
        return ReferenceEquals(this, other) || (base.Equals(other) &&
                                                System.Collections.Generic.EqualityComparer<IntRect>.Default.Equals(this.bounds, other.bounds));
    }
}
