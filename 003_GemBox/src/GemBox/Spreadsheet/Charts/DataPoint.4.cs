/*
 * Builds three private hosts, each tied to one data point and given a different part of its format
 * data: formatter data, picture options data or text formatter data. Each passes the point to its
 * base, then keeps it in _dataPoint.
 */
using GemBox.DrawingML;
using GemBox.Spreadsheet.Drawing;

namespace GemBox.Spreadsheet.Charts;

public sealed partial class DataPoint : IChartObject, IChartFormattable, IChartNamed, IFormatHolder<ShapeFormatData>, IFormatHolder<TextFormatData>, IDataPointOwner, IPictureOptionsSource<PictureOptionsData>, IFormatHolder<PictureOptionsData>
{
	private sealed partial class DataPointFormatHost : ChartElementBase
	{
		internal DataPointFormatHost(DataPoint dataPoint) : base(dataPoint, dataPoint.GetFormatterData(), dataPoint, null)
		{
			_dataPoint = dataPoint;
		}
	}

	private sealed partial class DataPointAreaHost : ChartFormatBase
	{
		internal DataPointAreaHost(DataPoint dataPoint) : base(dataPoint, dataPoint.GetPictureOptionsData(), dataPoint, null, null, null)
		{
			_dataPoint = dataPoint;
		}
	}

	private sealed partial class DataPointTextHost : ChartFormatBase
	{
		/// <summary>
		/// Of the three hosts, only this one also passes the data point as the last base argument.
		/// </summary>
		internal DataPointTextHost(DataPoint dataPoint) : base(dataPoint, dataPoint.GetTextFormatterData(), dataPoint, null, null, dataPoint)
		{
			_dataPoint = dataPoint;
		}
	}
}
