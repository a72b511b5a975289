/// <summary>
/// Copyable element reference that exposes its anchor, validity, code base and raw value, and
/// matches values.
/// </summary>
internal interface ElementRef : CopyableValue<ElementRef>
{
	DataTypeCode GetAnchor();

	bool IsValid();

	CodeBase GetCodeBase();

	object GetRawValue();

	bool MatchesValue(object value);
}
