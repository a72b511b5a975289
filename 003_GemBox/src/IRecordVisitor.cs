
internal interface IRecordVisitor : IStreamSerializable
{
    void Visit(StreamProfileReader reader);
}
