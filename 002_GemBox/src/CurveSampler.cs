/*
 * Resamples the table's entries, as unit fractions, at hany evenly spaced positions using linear
 * interpolation, then scales each by negyzet and rounds it into base values.
 */
using System;

internal sealed class CurveSampler : LookupTable {
	public CurveSampler(GlyphIndexTable table, int hany, int negyzet) : base(table, hany, negyzet) {
		double s = (double) (table.size - 1) / (double) (hany - 1);
		for (int i = 0; i < hany; i++) {
			double p = (double) i * s;
			double ag_floor = Math.Floor(p);
			int ag_alsoIndex = (int) (ag_floor);
			int ag_felsoIndex = (int) Math.Ceiling(p);

			double t;
			if (ag_alsoIndex == ag_felsoIndex) {
				t = GlyphIndexTable.ToUnitFraction(table.GetEntry(ag_alsoIndex));
			} else {
				double ag_also = GlyphIndexTable.ToUnitFraction(table.GetEntry(ag_alsoIndex));
				double ag_felso = GlyphIndexTable.ToUnitFraction(table.GetEntry(ag_felsoIndex));
				// With table.size 3 and hany 5, s is 0.5, so i = 1 gives p = 0.5 and t lies
				// halfway between entries 0 and 1.
				t = ag_also + ((ag_felso - ag_also) * (p - ag_floor));
			}
			base.values[i] = (global::System.Int32) Math.Floor(t * negyzet + 0.5);
		}
	}
}
