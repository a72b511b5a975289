/// <summary>
/// Class <c>ArrayEqualityComparer</c> is an array comparer.
/// </summary>
/// <typeparam name="T">The array type.</typeparam>
internal sealed partial class ArrayEqualityComparer<T> : global::System.Collections.Generic.IEqualityComparer<T[]>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ArrayEqualityComparer{T}" /> class.
    /// </summary>
    public ArrayEqualityComparer()
    {
    }

    /// <summary>
    /// Determines whether the specified objects are equal.
    /// </summary>
    /// <param name="first">The first object of type <c>T</c> to compare.</param>
    /// <param name="second">The second object of type <c>T</c> to compare.</param>
    /// <returns><c>true</c> if the specified objects are equal; otherwise, <c>false</c>.</returns>
    public bool Equals(T[] first, T[] second)
    {
        if (first == null || second == null)
        {
            return first == second;
        }

        // Elements are compared with the default equality for T, so nested arrays compare by
        // reference.
        return global::System.Linq.Enumerable.SequenceEqual(first, second);
    }
}
