/// <summary>Chart type.</summary>
internal enum ChartType2
{
	/// <summary>2D line chart with vertical lines connecting category axes and horizontal value axes.</summary>
	Line,
	/// <summary>2D bar chart with vertical bars per time or category level, and a horizontal value axis.</summary>
	Column2D,
	/// <summary>2D stacked-vertical bar chart with vertical bars per time or category and a horizontal value.</summary>
	ColumnStacked2D,
	/// <summary>2D 100% stacked-vertical bar chart with vertical bars per time or category and a horizontal value axis.</summary>
	ColumnPercentStacked2D,
	/// <summary>2D area chart with vertical lines connecting subsequent times or categories and with area filled.</summary>
	Area2D,
	/// <summary>2D bar chart with horizontal bars per time or category level, and a vertical value axis.</summary>
	Bar2D,
	/// <summary>2D stacked-horizontal bar chart with horizontal bars per time or category and a vertical value axis.</summary>
	BarStacked2D,
	/// <summary>2D 100% stacked-horizontal bar chart with horizontal bars per time or category and a vertical value axis.</summary>
	BarPercentStacked2D,
	/// <summary>2D pie chart with all pie values in one series.</summary>
	Pie2D,
	/// <summary>2D pie chart with sectors separated from center.</summary>
	PieExploded2D,
	/// <summary>2D scatter chart.</summary>
	Scatter,
	/// <summary>2D combination chart. Combo charts are groups of charts which have two or more plot areas showing various series in different formats.</summary>
	Combo,
	/// <summary>2D doughnut chart - uses only one data series and shows the relation of each part to the whole in the form of a doughnut.</summary>
	Doughnut,
	/// <summary>2D radar chart - a line chart with a radial rather than rectangular coordinate system. Each category has its own value axis starting at the center of the radar and ending at the outside ring.</summary>
	Radar,
	/// <summary>2D filled radar chart.</summary>
	RadarFilled
}
