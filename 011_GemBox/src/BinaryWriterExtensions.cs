/*
 * Writes any IBinarySerializable value by passing this writer to its SerializeImpl method.
 */
using System.IO;

internal static class BinaryWriterExtensions
{
    #region Public Methods

    public static void WriteSerializable<T>(this BinaryWriter writer, T x)
        where T : IBinarySerializable
    {
        x.SerializeImpl(writer);
    }

    #endregion
}
