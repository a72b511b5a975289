/// <summary>
/// ICC tag element that holds a float array. Two elements are equal when their element base data
/// and array contents match.
/// </summary>
internal sealed class Fixed16Array : ElementBase, System.IEquatable<Fixed16Array>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly float[] values;

    public Fixed16Array(float[] values)
        : this(values, CurveKind.Unknown)
    {
    }

    public Fixed16Array(float[] values, CurveKind kind)
        : base(IccTagType.S15Fixed16Array, kind)
    {
        // A null array throws ArgumentNullException. The array is stored by reference, so if the
        // caller later changes it, this element's equality and hash change too.
        this.values = values ?? throw new System.ArgumentNullException(ResourceStrings.ResolveString(1898408604));
    }

    public float[] Values()
    {
        return values;
    }

    public override bool Equals(ElementBase other)
    {
        if (other is Fixed16Array parameter)
        {
            return Equals(parameter);
        }
        return false;
    }

    public bool Equals(Fixed16Array other)
    {
        if (other == null)
        {
            return false;
        }
        if (object.ReferenceEquals(this, other))
        {
            return true;
        }
        // SequenceEqual needs the same length and the same elements in the same order, and the
        // base element comparison must also succeed.
        if (base.Equals((ElementBase)other) && System.MemoryExtensions.SequenceEqual<float>(System.MemoryExtensions.AsSpan(Values()), other.Values()))
        {
            return true;
        }
        return false;
    }

    public override bool Equals(object obj)
    {
        // Any object that is not a Fixed16Array, null included, compares unequal.
        if (obj is Fixed16Array parameter)
        {
            return Equals(parameter);
        }
        return false;
    }

    public override int GetHashCode()
    {
        // The hash uses the array contents, so two arrays equal by value hash the same.
        System.HashCode hash = new System.HashCode();
        hash.Add(ihc());
        foreach (float value in Values())
        {
            hash.Add(value);
        }
        return hash.ToHashCode();
    }
}
