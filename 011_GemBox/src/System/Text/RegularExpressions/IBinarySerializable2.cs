internal interface IBinarySerializable2
{
    void Read(global::System.IO.BinaryReader p0);
    void Write(global::System.IO.BinaryWriter p0);
    string GetName();
    void Attach(RecordVisitor p0);
}
