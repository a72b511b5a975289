/// <summary>
/// Holds 64-bit counters, a flag word and a bound, plus fixed scratch arrays: 16, 256 and 128
/// shorts, a 16-byte mask and a 2 by 3 int grid. Reset, CopyFrom and Accumulate act only on the
/// counters, flags and bound. The arrays are zeroed only by ClearTables, and _mode and _shift
/// change only through their setters. The array getters return the live arrays, so callers fill
/// them in place.
/// </summary>
internal sealed class CounterSet
{
    private long _pixels;
    private long _sums;
    private long _minimums;
    private long _maximums;
    private long _bound;
    private readonly short[] _table16;
    private readonly short[] _table256;
    private readonly short[] _table128;
    private int _mode;
    private readonly byte[] _mask;
    private int _shift;
    private uint _flags;
    private readonly int[,] _grid;

    public CounterSet()
    {
        _table16 = new short[16];
        _table256 = new short[256];
        _table128 = new short[128];
        _mask = new byte[16];
        _grid = new int[2, 3];
    }

    public long GetPixels()
    {
        return _pixels;
    }

    public void SetPixels(long value)
    {
        _pixels = value;
    }

    public long GetSums()
    {
        return _sums;
    }

    public void SetSums(long value)
    {
        _sums = value;
    }

    public long GetMinimums()
    {
        return _minimums;
    }

    public void SetMinimums(long value)
    {
        _minimums = value;
    }

    public long GetMaximums()
    {
        return _maximums;
    }

    public void SetMaximums(long value)
    {
        _maximums = value;
    }

    public long GetBound()
    {
        return _bound;
    }

    public void SetBound(long value)
    {
        _bound = value;
    }

    public short[] GetTable16()
    {
        return _table16;
    }

    public short[] GetTable256()
    {
        return _table256;
    }

    public short[] GetTable128()
    {
        return _table128;
    }

    public int GetMode()
    {
        return _mode;
    }

    public void SetMode(int value)
    {
        _mode = value;
    }

    public byte[] GetMask()
    {
        return _mask;
    }

    public int GetShift()
    {
        return _shift;
    }

    public void SetShift(int value)
    {
        _shift = value;
    }

    public uint GetFlags()
    {
        return _flags;
    }

    public void SetFlags(uint value)
    {
        _flags = value;
    }

    public int[,] GetGrid()
    {
        return _grid;
    }

    /// <summary>
    /// Zeroes every array in place without reallocating, so references handed out earlier see the
    /// cleared contents.
    /// </summary>
    public void ClearTables()
    {
        System.Array.Clear(GetTable16(), 0, GetTable16().Length);
        System.Array.Clear(GetTable256(), 0, GetTable256().Length);
        System.Array.Clear(GetTable128(), 0, GetTable128().Length);
        System.Array.Clear(GetMask(), 0, GetMask().Length);
        System.Array.Clear(GetGrid(), 0, GetGrid().Length);
    }

    /// <summary>
    /// Counters and flags return to zero, while the bound starts at a large positive constant
    /// rather than zero.
    /// </summary>
    public void Reset()
    {
        SetPixels(0);
        SetSums(0);
        SetMinimums(0);
        SetMaximums(0);
        SetFlags(0);
        SetBound(36028797018963967L);
    }

    /// <summary>
    /// Copies scalar state only; the arrays, mode and shift keep their values, and the two sets
    /// keep separate arrays.
    /// </summary>
    public void CopyFrom(CounterSet other)
    {
        SetPixels(other.GetPixels());
        SetSums(other.GetSums());
        SetMinimums(other.GetMinimums());
        SetMaximums(other.GetMaximums());
        SetFlags(other.GetFlags());
        SetBound(other.GetBound());
    }

    /// <summary>
    /// Counters and bounds are summed and flags are ORed, so a flag set in either operand stays
    /// set.
    /// </summary>
    public void Accumulate(CounterSet other)
    {
        SetPixels(GetPixels() + other.GetPixels());
        SetSums(GetSums() + other.GetSums());
        SetMinimums(GetMinimums() + other.GetMinimums());
        SetMaximums(GetMaximums() + other.GetMaximums());
        SetFlags(GetFlags() | other.GetFlags());
        SetBound(GetBound() + other.GetBound());
    }

    /// <summary>
    /// Example: minimums 2, maximums 3, weight 4, pixels 1 and sums 1 give 5 * 4 + 256 * 2 = 532.
    /// </summary>
    public void ComputeBound(int weight)
    {
        // The 256L literal keeps the product in long arithmetic; weight scales only the
        // minimums-plus-maximums term.
        SetBound((GetMinimums() + GetMaximums()) * weight + 256L * (GetPixels() + GetSums()));
    }
}
