internal sealed partial class PairRecord : DrawableBase {
    private PairRecord(GraphicsContext context, uint id, DataBlock bitmap, BrushColor left, BrushColor right) : base(context, id) {
        this.bitmap = bitmap;
        this.left = left;
        this.right = right;
    }

    protected PairRecord(PairRecord other) : base(other) {
        this.bitmap = other.bitmap;
        this.left = other.left;
        this.right = other.right;
    }

    /// <inheritdoc cref="object.ToString"/>
    public override string ToString() {
        var stringBuilder = new System.Text.StringBuilder(ResourceStrings.GetString(119521986));

        stringBuilder.Append(ResourceStrings.GetString(119523851));
        if (PrintMembers(stringBuilder)) stringBuilder.Append(' ');

        stringBuilder.Append('}');

        return stringBuilder.ToString();
    }

    /// <summary>
    /// Determines whether the specified objects are not equal.
    /// </summary>
    public static bool operator !=(PairRecord left, PairRecord right) {
        return !(left == right);
    }

    /// <summary>
    /// Determines whether the specified objects are equal.
    /// </summary>
    public static bool operator ==(PairRecord left, PairRecord right) {
        return ReferenceEquals(left, right) || (left is not null && left.Equals(right));
    }

    /// <inheritdoc/>
    public override int GetHashCode() {
        var hashCode = base.GetHashCode();

        hashCode = (hashCode * -1521134295) + System.Collections.Generic.EqualityComparer<DataBlock>.Default.GetHashCode(this.bitmap);
        hashCode = (hashCode * -1521134295) + System.Collections.Generic.EqualityComparer<BrushColor>.Default.GetHashCode(this.left);
        hashCode = (hashCode * -1521134295) + System.Collections.Generic.EqualityComparer<BrushColor>.Default.GetHashCode(this.right);

        return hashCode;
    }

    /// <inheritdoc/>
    public override bool Equals(object? other) {
        return this.Equals(other as PairRecord);
    }

    /// <inheritdoc/>
    public sealed override bool Equals(DrawableBase? other) {
        return this.Equals((object?)other);
    }

    /// <summary>
    /// Determines whether this <see cref="PairRecord"/> is equal to another <see cref="PairRecord"/>.
    /// </summary>
    /// <param name="other">The instance to compare with this one.</param>
    /// <returns><see langword="true"/> if the instances are equal; otherwise, <see langword="false"/>.</returns>
    public bool Equals(PairRecord? other) {
        return ReferenceEquals(this, other) || (base.Equals(other) &&
                                                System.Collections.Generic.EqualityComparer<DataBlock>.Default.Equals(this.bitmap, other.bitmap) &&
                                                System.Collections.Generic.EqualityComparer<BrushColor>.Default.Equals(this.left, other.left) &&
                                                System.Collections.Generic.EqualityComparer<BrushColor>.Default.Equals(this.right, other.right));
    }
}
