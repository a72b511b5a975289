using System;
using System.Diagnostics;

internal sealed class Fixed16Array : BaseKey, IEquatable<Fixed16Array>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly float[] items;

    /// <summary>
    /// Initializes a new instance of the <see cref="Fixed16Array"/> class
    /// with the specified values.
    /// </summary>
    /// <param name="values">
    /// The <see cref="float"/> values of the fixed point array.
    /// </param>
    /// <exception cref="ArgumentNullException">
    /// The parameter <paramref name="values"/> is <see langword="null"/>.
    /// </exception>
    public Fixed16Array(float[] values) : this(values, DateTimeSource.Unknown) { }

    public Fixed16Array(float[] values, DateTimeSource source) : base(ValueKind.U16Fixed16Array, source)
    {
        // The array is stored as given, not copied, so later changes by the caller show through
        // Values and equality.
        items = values ?? throw new ArgumentNullException(StringResources.GetString(1104303323));
    }

    public float[] Values()
    {
        return items;
    }

    public override bool Equals(BaseKey other)
    {
        return other is Fixed16Array array && Equals(array);
    }

    public bool Equals(Fixed16Array other)
    {
        if (other is null)
            return false;

        if (ReferenceEquals(this, other))
            return true;

        // Equal only when the base parts match and the values match element by element, in order.
        return base.Equals(other)
            && Values().AsSpan().SequenceEqual(other.Values());
    }

    public override bool Equals(object obj)
    {
        return obj is Fixed16Array array && Equals(array);
    }

    public override int GetHashCode()
    {
        // The values are hashed by content, as Equals compares them.
        HashCode hash = new HashCode();
        hash.Add(amcu());
        foreach (float value in Values())
        {
            hash.Add(value);
        }
        return hash.ToHashCode();
    }
}
