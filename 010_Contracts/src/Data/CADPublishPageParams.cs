/*
 * Holds paper size and margins for publishing, plus named presets that can produce a plain copy of
 * those values. PageParamsItem adds a name and a unit type. CustomPageParamsItem starts from the
 * default size and shows only its name.
 */
using System.Runtime.Serialization;

namespace Contracts.Data {
	[DataContract]
	public class CADPublishPageParams {
		public CADPublishPageParams() { }

		public CADPublishPageParams( double width, double height, double left_margin, double right_margin, double top_margin, double bottom_margin ) {
			PaperWidth = width;
			PaperHeight = height;
			LeftMargin = left_margin;
			RightMargin = right_margin;
			TopMargin = top_margin;
			BottomMargin = bottom_margin;
		}

		[DataMember] public double PaperWidth { get; set; }
		[DataMember] public double PaperHeight { get; set; }
		[DataMember] public double LeftMargin { get; set; }
		[DataMember] public double RightMargin { get; set; }
		[DataMember] public double TopMargin { get; set; }
		[DataMember] public double BottomMargin { get; set; }
	}

	public class PageParamsItem : CADPublishPageParams {
		[DataMember] public string Name { get; set; }
		[DataMember] public PaperSizeUnitType UnitType { get; set; }

		/// <summary>
		/// CustomPageParamsItem uses these defaults: 210 by 297 with zero margins, in whatever unit
		/// its UnitType holds.
		/// </summary>
		public const double DEFAULT_PAPER_WIDTH = 210.0;
		public const double DEFAULT_PAPER_HEIGHT = 297.0;

		public const double DEFAULT_LEFT_MARGIN = 0.0;
		public const double DEFAULT_RIGHT_MARGIN = 0.0;
		public const double DEFAULT_TOP_MARGIN = 0.0;
		public const double DEFAULT_BOTTOM_MARGIN = 0.0;

		/// <summary>
		/// Margins are optional and default to zero, so new PageParamsItem(w, h, name, unit) gives
		/// a page with no margins.
		/// </summary>
		public PageParamsItem( double width, double height, string name, PaperSizeUnitType unit, double left_margin = DEFAULT_LEFT_MARGIN, double right_margin = DEFAULT_RIGHT_MARGIN, double top_margin = DEFAULT_TOP_MARGIN, double bottom_margin = DEFAULT_BOTTOM_MARGIN ) : base( width, height, left_margin, right_margin, top_margin, bottom_margin ) {
			Name = name;
			UnitType = unit;
		}

		public PageParamsItem() { }

		/// <summary>
		/// Both sizes use the standard F format, so under a two-decimal culture width 210 and
		/// height 297 show as "210.00 x 297.00", followed by the unit enum's name.
		/// </summary>
		public override string ToString() {
			return $"{Name} ({PaperWidth:F} x {PaperHeight:F} {UnitType.ToString()})";
		}

		/// <summary>
		/// Returns a new base-type object holding only the six sizes, without Name and UnitType.
		/// </summary>
		public CADPublishPageParams ToCADPublishPageParams() {
			return new CADPublishPageParams( PaperWidth, PaperHeight, LeftMargin, RightMargin, TopMargin, BottomMargin );
		}
	}

	public class CustomPageParamsItem : PageParamsItem {
		public CustomPageParamsItem( string name, PaperSizeUnitType unit_type ) : base( DEFAULT_PAPER_WIDTH, DEFAULT_PAPER_HEIGHT, name, unit_type ) { }

		public CustomPageParamsItem() { }

		public override string ToString() {
			return Name;
		}
	}
}
