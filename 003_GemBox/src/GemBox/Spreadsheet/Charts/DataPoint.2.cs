/*
 * Nested proxies bind a data point's shape, text and fill formatting to the shared binding base
 * classes. The shape proxy reads through its base but writes through the point's
 * SetShapeFormatData, passes the point itself as the last base argument, and reports no fill when
 * the owning series is fill-restricted. The text and fill proxies forward reads and writes to the
 * point's own get/set methods.
 */
namespace GemBox.Spreadsheet.Charts
{
	public
	sealed partial class DataPoint : ITreeNode, IChartNode, IShapeSource, FormatTarget<Drawing.ShapeFormatData>, FormatTarget<DrawingML.TextFormatData>, IFieldBound, IDataSeries<PictureOptionsData>, FormatTarget<PictureOptionsData>
	{
		private
		sealed class DataPointShapeFormatProxy : ShapeFormatDataNode
		{
			private readonly DataPoint point;

			internal
			DataPointShapeFormatProxy( DataPoint factory ) : base( factory, factory.GetShapeFormatParent(), factory, null, null, factory )
			{
				point = factory;
			}
			protected override
			Drawing.ShapeFormatData GetShapeFormat() => base.GetShapeFormat();
			protected override
			void SetShapeFormat( Drawing.ShapeFormatData value )
			{
				point.SetShapeFormatData( value );
			}
			protected override
			FillDescriptor GetShapeFill()
			{
				// When ParentSeries is null, the comparison with true fails and the stored fill is
				// returned.
				if( point.ParentSeries?.IsFillRestricted() == true )
					return FillMode4.NoFill;

				return base.GetShapeFill();
			}
			/// <summary>
			/// Picture options are read through the base, unlike the series-level proxy, which adds
			/// rules for setting them.
			/// </summary>
			protected override
			PictureOptionsData GetPictureOptions() => base.GetPictureOptions();
		}
		private
		sealed class DataPointTextFormatProxy : TextFormatBinding
		{
			private readonly DataPoint point;

			internal
			DataPointTextFormatProxy( DataPoint factory ) : base( factory, factory.GetTextFormatParent(), factory, null )
			{
				point = factory;
			}
			protected override
			DrawingML.TextFormatData GetTextFormat()
			{
				return point.GetTextFormatData();
			}
			protected override
			void SetTextFormat( DrawingML.TextFormatData value )
			{
				point.SetTextFormatData( value );
			}
		}
		private
		sealed class DataPointFillProxy : ShapeFormatDataNode
		{
			private readonly DataPoint point;

			internal
			DataPointFillProxy( DataPoint factory ) : base( factory, factory.GetFillFormatParent(), factory, null, null, null )
			{
				point = factory;
			}
			/// <summary>
			/// Unlike the shape proxy, reads come from the point's fill data instead of the base.
			/// </summary>
			protected override
			Drawing.ShapeFormatData GetShapeFormat()
			{
				return point.GetFillFormatData();
			}
			protected override
			void SetShapeFormat( Drawing.ShapeFormatData value )
			{
				point.SetFillFormatData( value );
			}
		}
	}
}
