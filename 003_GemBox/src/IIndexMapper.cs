
internal interface IIndexMapper : ICellReference, ICounterSet
{
    int MapIndex(int index);

    int MapPair(int first, int second);

    AffineMatrix2 MapItem(int index, AffineMatrix2 matrix);

    AffineMatrix2 MapItemInverse(int index, AffineMatrix2 matrix);
}
