internal sealed class PagedArray<IMapping>
{
    private IMapping[][] firstPages;

    private IMapping[][][] upperPages;

    public PagedArray()
    {
    }

    public IMapping this[int index] {
        get {
            IMapping[][] page;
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
                IMapping[] leaf = page[index >> 8];
                if (leaf != null)
                {
                    return leaf[index & 0xFF];
                }
            }
            return default;

        }

        set {
            IMapping[][] page;
            int num;
            if (index < 65536)
            {
                page = firstPages ?? (firstPages = new IMapping[256][]);
            }
            else
            {
                if (upperPages == null)
                {
                    upperPages = new IMapping[16][][];
                }
                num = (index >> 16) - 1;
                page = upperPages[num] ?? (upperPages[num] = new IMapping[256][]);
                index &= 0xFFFF;
            }
            num = index >> 8;
            (page[num] ?? (page[num] = new IMapping[256]))[index & 0xFF] = value;
        }
    }
}
