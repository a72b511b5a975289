/// <summary>
/// Class <c>ArrayEqualityComparer</c> is an array comparer.
/// </summary>
/// <typeparam name="T0">The array type.</typeparam>
internal sealed partial class ArrayEqualityComparer<T0> : global::System.Collections.Generic.IEqualityComparer<T0[]>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ArrayEqualityComparer{T0}" /> class.
    /// </summary>
    public ArrayEqualityComparer()
    {
    }

    /// <summary>
    /// Determines whether the specified objects are equal.
    /// </summary>
    /// <param name="first">The first object of type <c>T0</c> to compare.</param>
    /// <param name="second">The second object of type <c>T0</c> to compare.</param>
    /// <returns><c>true</c> if the specified objects are equal; otherwise, <c>false</c>.</returns>
    public bool Equals(T0[] first, T0[] second)
    {
        if (first == null || second == null)
        {
            return first == second;
        }

        // Elements are compared with the default equality for T0, so nested arrays compare by
        // reference.
        return global::System.Linq.Enumerable.SequenceEqual(first, second);
    }
}
