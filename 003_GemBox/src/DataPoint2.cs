/*
 * Holds one chart data point: its numeric value, an optional index and hidden, locked and missing
 * flags. Markers, error bars and layout are created lazily, with this point as their owner.
 */
using System.Diagnostics;

internal sealed class DataPoint2 : ChartComponent
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PathState markers;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private LegendOptions errorBars;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private SeriesOptions layout;

	private double value;

	private int? index;

	private bool isHidden;

	private bool isLocked;

	private bool isMissing;

	public DataPoint2(double? nullSize)
	{
		// The missing flag tests the default of the nullable argument. An explicit NaN sets it to
		// true. A null argument tests 0 and leaves it false, while the stored value still becomes
		// NaN.
		SetIsMissing(double.IsNaN(nullSize.GetValueOrDefault()));
		SetValue(nullSize ?? double.NaN);
	}

	public NumericSeriesBuilder GetEop()
	{
		// The cast throws an InvalidCastException if ccsc returns anything other than a
		// NumericSeriesBuilder.
		return (NumericSeriesBuilder)ccsc();
	}

	public PathState GetMarkers()
	{
		// Created on first request and then reused, so every later call returns the same PathState
		// instance.
		if (markers == null)
		{
			markers = new PathState(this);
		}
		return markers;
	}

	public LegendOptions GetErrorBars()
	{
		if (errorBars == null)
		{
			errorBars = new LegendOptions(this);
		}
		return errorBars;
	}

	public double GetValue()
	{
		return value;
	}

	public void SetValue(double newValue)
	{
		value = newValue;
	}

	public int? GetIndex()
	{
		return index;
	}

	public void SetIndex(int? newIndex)
	{
		index = newIndex;
	}

	public bool GetIsHidden()
	{
		return isHidden;
	}

	public void SetIsHidden(bool hidden)
	{
		isHidden = hidden;
	}

	public SeriesOptions GetLayout()
	{
		// Uses the same create-once pattern as GetMarkers, written with ??=-style assignment.
		return layout ?? (layout = new SeriesOptions(this));
	}

	public bool GetIsLocked()
	{
		return isLocked;
	}

	public void SetIsLocked(bool locked)
	{
		isLocked = locked;
	}

	public bool GetIsMissing()
	{
		return isMissing;
	}

	private void SetIsMissing(bool missing)
	{
		isMissing = missing;
	}
}
