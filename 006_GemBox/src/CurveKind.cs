/*
 * Classifies typed data elements by a 32-bit tag value.
 */
#pragma warning disable CA1027  // Mark enums with FlagsAttribute
/// <summary>
/// The uint base allows the full unsigned 32-bit range, and because every value is explicit,
/// declaration order carries no meaning; for example, Lut8 is declared after Lut16 but has the
/// smaller value.
/// </summary>
internal enum CurveKind : uint
{
	/// <summary>
	/// Zero belongs only to Unknown, and a number that matches no member still casts to this type
	/// but is not a defined member.
	/// </summary>
	Unknown = 0,
	Chromaticity = 1667789421,
	ColorantOrder = 1668051567,
	ColorantTable = 1668051572,
	Curve = 1668641398,
	Data = 1684108385,
	DateTime = 1685350765,
	Lut16 = 1835430962,
	Lut8 = 1835430961,
	LutAToB = 1832993312,
	LutBToA = 1833058592,
	Measurement = 1835360627,
	MultiLocalizedUnicode = 1835824483,
	MultiProcessElements = 1836082548,
	NamedColor2 = 1852009522,
	ParametricCurve = 1885434465,
	ProfileSequenceDesc = 1886610801,
	ProfileSequenceIdentifier = 1886611812,
	ResponseCurveSet16 = 1919120178,
	S15Fixed16Array = 1936077618,
	Signature = 1936287520,
	Text = 1952807028,
	U16Fixed16Array = 1969632050,
	UInt16Array = 1969828150,
	UInt32Array = 1969828658,
	UInt64Array = 1969829428,
	UInt8Array = 1969827896,
	ViewingConditions = 1986618743,
	Xyz = 1482250784,
	TextDescription = 1684370275,
	CrdInfo = 1668441193,
	Screening = 1935897198,
	UcrBg = 1650877472,
	DeviceSettings = 1684371059,
	NamedColor = 1852010348
}
