internal sealed partial class ArrayEqualityComparer<T0>
{
    /// <summary>
    /// Hashes the elements with the default equality for T0, matching Equals; a null array gives 0.
    /// </summary>
    public int GetHashCode(T0[] array)
    {
        if (array == null)
        {
            return 0;
        }

        var hash = new global::System.HashCode();
        foreach (T0 item in array)
        {
            hash.Add(item);
        }

        return hash.ToHashCode();
    }
}
