/// <summary>
/// Option bag for a chart series, owned by a parent ChartComponent. Most members are plain get/set
/// pairs with no validation. The exceptions are the caption, which never holds null, and the axis
/// and legend objects, which are created on first access with this instance as their parent. The
/// cutoff is also special, because it distinguishes unset from set.
/// </summary>
internal sealed class SeriesOptions : ChartComponent
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private TextStyle3 dataSource;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private string caption = string.Empty;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private PathState axis;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private LegendOptions legend;

	/// <summary>
	/// This is null while unset. GetCutoff then returns the enum's default value, so callers use
	/// HasCutoff to tell the two cases apart.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private LabelPosition? cutoff;

	private bool showLabels;

	private bool showGridlines;

	private bool showMarkers;

	private bool showLegendEntries;

	private System.Collections.Generic.ICollection<string> categoryNames;

	private string title;

	private CellFormat2 format;

	private string subtitle;

	/// <summary>
	/// Starts as an empty list. GetSelectedIndices hands out this same instance, so changes made by
	/// callers are seen here. The setter replaces it with whatever reference it is given, including
	/// null.
	/// </summary>
	private System.Collections.Generic.List<int> selectedIndices = new System.Collections.Generic.List<int>();

	internal SeriesOptions(ChartComponent parent)
		: base(parent)
	{
	}

	public string GetCaption()
	{
		return caption;
	}

	public void SetCaption(string value)
	{
		caption = value ?? string.Empty;
	}

	public void SetDataSource(TextStyle3 value)
	{
		dataSource = value;
	}

	public PathState GetAxis()
	{
		// The axis is created once and then reused, so every caller shares the same PathState.
		return axis ?? (axis = new PathState(this));
	}

	public LegendOptions GetLegend()
	{
		// Uses the same one-time creation as GetAxis.
		return legend ?? (legend = new LegendOptions(this));
	}

	public LabelPosition GetCutoff()
	{
		return cutoff.GetValueOrDefault();
	}

	public void SetCutoff(LabelPosition value)
	{
		cutoff = value;
	}

	public bool HasCutoff()
	{
		return cutoff.HasValue;
	}

	public bool GetShowLabels()
	{
		return showLabels;
	}

	public void SetShowLabels(bool value)
	{
		showLabels = value;
	}

	public bool GetShowGridlines()
	{
		return showGridlines;
	}

	public void SetShowGridlines(bool value)
	{
		showGridlines = value;
	}

	public bool GetShowMarkers()
	{
		return showMarkers;
	}

	public void SetShowMarkers(bool value)
	{
		showMarkers = value;
	}

	public bool GetShowLegendEntries()
	{
		return showLegendEntries;
	}

	public void SetShowLegendEntries(bool value)
	{
		showLegendEntries = value;
	}

	public System.Collections.Generic.ICollection<string> GetCategoryNames()
	{
		return categoryNames;
	}

	public void SetCategoryNames(System.Collections.Generic.ICollection<string> value)
	{
		categoryNames = value;
	}

	public string GetTitle()
	{
		return title;
	}

	public void SetTitle(string value)
	{
		title = value;
	}

	public CellFormat2 Format
	{
		get
		{
			return format;
		}
		set
		{
			format = value;
		}
	}

	public string GetSubtitle()
	{
		return subtitle;
	}

	public void SetSubtitle(string value)
	{
		subtitle = value;
	}

	public System.Collections.Generic.List<int> GetSelectedIndices()
	{
		return selectedIndices;
	}

	public void SetSelectedIndices(System.Collections.Generic.List<int> value)
	{
		selectedIndices = value;
	}
}
