
internal interface IRecordNode : XmlPayloadBase<IRecordNode>
{
    DataKind GetKey();

    bool IsLeaf();

    ExifTagId GetParent();

    object GetValue();

    bool TrySetValue(object value);
}
