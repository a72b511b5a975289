/*
 * A record with type code 4 that wraps a ContentData. Reading and writing go straight through the
 * inner value, and AsRecord casts it to Brush4.
 */
using System.IO;

internal sealed record WrappedValue(ContentData Inner) : SerializableRecord
{
	public override uint TypeCode => 4u;

	public static WrappedValue Read(Stream stream) => new(ContentData.Read(stream));

	public override Brush4 AsRecord() => (Brush4)Inner;

	public override void Write(Stream outputStream) => Inner.Write(outputStream);
}
