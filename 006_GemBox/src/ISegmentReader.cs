using System;
using System.Collections.Generic;
using System.IO;
using System.Numerics;

internal interface ISegmentReader
{
	/// <summary>
	/// position is passed by reference and is moved past the segment that was read, so repeated
	/// calls walk forward through the data.
	/// </summary>
	ArraySegment<byte> ReadSegment(ref int position);
}
