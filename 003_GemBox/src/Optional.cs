using System.Diagnostics;

/// <summary>
/// Represents a nullable reference type.
/// </summary>
/// <typeparam name="T">Type of the wrapped value.</typeparam>
internal struct Optional<T>
{
    /// <summary>
    /// Any value, null included, marks the wrapper as having a value; only default(Optional) has
    /// none.
    /// </summary>
    public Optional(T value)
    {
         this.value = value;
        hasValue = true;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly T value;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly bool hasValue;

    /// <summary>
    /// Gets a value that indicates whether the current nullable reference type contains a valid value.
    /// </summary>
    public readonly bool GetHasValue()
    {
        return hasValue;
    }

    /// <summary>
    /// Gets the value of the current nullable reference type if it has a valid value.
    /// </summary>
    public T GetValue()
    {
        return value;
    }

    /// <summary>
    /// Wraps the specified value in a nullable reference type.
    /// </summary>
    /// <param name="value">Value to be wrapped.</param>
    /// <returns>The wrapped value.</returns>
    public static implicit operator Optional<T>(T value)
    {
        return new Optional<T>(value);
    }

    /// <summary>
    /// Unwraps the specified nullable reference type value.
    /// </summary>
    /// <param name="optional">Nullable value to be unwrapped.</param>
    /// <returns>The wrapped value.</returns>
    public static implicit operator T(Optional<T> optional)
    {
        // Unwrapping an empty wrapper yields default(T) without any error.
        return optional.GetValue();
    }
}
