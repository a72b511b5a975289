/*
 * Holds the state of one chart series: get and set pairs for index range, limits, offset, scale,
 * brushes, style, flags and title, plus four helper objects that are created on first request and
 * each constructed with this series. Reading the marker count or the point style never creates
 * anything.
 */
using System.Diagnostics;

internal sealed class SeriesState : ChartComponent
{
	/// <summary>
	/// Created by GetMarkers; ResetMarkers and both ComputeMarker overloads go through GetMarkers,
	/// so any of them creates the object.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private eop markers;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PathState axis;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private LegendOptions legend;

	/// <summary>
	/// Null until SetPointStyle runs, and GetPointStyle then returns default(MarkerSymbol), so
	/// HasPointStyle is what tells an unset style from a default one.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private MarkerSymbol? pointStyle;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Brush3 primaryBrush;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Brush3 secondaryBrush;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private double scaleFactor;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private SeriesOptions formatInfo;

	private int startIndex;

	private int endIndex;

	private bool enabled;

	private bool inverted;

	private double minimum;

	private double maximum;

	private LegendOptions extent;

	private double offset;

	private ChartType2 style;

	private bool locked;

	private int? bandIndex;

	private bool dirty;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string title = string.Empty;

	public int GetStartIndex()
	{
		return startIndex;
	}

	public void SetStartIndex(int value)
	{
		startIndex = value;
	}

	public int GetEndIndex()
	{
		return endIndex;
	}

	public void SetEndIndex(int value)
	{
		endIndex = value;
	}

	public bool IsEnabled()
	{
		return enabled;
	}

	public void SetEnabled(bool value)
	{
		enabled = value;
	}

	public bool IsInverted()
	{
		return inverted;
	}

	public void SetInverted(bool value)
	{
		inverted = value;
	}

	public double GetMinimum()
	{
		return minimum;
	}

	public void SetMinimum(double value)
	{
		minimum = value;
	}

	public double GetMaximum()
	{
		return maximum;
	}

	public void SetMaximum(double value)
	{
		maximum = value;
	}

	/// <summary>
	/// Casts ccsc() to SeriesCollection, so any other non-null object throws InvalidCastException.
	/// </summary>
	public SeriesCollection GetResult()
	{
		return (SeriesCollection)ccsc();
	}

	public void ResetMarkers()
	{
		GetMarkers().awqk();
	}

	/// <summary>
	/// Returns the DataPoint2 that awql gives for the nullable value; the array overload below
	/// hands its values to awql and returns nothing.
	/// </summary>
	public DataPoint2 ComputeMarker(double? axis)
	{
		return GetMarkers().awql(axis);
	}

	public void ComputeMarker(double[] values)
	{
		GetMarkers().awql(values);
	}

	public eop GetMarkers()
	{
		if (markers == null)
		{
			markers = new eop(this);
		}
		return markers;
	}

	public string GetTitle()
	{
		return title;
	}

	/// <summary>
	/// A null value is stored as an empty string, so GetTitle never returns null.
	/// </summary>
	public void SetTitle(string value)
	{
		title = value ?? string.Empty;
	}

	public PathState GetAxis()
	{
		if (axis == null)
		{
			axis = new PathState(this);
		}
		return axis;
	}

	public LegendOptions GetLegend()
	{
		if (legend == null)
		{
			legend = new LegendOptions(this);
		}
		return legend;
	}

	/// <summary>
	/// Kept apart from the lazily built legend: it has no lazy creation, so it stays null until it
	/// is assigned.
	/// </summary>
	public LegendOptions Extent
	{
		get
		{
			return extent;
		}
		set
		{
			extent = value;
		}
	}

	public double GetOffset()
	{
		return offset;
	}

	public void SetOffset(double value)
	{
		offset = value;
	}

	public MarkerSymbol GetPointStyle()
	{
		return pointStyle.GetValueOrDefault();
	}

	public void SetPointStyle(MarkerSymbol value)
	{
		pointStyle = value;
	}

	public bool HasPointStyle()
	{
		return pointStyle.HasValue;
	}

	public Brush3 GetPrimaryBrush()
	{
		return primaryBrush;
	}

	public void SetPrimaryBrush(Brush3 value)
	{
		primaryBrush = value;
	}

	public double GetScaleFactor()
	{
		return scaleFactor;
	}

	public void SetScaleFactor(double value)
	{
		scaleFactor = value;
	}

	public Brush3 GetSecondaryBrush()
	{
		return secondaryBrush;
	}

	public void SetSecondaryBrush(Brush3 value)
	{
		secondaryBrush = value;
	}

	public ChartType2 GetStyle()
	{
		return style;
	}

	public void SetStyle(ChartType2 value)
	{
		style = value;
	}

	public SeriesOptions GetFormatInfo()
	{
		if (formatInfo == null)
		{
			formatInfo = new SeriesOptions(this);
		}
		return formatInfo;
	}

	public bool IsLocked()
	{
		return locked;
	}

	public void SetLocked(bool value)
	{
		locked = value;
	}

	public int? GetBandIndex()
	{
		return bandIndex;
	}

	public void SetBandIndex(int? value)
	{
		bandIndex = value;
	}

	public bool IsDirty()
	{
		return dirty;
	}

	public void SetDirty(bool value)
	{
		dirty = value;
	}

	/// <summary>
	/// Returns 0 without creating markers when GetMarkers has not run yet, and otherwise
	/// markers.capy().
	/// </summary>
	public int GetMarkerCount()
	{
		return markers?.capy() ?? 0;
	}
}
