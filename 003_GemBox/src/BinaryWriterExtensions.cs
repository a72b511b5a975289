/*
 * Lets any IBinaryRecord be written through a BinaryWriter by calling its WriteTo.
 */
using System.IO;

internal static class BinaryWriterExtensions
{
public static void Serialize<T>(this BinaryWriter writer, T value)where
T:IBinaryRecord
{
value.WriteTo(writer);
}
}
