/// <summary>
/// Extension that lets a BinaryWriter hand itself to an IBinaryEntry item's own method.
/// </summary>
internal static class BinaryWriterExtensions
{
	public static void WriteItem<T>(this System.IO.BinaryWriter writer, T item) where T : IBinaryEntry
	{
		item.__nd4e97f000d0a79a4b0a48f39(writer);
	}
}
