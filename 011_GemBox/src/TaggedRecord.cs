internal abstract partial class TaggedRecord<T0> : cgq<T0> where T0 : TaggedRecord<T0>, new() {
    protected TaggedRecord(kf<ushort> id) {
        nkv = id;
    }

    public virtual ushort TypeCode() {
        return nkw;
    }

    /// <summary>
    /// Returns default (null) when the peeked header does not match this record's expected id, and
    /// reads the body only on a match.
    /// </summary>
    public static T0 Read(System.IO.BinaryReader binaryReader) {
        T0 result = new T0();
        if (!((TaggedRecord<T0>) result).nkv.__n1ecbc5fff6edab385338821f(eaz.afma(binaryReader))) {
            return default(T0);
        }

        ((dgu) result).__nbe6f7a33ea8e6ae60b008a60(binaryReader);
        return result;
    }

    /// <summary>
    /// Layout is a 16-bit type code followed by the body; subclasses with a size field override
    /// this.
    /// </summary>
    public override void Deserialize(System.IO.BinaryReader binaryReader) {
        __n6086cb42fe7fe270780b245a(binaryReader.ReadUInt16());
        ReadBody(binaryReader);
    }

    public override void Serialize(System.IO.BinaryWriter binaryWriter) {
        binaryWriter.Write(TypeCode());
        WriteBody(binaryWriter);
    }

    protected virtual void ReadBody(System.IO.BinaryReader binaryReader) {
    }

    protected virtual void WriteBody(System.IO.BinaryWriter binaryWriter) {
    }
}
