/*
 * Fills the base table fhx with b bytes by linearly sampling a's scu curve points across the
 * table, multiplying each by c and rounding.
 */
using System;

#region ColorCurveTable

internal sealed class ColorCurveTable : ColorLookupBase
{
	#region Constructors

	public ColorCurveTable(DescriptorBox a, int b, byte c) : base(a, b, c)
	{
		// Step between table entries in curve positions; e.g. scu = 5, b = 9 gives 0.5, so entry 3
		// sits at 1.5 and averages points 1 and 2.
		double frameIdx = (double)(a.scu - 1) / (double)(b - 1);

		for (int i = 0; i < b; i++)
		{
			double frameStep = i * frameIdx;
			double frameFloor = Math.Floor(frameStep);
			int frameFloorI = (int)frameFloor;
			int frameCeilI = (int)Math.Ceiling(frameStep);

			double value;

			if (frameFloorI == frameCeilI)
			{
				value = DescriptorBox.sde(a.sdh(frameFloorI));
			}
			else
			{
				double f02 = DescriptorBox.sde(a.sdh(frameFloorI));
				double t23 = DescriptorBox.sde(a.sdh(frameCeilI));
				value = f02 + (t23 - f02) * (frameStep - frameFloor);
			}

			// Denormalize to byte range and round to nearest.
			fhx[i] = (byte)Math.Floor(value * c + 0.5);
		}
	}

	#endregion
}

#endregion
