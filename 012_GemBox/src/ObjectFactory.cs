/// <summary>
/// Reads a version number at the given position; version 1 goes to beu.rpr with the same position,
/// and any other version gives an EmptyAsset.
/// </summary>
internal static class ObjectFactory
{
    public static Asset Load(BigEndianReader reader, long position, ColorMapperOptions options)
    {
        reader.anfo(position, System.IO.SeekOrigin.Begin);

        var version = reader.anfz();

        if (version == 1)
        {
            // 01. Version-specific: Version 1.
            return beu.rpr(reader, position, options);
        }
        else
        {
            return new EmptyAsset();
        }
    }
}
