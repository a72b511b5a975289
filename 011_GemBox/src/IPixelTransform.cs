/// <summary>
/// Sample and stride access by index and coordinates, plus an x/y range check.
/// </summary>
internal interface IPixelTransform : IGlyphSource, IMathOperations
{
    epy Apply(int index, epy stream);
    int GetSample(int index, int x, int y);
    int GetStride(int index, int x, int y);
    bool IsInRange(int x, int y);
}
