/*
 * Nested proxies bind a chart series' text, shape and fill formatting to the shared binding base
 * classes, forwarding each read and write to the series' own get/set methods. The fill proxy also
 * hands the series' data-point format nodes to its base as children, so series-level changes such
 * as dash style and picture options can be pushed down to the points. It reports no fill and
 * blocks non-null fills while the series is fill-restricted. It also keeps picture options
 * consistent with the fill: they are dropped when the fill stops being a picture, and whenever
 * they become empty.
 */
using System;
using System.Collections.Generic;

namespace GemBox.Spreadsheet.Charts
{
	public
	partial class ChartSeries : ITreeNode, IChartNode, IShapeSource, FormatTarget<Drawing.ShapeFormatData>, FormatTarget<DrawingML.TextFormatData>, IFieldBound, IDataSeries<PictureOptionsData>, FormatTarget<PictureOptionsData>
	{
		private
		sealed class SeriesTextFormatProxy : TextFormatBinding
		{
			private readonly ChartSeries series;

			internal
			SeriesTextFormatProxy( ChartSeries factory ) : base( factory, factory.GetTextFormatParent(), factory, null )
			{
				series = factory;
			}
			protected override
			DrawingML.TextFormatData GetTextFormat()
			{
				return series.GetTextFormatData();
			}
			protected override
			void SetTextFormat( DrawingML.TextFormatData value )
			{
				series.SetTextFormatData( value );
			}
		}
		private
		sealed class SeriesShapeFormatProxy : ShapeFormatDataNode
		{
			private readonly ChartSeries series;

			internal
			SeriesShapeFormatProxy( ChartSeries factory ) : base( factory, factory.GetShapeFormatParent(), factory, null, null, null )
			{
				series = factory;
			}
			protected override
			Drawing.ShapeFormatData GetShapeFormat()
			{
				return series.GetShapeFormatData();
			}
			protected override
			void SetShapeFormat( Drawing.ShapeFormatData value )
			{
				series.SetShapeFormatData( value );
			}
		}
		private
		sealed class SeriesPictureOptionsProxy : ShapeFormatDataNode
		{
			private readonly ChartSeries series;

			/// <summary>
			/// The point format nodes are null when the series has no point collection; the series
			/// itself is passed as the last argument.
			/// </summary>
			internal
			SeriesPictureOptionsProxy( ChartSeries factory ) : base( factory, factory.GetFillFormatParent(), factory, null, factory.pointCollection?.GetFormatNodes(), factory )
			{
				series = factory;
			}
			/// <summary>
			/// Evaluated on every access, so points added after construction are still reached.
			/// </summary>
			protected override
			IEnumerable<IShapeFormat2> Children => series.pointCollection?.GetFormatNodes();
			/// <summary>
			/// Reads go through the base, while writes are routed to SetFillFormatData.
			/// </summary>
			protected override
			Drawing.ShapeFormatData GetShapeFormat() => base.GetShapeFormat();
			protected override
			void SetShapeFormat( Drawing.ShapeFormatData value )
			{
				series.SetFillFormatData( value );
			}
			protected override
			FillDescriptor GetShapeFill()
			{
				// A restricted series always reports NoFill, whatever fill is stored.
				if( series.IsFillRestricted() )
					return FillMode4.NoFill;

				return base.GetShapeFill();
			}
			protected override
			void SetShapeFill( FillDescriptor value )
			{
				// On a restricted series only clearing the fill with null is allowed; any other
				// value throws.
				if( series.IsFillRestricted() && value != null )
					throw new InvalidOperationException( StringTable.GetLabel( -535523110 ) );

				base.SetShapeFill( value );

				// A null fill also counts as non-picture, because null?.FillDataType is null; for
				// example, switching from a picture fill to a solid fill discards the tile or
				// stack settings.
				if( value?.FillDataType != FillType.Picture && base.GetPictureOptions() != null )
					base.SetPictureOptions( null );
			}
			protected override
			void ResetShapeFormat( IShapeFormat2 that, ref Drawing.ShapeFormatData thatData )
			{
				if( that.Field != null )
				{
					if( ((IFieldBound) that).Field == null )
						((IDataSeries<Drawing.ShapeFormatData>) that)
							.SetData( null as Drawing.ShapeFormatData );
				}
			}
			protected override
			void PropagateDashStyle( IShapeFormat2 that, DashType? value )
			{
				// Only nodes with a Field get the dash style written into their line format.
				if( that.Field != null )
					that.GetParagraphFormat()
						.GetLineFormat()
						.SetDashStyle( value );
			}
			protected override
			void PropagatePictureOptionsData<TValue>( IShapeFormat2 that, Action<PictureOptionsData, TValue> setter, TValue value )
			{
				((IDataSeries<PictureOptionsData>) (IFieldBound) that)
					.SetData( setter, value );
			}
			protected override
			PictureOptionsData GetPictureOptions() => base.GetPictureOptions();
			protected override
			void SetPictureOptions( PictureOptionsData value )
			{
				// Empty options are stored as null, so an empty options object is never kept.
				base.SetPictureOptions( value?.IsEmpty == true ? null : value );
			}
			protected override
			void SetPictureOptionsData<TValue>( Action<PictureOptionsData, TValue> setter, TValue value )
			{
				// A non-null stack unit is ignored unless the current picture format is
				// StackAndScale; an unset format takes the enum default through GetValueOrDefault.
				if( (object) setter == (object) PictureOptionsData.PictureStackUnitSet && value != null )
				{
					var pictureOptions = base.GetPictureOptions();

					if( pictureOptions == null || pictureOptions.PictureFormat.GetValueOrDefault() != PictureTileMode.StackAndScale )
						return;
				}

				base.SetPictureOptionsData<TValue>( setter, value );

				if( value == null && (object) setter == (object) PictureOptionsData.PictureFormatSet )
				{
					var pictureOptions = base.GetPictureOptions();

					if( pictureOptions?.PictureStackUnit != null )
						base.SetPictureOptionsData<double?>( PictureOptionsData.PictureStackUnitSet, null );
				}

				// After any change, options that have become empty collapse to null.
				if( base.GetPictureOptions()?.IsEmpty == true )
					base.SetPictureOptions( null );
			}
		}
	}
}
