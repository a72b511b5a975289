internal sealed partial class ArrayEqualityComparer<T>
{
    /// <summary>
    /// Hashes the elements with the default equality for T, matching Equals; a null array gives 0.
    /// </summary>
    public int GetHashCode(T[] array)
    {
        if (array == null)
        {
            return 0;
        }

        var hash = new global::System.HashCode();
        foreach (T item in array)
        {
            hash.Add(item);
        }

        return hash.ToHashCode();
    }
}
