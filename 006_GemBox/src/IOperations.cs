/// <summary>
/// Index based operations.
/// </summary>
internal interface IOperations : IEquatableStructure
{
    int ComputeIndex(int value);

    /// <summary>
    /// Union and Intersect each take a header and an index and return an ImageHeaderBase.
    /// </summary>
    ImageHeaderBase Union(ImageHeaderBase header, int index);

    ImageHeaderBase Intersect(ImageHeaderBase header, int index);

    void Reset();

    bool IsSet(int index);
}
