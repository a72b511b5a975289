internal sealed partial class KeyedList : DrawableBase {
    /// <summary>
    /// Stores data, key and the caller's items list object as given, with no checks; the private
    /// constructor means instances come only from code inside this class.
    /// </summary>
    private KeyedList(GraphicsContext context, uint id, DataBlock data, uint key, System.Collections.Generic.IReadOnlyList<ListItem> items) : base(context, id) {
        this.data = data;
        this.key = key;
        this.items = items;
    }

    /// <summary>
    /// Runs base(other) first, then shares other's data and items rather than copying them.
    /// </summary>
    protected KeyedList(KeyedList other) : base(other) {
        this.data = other.data;
        this.key = other.key;
        this.items = other.items;
    }

    /// <inheritdoc cref="object.ToString"/>
    public override string ToString() {
        // The text is built from two resource strings and the PrintMembers output, with a space
        // before the closing brace only when PrintMembers returns true.
        var stringBuilder = new System.Text.StringBuilder(ResourceStrings.GetString(119523227));

        stringBuilder.Append(ResourceStrings.GetString(119523851));
        if (PrintMembers(stringBuilder)) stringBuilder.Append(' ');

        stringBuilder.Append('}');

        return stringBuilder.ToString();
    }

    /// <summary>
    /// Determines whether the specified objects are not equal.
    /// </summary>
    public static bool operator !=(KeyedList left, KeyedList right) {
        return !(left == right);
    }

    /// <summary>
    /// Determines whether the specified objects are equal.
    /// </summary>
    public static bool operator ==(KeyedList left, KeyedList right) {
        // Two nulls or the same instance give true, a null left gives false, otherwise the typed
        // Equals decides.
        return ReferenceEquals(left, right) || (left is not null && left.Equals(right));
    }

    /// <inheritdoc/>
    public override int GetHashCode() {
        // Folds in data, key and items after the base hash, in the order Equals checks them.
        var hashCode = base.GetHashCode();

        hashCode = (hashCode * -1521134295) + System.Collections.Generic.EqualityComparer<DataBlock>.Default.GetHashCode(this.data);
        hashCode = (hashCode * -1521134295) + System.Collections.Generic.EqualityComparer<uint>.Default.GetHashCode(this.key);
        // items hash by the list object's own GetHashCode, which is identity unless its concrete
        // type overrides it.
        hashCode = (hashCode * -1521134295) + System.Collections.Generic.EqualityComparer<System.Collections.Generic.IReadOnlyList<ListItem>>.Default.GetHashCode(this.items);

        return hashCode;
    }

    /// <inheritdoc/>
    public override bool Equals(object? other) {
        return this.Equals(other as KeyedList);
    }

    /// <inheritdoc/>
    public sealed override bool Equals(DrawableBase? other) {
        // Another DrawableBase type reaches the typed overload as null.
        return this.Equals((object?)other);
    }

    /// <summary>
    /// Determines whether this <see cref="KeyedList"/> is equal to another <see cref="KeyedList"/>.
    /// </summary>
    /// <param name="other">The instance to compare with this one.</param>
    /// <returns><see langword="true"/> if the instances are equal; otherwise, <see langword="false"/>.</returns>
    public bool Equals(KeyedList? other) {
        // The fields of other are read only after base.Equals(other) returns true; two item lists
        // match only when their objects are equal by their own Equals.
        return ReferenceEquals(this, other) || (base.Equals(other) &&
                                                System.Collections.Generic.EqualityComparer<DataBlock>.Default.Equals(this.data, other.data) &&
                                                System.Collections.Generic.EqualityComparer<uint>.Default.Equals(this.key, other.key) &&
                                                System.Collections.Generic.EqualityComparer<System.Collections.Generic.IReadOnlyList<ListItem>>.Default.Equals(this.items, other.items));
    }
}
