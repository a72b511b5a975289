internal abstract partial class TypedBase<T> : CloneableBase<T> where T : TypedBase<T>, new()
{
	/// <summary>
	/// Decides from the peeked 16-bit value whether the stream holds this type.
	/// </summary>
	private readonly FieldDescriptor<ushort> descriptor;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private ushort typeValue;

	protected TypedBase(FieldDescriptor<ushort> descriptor)
	{
		this.descriptor = descriptor;
	}

	public virtual ushort GetTypeValue()
	{
		return typeValue;
	}

	public static T Read(ExtendedBinaryReader reader)
	{
		T value = new T();
		// The type value is peeked, not consumed, so on a mismatch null is returned and the stream
		// position is unchanged.
		if (!value.descriptor.Matches(reader.PeekUInt16()))
		{
			return null;
		}
		((IBinarySerializable)value).ReadFrom(reader);
		return value;
	}

	public override void ReadFrom(ExtendedBinaryReader reader)
	{
		// The 16-bit type value precedes the body, matching WriteTo.
		SetTypeValue(reader.ReadUInt16());
		ReadBody(reader);
	}

	public override void WriteTo(RecordWriter writer)
	{
		// Writes GetTypeValue, so an override changes what is written.
		writer.Write(GetTypeValue());
		WriteBody(writer);
	}

	protected virtual void ReadBody(ExtendedBinaryReader reader)
	{
	}

	protected virtual void WriteBody(RecordWriter writer)
	{
	}
}
