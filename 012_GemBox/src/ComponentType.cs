/// <summary>
/// Component storage types; Float is zero, so default(ComponentType) is Float.
/// </summary>
internal enum ComponentType : int
{
    Float = 0,
    UInt8 = 1,
    UInt16 = 2,
}
