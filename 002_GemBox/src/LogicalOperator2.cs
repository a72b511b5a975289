/// <summary>
/// Four on/off matching operators plus Unknown, which is the zero default value.
/// </summary>
internal enum LogicalOperator2 : int
{
	[FieldName(null, false)]
	Unknown = 0,
	AllOn = 1,
	AnyOn = 2,
	AnyOff = 3,
	AllOff = 4,
}
