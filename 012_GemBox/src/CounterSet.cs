/// <summary>
/// Scalar counters plus scratch arrays. Reset, CopyFrom and Accumulate touch only the six scalar
/// counters, and ClearTables touches only the arrays. None of them changes mode or shift.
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

    public void SetPixels(long a)
    {
        _pixels = a;
    }

    public long GetSums()
    {
        return _sums;
    }

    public void SetSums(long a)
    {
        _sums = a;
    }

    public long GetMinimums()
    {
        return _minimums;
    }

    public void SetMinimums(long a)
    {
        _minimums = a;
    }

    public long GetMaximums()
    {
        return _maximums;
    }

    public void SetMaximums(long a)
    {
        _maximums = a;
    }

    public long GetBound()
    {
        return _bound;
    }

    public void SetBound(long a)
    {
        _bound = a;
    }

    /// <summary>
    /// The array getters return the live arrays, so callers fill them in place.
    /// </summary>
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

    public void SetMode(int a)
    {
        _mode = a;
    }

    public byte[] GetMask()
    {
        return _mask;
    }

    public int GetShift()
    {
        return _shift;
    }

    public void SetShift(int a)
    {
        _shift = a;
    }

    public uint GetFlags()
    {
        return _flags;
    }

    public void SetFlags(uint a)
    {
        _flags = a;
    }

    public int[,] GetGrid()
    {
        return _grid;
    }

    public void ClearTables()
    {
        System.Array.Clear(GetTable16(), 0, GetTable16().Length);
        System.Array.Clear(GetTable256(), 0, GetTable256().Length);
        System.Array.Clear(GetTable128(), 0, GetTable128().Length);
        System.Array.Clear(GetMask(), 0, GetMask().Length);
        System.Array.Clear(GetGrid(), 0, GetGrid().Length);
    }

    public void Reset()
    {
        SetPixels(0);
        SetSums(0);
        SetMinimums(0);
        SetMaximums(0);
        SetFlags(0);
        SetBound(36028797018963967L);
    }

    public void CopyFrom(CounterSet a)
    {
        SetPixels(a.GetPixels());
        SetSums(a.GetSums());
        SetMinimums(a.GetMinimums());
        SetMaximums(a.GetMaximums());
        SetFlags(a.GetFlags());
        SetBound(a.GetBound());
    }

    /// <summary>
    /// Counters are added and flags are OR-ed together. Bound is summed as well, so accumulating
    /// two reset sets doubles the reset bound.
    /// </summary>
    public void Accumulate(CounterSet a)
    {
        SetPixels(GetPixels() + a.GetPixels());
        SetSums(GetSums() + a.GetSums());
        SetMinimums(GetMinimums() + a.GetMinimums());
        SetMaximums(GetMaximums() + a.GetMaximums());
        SetFlags(GetFlags() | a.GetFlags());
        SetBound(GetBound() + a.GetBound());
    }

    /// <summary>
    /// Example: minimums 2, maximums 3, a 4, pixels 1 and sums 1 give 5 * 4 + 256 * 2 = 532.
    /// </summary>
    public void ComputeBound(int a)
    {
        SetBound((GetMinimums() + GetMaximums()) * a + 256L * (GetPixels() + GetSums()));
    }
}
