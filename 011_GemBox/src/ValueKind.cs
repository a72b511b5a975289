/// <summary>
/// Kinds of PDF object value; Null is zero and the default.
/// </summary>
internal enum ValueKind
{
	Null = 0,
	Boolean = 1,
	Number = 2,
	Name = 3,
	String = 4,
	Array = 5,
	Dictionary = 6,
	Stream = 7,
	IndirectObject = 8,
}
