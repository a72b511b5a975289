/// <summary>
/// Storage entry with an empty name that carries the given message and is marked red and invalid.
/// </summary>
internal sealed class InvalidFieldDescriptor : StorageItem
{
	internal InvalidFieldDescriptor(Message invalidXmlMessage)
		: base(string.Empty, invalidXmlMessage)
	{
		SetState(NodeColor.DE_RED);
		SetStatus(StorageType.STGTY_INVALID);
	}
}
