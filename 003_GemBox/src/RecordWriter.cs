/*
 * Copies a tagged value and writes its type as a uint32 followed by the encoded value.
 */
using System.IO;

#pragma warning disable 612, 618
internal class RecordWriter : TaggedValue
{
	public RecordWriter()
	{
	}
	public RecordWriter(TaggedValue source)
	{
		SetId(source.GetId());
		SetErrorCode(source.GetErrorCode());
		SetPayload(source.GetPayload());
	}
	/// <summary>
	/// With code page 1200, type 30 is written as 31. The result is the sum of the counts from both
	/// writes.
	/// </summary>
	public int WriteBody(Stream stream, int codePage)
	{
		var type = GetErrorCode();
		if (codePage == 1200 && type == 30)
			type = 31;
		return
			StreamWriterHelper.WriteUInt32Checked(stream, (uint)type) +
			ValueCodec.WriteValue(stream, type, GetPayload(), codePage);
	}
}
#pragma warning restore 612, 618
