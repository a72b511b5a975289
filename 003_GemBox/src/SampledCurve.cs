/*
 * Resamples a curve into count evenly spaced floats, using curve.baus - 1 as the last index and
 * interpolating linearly between neighbouring points. Example: baus 5 and count 4 give a step of
 * 4/3, so sample 1 lies a third of the way from point 1 to point 2.
 */
using System;
using System.Text;

internal sealed class SampledCurve : LookupTable2 {
	public SampledCurve(Curve curve, int count) : base(curve, count) {
		double xStep = (double)(curve.baus - 1) / (double)(count - 1);
		for (int i = 0; i < count; i++) {
			double d = i * xStep;

			double x0 = Math.Floor(d);
			var n = (int)x0;
			var n0 = (int)Math.Ceiling(d);

			if (n == n0)
				bylb[i] = (float)Curve.bauu(curve.baux(n));
			else {
				double min = Curve.bauu(curve.baux(n));
				double max = Curve.bauu(curve.baux(n0));
				bylb[i] = (float)(min + (max - min) * (d - x0));
			}
		}
	}

	public override string ToString() => new StringBuilder(StringTable.GetLabel(-535564580)).Append(StringTable.GetLabel(-535563880) + bylb.Length.ToString()).Append(']').ToString();
}
