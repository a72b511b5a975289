/// <summary>
/// Bit order for decoding, stored as a ushort: 1 is most significant bit first and 2 is least
/// significant bit first.
/// </summary>
internal enum DecoderSettings : ushort
{
	MostSignificantBitFirst = 1,
	LeastSignificantBitFirst
}
