internal partial class EnhancedMetafileHeader : DrawableBase {
    /// <summary>
    /// Unlike the other constructors here, id comes before context in the parameters, while the
    /// base still receives context then id.
    /// </summary>
    protected EnhancedMetafileHeader(uint id, GraphicsContext context, DataBlock header, DataBlock comment, MetafileFormat format, uint numBytes, uint imageSignature, ushort version, uint numRecords, uint numHandles, uint numExtents, IntRect bounds, IntRect frame, string? description) : base(context, id) {
        // signature and format get these fixed values before any setter runs; signature has no
        // parameter, so this constructor always sets it to ENHMETA_SIGNATURE, and format is passed
        // to SetFormat with the argument afterwards.
        this.signature = EmfSignature.ENHMETA_SIGNATURE;
        this.format = MetafileFormat.META_FORMAT_ENHANCED;
        // The remaining values go through their Set methods in this order rather than by direct
        // assignment; imageSignature is a field separate from signature.
        this.SetHeader(header);
        this.SetComment(comment);
        this.SetFormat(format);
        this.SetNumBytes(numBytes);
        this.SetImageSignature(imageSignature);
        this.SetVersion(version);
        this.SetNumRecords(numRecords);
        this.SetNumHandles(numHandles);
        this.SetNumExtents(numExtents);
        this.SetBounds(bounds);
        this.SetFrame(frame);
        // description is the only value set through a property rather than a Set method.
        this.Description = description;
    }

    /// <summary>
    /// Every field is copied directly, so no Set method or Description setter runs for a copy and
    /// it keeps the stored values exactly.
    /// </summary>
    protected EnhancedMetafileHeader(EnhancedMetafileHeader other) : base(other) {
        this.header = other.header;
        this.comment = other.comment;
        this.signature = other.signature;
        this.format = other.format;
        this.numBytes = other.numBytes;
        this.imageSignature = other.imageSignature;
        this.version = other.version;
        this.numRecords = other.numRecords;
        this.numHandles = other.numHandles;
        this.numExtents = other.numExtents;
        this.bounds = other.bounds;
        this.frame = other.frame;
        this.description = other.description;
    }

    /// <inheritdoc cref="object.ToString"/>
    public override string ToString() {
        // Two resource strings open the text, PrintMembers adds the members, and a space goes
        // before the closing brace only when PrintMembers returns true.
        var stringBuilder = new System.Text.StringBuilder(ResourceStrings.GetString(119525176));

        stringBuilder.Append(ResourceStrings.GetString(119523851));
        if (PrintMembers(stringBuilder)) stringBuilder.Append(' ');

        stringBuilder.Append('}');

        return stringBuilder.ToString();
    }

    /// <summary>
    /// Determines whether the specified objects are not equal.
    /// </summary>
    public static bool operator !=(EnhancedMetafileHeader left, EnhancedMetafileHeader right) {
        // Always the negation of ==.
        return !(left == right);
    }

    /// <summary>
    /// Determines whether the specified objects are equal.
    /// </summary>
    public static bool operator ==(EnhancedMetafileHeader left, EnhancedMetafileHeader right) {
        // Two nulls or the same instance give true; a null left with a non-null right gives false;
        // otherwise the typed Equals decides.
        return ReferenceEquals(left, right) || (left is not null && left.Equals(right));
    }

    /// <inheritdoc/>
    public override int GetHashCode() {
        // Folds the base hash and all thirteen fields by multiply-then-add, in the order Equals
        // compares them.
        var hashCode = base.GetHashCode();

        hashCode = (hashCode * -1521134295) + System.Collections.Generic.EqualityComparer<DataBlock>.Default.GetHashCode(this.header);
        hashCode = (hashCode * -1521134295) + System.Collections.Generic.EqualityComparer<DataBlock>.Default.GetHashCode(this.comment);
        hashCode = (hashCode * -1521134295) + System.Collections.Generic.EqualityComparer<EmfSignature>.Default.GetHashCode(this.signature);
        hashCode = (hashCode * -1521134295) + System.Collections.Generic.EqualityComparer<MetafileFormat>.Default.GetHashCode(this.format);
        hashCode = (hashCode * -1521134295) + System.Collections.Generic.EqualityComparer<uint>.Default.GetHashCode(this.numBytes);
        hashCode = (hashCode * -1521134295) + System.Collections.Generic.EqualityComparer<uint>.Default.GetHashCode(this.imageSignature);
        hashCode = (hashCode * -1521134295) + System.Collections.Generic.EqualityComparer<ushort>.Default.GetHashCode(this.version);
        hashCode = (hashCode * -1521134295) + System.Collections.Generic.EqualityComparer<uint>.Default.GetHashCode(this.numRecords);
        hashCode = (hashCode * -1521134295) + System.Collections.Generic.EqualityComparer<uint>.Default.GetHashCode(this.numHandles);
        hashCode = (hashCode * -1521134295) + System.Collections.Generic.EqualityComparer<uint>.Default.GetHashCode(this.numExtents);
        hashCode = (hashCode * -1521134295) + System.Collections.Generic.EqualityComparer<IntRect>.Default.GetHashCode(this.bounds);
        hashCode = (hashCode * -1521134295) + System.Collections.Generic.EqualityComparer<IntRect>.Default.GetHashCode(this.frame);
        // EqualityComparer<string?>.Default returns 0 for a null description rather than throwing.
        hashCode = (hashCode * -1521134295) + System.Collections.Generic.EqualityComparer<string?>.Default.GetHashCode(this.description);

        return hashCode;
    }

    /// <inheritdoc/>
    public override bool Equals(object? other) {
        // A non-header object becomes null before reaching the typed overload.
        return this.Equals(other as EnhancedMetafileHeader);
    }

    /// <inheritdoc/>
    public sealed override bool Equals(DrawableBase? other) {
        // Sealed, so derived headers can't change this route; another DrawableBase type reaches
        // the typed overload as null.
        return this.Equals((object?)other);
    }

    /// <summary>
    /// Determines whether this <see cref="EnhancedMetafileHeader"/> is equal to another <see cref="EnhancedMetafileHeader"/>.
    /// </summary>
    /// <param name="other">The instance to compare with this one.</param>
    /// <returns><see langword="true"/> if the instances are equal; otherwise, <see langword="false"/>.</returns>
    public virtual bool Equals(EnhancedMetafileHeader? other) {
        // Virtual so a derived header can add fields; an override that doesn't call this one loses
        // these checks. other's fields are read only after base.Equals(other) returns true, and
        // description is compared by ordinal string content.
        return ReferenceEquals(this, other) || (base.Equals(other) &&
                                                System.Collections.Generic.EqualityComparer<DataBlock>.Default.Equals(this.header, other.header) &&
                                                System.Collections.Generic.EqualityComparer<DataBlock>.Default.Equals(this.comment, other.comment) &&
                                                System.Collections.Generic.EqualityComparer<EmfSignature>.Default.Equals(this.signature, other.signature) &&
                                                System.Collections.Generic.EqualityComparer<MetafileFormat>.Default.Equals(this.format, other.format) &&
                                                System.Collections.Generic.EqualityComparer<uint>.Default.Equals(this.numBytes, other.numBytes) &&
                                                System.Collections.Generic.EqualityComparer<uint>.Default.Equals(this.imageSignature, other.imageSignature) &&
                                                System.Collections.Generic.EqualityComparer<ushort>.Default.Equals(this.version, other.version) &&
                                                System.Collections.Generic.EqualityComparer<uint>.Default.Equals(this.numRecords, other.numRecords) &&
                                                System.Collections.Generic.EqualityComparer<uint>.Default.Equals(this.numHandles, other.numHandles) &&
                                                System.Collections.Generic.EqualityComparer<uint>.Default.Equals(this.numExtents, other.numExtents) &&
                                                System.Collections.Generic.EqualityComparer<IntRect>.Default.Equals(this.bounds, other.bounds) &&
                                                System.Collections.Generic.EqualityComparer<IntRect>.Default.Equals(this.frame, other.frame) &&
                                                System.Collections.Generic.EqualityComparer<string?>.Default.Equals(this.description, other.description));
    }
}
