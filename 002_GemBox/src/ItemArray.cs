/// <summary>
/// Reads the given number of DualKeySet items from the reader in order, each built with the same
/// two Sequence arguments.
/// </summary>
sealed class ItemArray
{
    readonly DualKeySet[] items;

    ItemArray(DualKeySet[] a) => items = a;

    public DualKeySet[] GetItems() => items;

    public static ItemArray CreateArray(ByteReader a, int b, Sequence c, Sequence d)
    {
        var e = new DualKeySet[b];

        for (int i = 0; i < e.Length; i++)
            e[i] = new DualKeySet(a, c, d);

        return new ItemArray(e);
    }
}
