/*
 * Fills Table for inputs 0..xs. Up to floor(c0·xs) it uses a linear segment, round(c1·xe·i/xs);
 * beyond that it uses a power curve, round(ramda·xe·(i/xs)^alpha − beta·xe). Every entry is then
 * shifted down by shift.
 */
using System;

internal sealed class CurveLookupTable : CurveBase
{
	protected internal CurveLookupTable(int xs, int xe, double c0, double c1, double ramda, double alpha, double beta)
		: base(xs + 1, xe)
	{
		int i = -1;
		double delta = 1.0d / xs; //Initializes value of delta.
		int st1 = (int)Math.Floor(c0 * xs);    //First point over the limit
		c1 *= xe;
		// With xe = 255, shift is 128, which centres the table values around zero.
		int shift = (xe + 1) / 2; //Shift width
		for (i = 0; i <= st1; i++)
			this.Table[i] = (int)Math.Floor(c1 * (i * delta) + 0.5) - shift;

		ramda *= xe;
		beta *= xe;
		for (; i <= xs; i++)
			this.Table[i] = (int)Math.Floor(ramda * Math.Pow(i * delta, alpha) - beta + 0.5) - shift;
	}

	public static CurveLookupTable Create(int xs, int xe, double c0, double c1, double ramda, double alpha, double beta)
	{
		return new CurveLookupTable(xs, xe, c0, c1, ramda, alpha, beta);
	}

	public override String ToString()
	{
		System.Text.StringBuilder buf = new System.Text.StringBuilder(ResourceStrings.GetString(-1865170255));
		return buf.Append(']').ToString();
	}
}
