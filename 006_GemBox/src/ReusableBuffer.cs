/// <summary>
/// Lends one shared array while it is free and large enough, and a fresh untracked array otherwise.
/// Return frees the shared array only when that exact instance comes back.
/// </summary>
internal sealed class ReusableBuffer<T0>(int initialCapacity)
{
    private readonly T0[] values = new T0[initialCapacity];
    private bool isRented;

    public T0[] Rent(int requiredCapacity)
    {
        if (requiredCapacity <= this.values.Length && !this.isRented)
        {
            this.isRented = true;
            return this.values;
        }

        return new T0[requiredCapacity];
    }

    public void Return(T0[] returnedValues)
    {
        if (returnedValues == this.values)
            this.isRented = false;
    }
}
