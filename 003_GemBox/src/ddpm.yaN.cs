/*
 * Keeps a running count, mean and sum of squared deviations of numeric and boolean cells, one
 * value at a time. Separate instances can be merged into one.
 */
using System;

internal sealed class RunningStatistics : INodeLink
{
	private uint count;
	private double mean;
	private double sumSquares;

	public RunningStatistics()
	{
	}

	public object Variance()
	{
		// This is the sample variance, dividing by count minus one, so fewer than two values give
		// NaN.
		return this.count < 2 ? double.NaN : this.sumSquares / (this.count - 1);
	}
	
	public uint Count()
	{
		return this.count;
	}

	public void Add(WorksheetItem help)
	{
		double d = Double.NaN;
		CalcValue value = help.GetContext();
		// A true boolean counts as 1 and a false one as 0. Any other value leaves d as NaN and is
		// skipped.
		if (value is BooleanNode) {
			d = ((BooleanNode)value).adsj() ? 1 : 0;
		} else if (value is NumericValue) {
			d = ((NumericValue)value).GetValue4();
		}

		if (!double.IsNaN(d)) {
			this.count++;
			// Adding 2 then 4 gives a mean of 2 then 3, and a sumSquares of 0 then 2*(4-3)=2, so
			// the variance is 2.
			double delta = d - this.mean;
			this.mean += delta / this.count;
			this.sumSquares += delta * (d - this.mean);
		}
	}
	
	public void Merge(INodeLink help)
	{
		RunningStatistics help2 = help as RunningStatistics;
		if(help2 == null) throw new ArgumentException("Another helper type expected.", StringTable.GetLabel(-535045545));

		double delta = this.mean - help2.mean;
		uint numberAll = this.count + help2.count;
		if (numberAll == 0) return;
		this.mean = (this.mean * this.count + help2.mean * help2.count) / numberAll;
		// The extra term corrects for the gap between the two means, weighted by both counts over
		// their total.
		this.sumSquares = this.sumSquares + help2.sumSquares + delta * delta * ((double)(this.count * help2.count) / numberAll);
		this.count = numberAll;
	}
}
