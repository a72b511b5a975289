/// <summary>
/// Flaggable mapper that slices a byte array into a RecordBlock and converts values to geometry
/// processors.
/// </summary>
internal interface IBinaryMapper : IFlaggable
{
    RecordBlock GetSlice(int offset, int length, byte[] data);

    IGeometryProcessor ConvertValue(object value);
}
