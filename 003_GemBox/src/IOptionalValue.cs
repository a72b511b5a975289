
internal interface IOptionalValue
{
    System.Nullable<BitDepth> GetValue();

    bool HasValue();

    ContextType GetOwner();
}
