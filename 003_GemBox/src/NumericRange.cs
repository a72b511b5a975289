using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using GemBox.Spreadsheet.CalculationEngine;


internal sealed class NumericRange : INumericRange
{
	private readonly double step;

	public NumericRange(double step)
	{
		this.step = step;
	}

	public double GetStep()
	{
		return step;
	}

	public IEnumerable<double> GetRange(double start, double stop, int count = 0)
	{
		double current = start;
		// The first phase yields start itself, then every value up to and including stop; if start
		// is greater than stop nothing is yielded here. Floating-point accumulation can drift, so
		// whether stop itself is reached depends on rounding, e.g. start 0, stop 1, step 0.1 may
		// stop at 0.9.
		while (current <= stop)
		{
			yield return current;
			// A step of zero or less never moves current past stop, so the first loop does not end
			// when start is at or below stop.
			current += this.GetStep();
		}
		// After the limit, count more values continue from where the first phase stopped, so with
		// start 0, stop 2, step 1 and count 2 the output is 0, 1, 2, 3, 4. A count of zero or less
		// adds nothing.
		for (int i = 0; i < count; i++)
		{
			yield return current;
			current += this.GetStep();
		}
	}

	public bool IsInRange(double current, double stop)
	{
		// True when one more step would pass stop, e.g. current 2, step 1, stop 2.5 gives 3 > 2.5,
		// so true.
		return current + this.GetStep() > stop;
	}

	public double Normalize(double current)
	{
		return current;
	}
}
