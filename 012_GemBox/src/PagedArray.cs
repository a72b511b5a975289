/// <summary>
/// A sparse array that allocates storage in 256-element leaves on first write. Indices below 65,536
/// use a 256×256 table, and each further block of 65,536 indices uses one of 16 more tables, so the
/// setter accepts 0 through 1,114,111. Reading a slot that was never written returns default.
/// Example: index 70,000 goes to upperPages[0], leaf 17, slot 112.
/// </summary>
internal sealed class PagedArray<T>
{
    private T[][] firstPages;

    private T[][][] upperPages;

    public PagedArray()
    {
    }

    public T this[int index] {
        get {
            T[][] page;
            if (index < 65536)
            {
                page = firstPages;
            }
            else if (upperPages != null)
            {
                page = upperPages[(index >> 16) - 1];
                index &= 0xFFFF;
            }
            else
            {
                return default;
            }
            if (page != null)
            {
                T[] leaf = page[index >> 8];
                if (leaf != null)
                {
                    return leaf[index & 0xFF];
                }
            }
            return default;

        }

        set {
            T[][] page;
            int num;
            if (index < 65536)
            {
                page = firstPages ?? (firstPages = new T[256][]);
            }
            else
            {
                if (upperPages == null)
                {
                    upperPages = new T[16][][];
                }
                num = (index >> 16) - 1;
                page = upperPages[num] ?? (upperPages[num] = new T[256][]);
                index &= 0xFFFF;
            }
            num = index >> 8;
            (page[num] ?? (page[num] = new T[256]))[index & 0xFF] = value;
        }
    }
}
