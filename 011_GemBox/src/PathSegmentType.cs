/// <summary>
/// Byte-backed segment types with values 0, 1 and 3. The value 2 matches no member.
/// </summary>
internal enum PathSegmentType : byte
{
	Start = 0,
	Line = 1,
	Bezier = 3
}
