/// <summary>Operands in a polygon clipping operation.</summary>
internal enum ClipOperand
{
	/// <summary>Subject polygon.</summary>
	Subject,
	/// <summary>Clip polygon.</summary>
	Clip
}
