/// <summary>
/// Represents a named color key.
/// </summary>
internal readonly struct NamedColorKey : System.IEquatable<NamedColorKey>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly string name;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly ushort[] firstTriple;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly ushort[] secondTriple;

    /// <summary>
    /// Initializes a new instance of the <see cref="NamedColorKey"/> struct with the specified parameters.
    /// </summary>
    /// <param name="name">The name.</param>
    /// <param name="firstTriple">The first three values.</param>
    /// <param name="secondTriple">The second values.</param>
    public NamedColorKey(string name, ushort[] firstTriple, ushort[] secondTriple)
    {
        global::Guard2.RequireNotNull(name, ResourceStrings.ResolveString(1898439842));
        global::Guard2.RequireNotNull(firstTriple, ResourceStrings.ResolveString(1898409651));
        // Only the first array must have three items; secondTriple is neither null-checked nor
        // length-checked.
        global::Guard2.RequireTrue(firstTriple.Length == 3, ResourceStrings.ResolveString(1898409651), ResourceStrings.ResolveString(1898409688));
        this.name = name;
        this.firstTriple = firstTriple;
        // The arrays are stored by reference. Changing their items later changes the results of
        // Equals and GetHashCode, so a key used in a hash table must not be mutated.
        this.secondTriple = secondTriple;
    }

    /// <summary>
    /// Gets the name.
    /// </summary>
    public string GetName()
    {
        return name;
    }

    /// <summary>
    /// Gets the first values.
    /// </summary>
    public ushort[] GetFirstTriple()
    {
        return firstTriple;
    }

    /// <summary>
    /// Gets the second values.
    /// </summary>
    public ushort[] GetSecondTriple()
    {
        return secondTriple;
    }

    public static bool operator ==(NamedColorKey left, NamedColorKey right)
    {
        // Both operators go through the typed Equals and share its behaviour on a null name.
        return left.Equals(right);
    }

    public static bool operator !=(NamedColorKey left, NamedColorKey right)
    {
        return !left.Equals(right);
    }

    /// <inheritdoc />
    public override bool Equals(object? obj)
    {
        if (obj is NamedColorKey other)
        {
            return Equals(other);
        }
        return false;
    }

    /// <inheritdoc/>
    public bool Equals(NamedColorKey other)
    {
        // Names compare ordinally and case-sensitively, and the arrays compare item by item. A
        // null secondTriple becomes an empty span, so it equals an empty array. On
        // default(NamedColorKey) the name is null, and this throws NullReferenceException.
        return GetName().Equals(other.GetName()) &&
            System.MemoryExtensions.SequenceEqual(System.MemoryExtensions.AsSpan(GetFirstTriple()), other.GetFirstTriple()) &&
            System.MemoryExtensions.SequenceEqual(System.MemoryExtensions.AsSpan(GetSecondTriple()), other.GetSecondTriple());
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        // Hashes the name and then every item of both arrays, the same data Equals compares, so
        // equal keys get equal hashes.
        var hash = new System.HashCode();
        hash.Add(GetName());
        foreach (ushort value in System.MemoryExtensions.AsSpan(GetFirstTriple()))
        {
            hash.Add(value);
        }
        foreach (ushort value in System.MemoryExtensions.AsSpan(GetSecondTriple()))
        {
            hash.Add(value);
        }
        return hash.ToHashCode();
    }

    /// <inheritdoc/>
    public override string ToString()
    {
        // Only the name is returned, so keys that differ only in their values print the same.
        return GetName();
    }
}
