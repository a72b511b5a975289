/// <summary>
/// Sparse map from code point to value. The first 65536 code points use a plane of 256 pages of 256
/// slots, and higher ones use up to 16 more such planes. Every plane and page is allocated on first
/// write, and reading a slot never written returns default(T0).
/// </summary>
internal sealed class SparsePagedArray<T0>
{
    private T0[][]? basePlane;
    private T0[][][]? supplementaryPlanes;

    public SparsePagedArray()
    {
    }

    public T0 this[int character]
    {
        get
        {
            T0[][] pages;
            if (character < 65536)
            {
                pages = basePlane;
            }
            else if (supplementaryPlanes is null)
            {
                return default;
            }
            else
            {
                // The plane index is the high bits minus one, so 0x1F600 uses supplementary plane
                // 0 at offset 0xF600. Code points must stay below 0x110000, the limit of the 16
                // planes.
                pages = supplementaryPlanes[(character >> 16) - 1];
                character &= 65535;
            }

            if (pages is not null)
            {
                // Within a plane the high byte picks the page and the low byte the slot, so 0xF600
                // is page 0xF6, slot 0x00.
                T0[]? page = pages[character >> 8];
                if (page is not null)
                {
                    return page[character & 0xFF];
                }
            }

            return default(T0);
        }
        set
        {
            int index;
            T0[][] pages;
            if (character < 65536)
            {
                T0[][]? plane = basePlane;
                if (plane is null)
                {
                    // The setter allocates planes and pages lazily, so storing one value costs at
                    // most the plane arrays and one 256-slot page.
                    plane = (basePlane = new T0[256][]);
                }

                pages = plane;
            }
            else
            {
                supplementaryPlanes ??= new T0[16][][];
                index = (character >> 16) - 1;
                T0[][][]? planes = supplementaryPlanes;
                int planeIndex = index;
                T0[][]? plane = planes[planeIndex];
                if (plane is null)
                {
                    plane = new T0[256][];
                    planes[planeIndex] = plane;
                }

                pages = plane;
                character &= 65535;
            }

            index = character >> 8;
            (pages[index] ?? (pages[index] = new T0[256]))[character & 0xFF] = value;
        }
    }
}
