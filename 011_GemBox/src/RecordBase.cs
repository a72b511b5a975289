internal abstract partial class RecordBase<T0> : CompositeBase<T0> where T0 : RecordBase<T0>, new() {
    protected RecordBase(FieldDescriptors<ushort> key) {
        typeKey = key;
    }

    public virtual ushort GetRecordId() {
        return recordId;
    }

    /// <summary>
    /// Peeks the next record type and builds a record only when this type's key matches it.
    /// Otherwise it returns default (null) without calling ReadFrom, leaving the stream to the
    /// caller.
    /// </summary>
    public static T0 ReadIfMatch(DataReader reader) {
        T0 record = System.Activator.CreateInstance<T0>();
        if (!((RecordBase<T0>)(object)record).typeKey.Matches(reader.PeekRecordType())) {
            return default(T0);
        }
        ((ISerializable)(object)record).ReadFrom(reader);
        return record;
    }

    /// <summary>
    /// The 16-bit record id is read before the subclass content, matching Serialize, which writes
    /// the id first.
    /// </summary>
    public override void ReadFrom(DataReader reader) {
        SetRecordId(reader.ReadUInt16());
        ReadContent(reader);
    }

    public override void Serialize(DataWriter writer) {
        writer.Write(GetRecordId());
        WriteContent(writer);
    }

    protected virtual void ReadContent(DataReader reader) {
    }

    protected virtual void WriteContent(DataWriter writer) {
    }
}
