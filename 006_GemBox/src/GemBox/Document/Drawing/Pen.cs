/*
 * Describes a line's stroke: a fill brush, width, compound, dash and join types, a miter limit and
 * an opaque tag, plus an optional line style that supplies fallback width and color. Width and
 * join settings interact: an unset width is borrowed from the line style only when a color is
 * present, and changing the join type resets the miter limit.
 */
using System;
using System.Diagnostics;
using System.Globalization;

namespace GemBox.Document.Drawing
{
	public sealed class Pen : IFillStyle
	{
		internal Pen()
		{
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private IPenStyle lineStyle;
		internal IPenStyle GetLineStyle()
		{
			return lineStyle;
		}
		internal void SetLineStyle(IPenStyle a)
		{
			lineStyle = a;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private object tag;
		internal object GetTag()
		{
			return tag;
		}
		internal void SetTag(object a)
		{
			tag = a;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Brush fill;
		public Brush Fill
		{
			get
			{
				// The brush is created lazily through the setter, so it also gets this pen as its
				// owner.
				if (fill == null)
					Fill = new Brush(BrushKind.Default);
				return fill;
			}
			internal set
			{
				// A null assignment becomes an Empty-kind brush, which differs from the Default
				// brush the getter creates when nothing was set.
				var brush = value ?? new Brush(BrushKind.Empty);
				fill = brush;
				fill.SetOwner(this);
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double? width;
		public double Width
		{
			get
			{
				if (width != null)
					return width.GetValueOrDefault();
				// An unset width falls back to the line style's width, but only when the effective
				// color is not empty; with no line style, or an empty color, the width is 0.
				var pen = GetLineStyle();
				if (pen != null && !(fill != null ? fill.GetColor() : ((IFillStyle)this).GetColor()).IsEmpty)
					return pen.GetWidth();
				return 0;
			}

			set
			{
				// Zero is allowed; only negative widths are rejected.
				if (value < 0)
					throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1865334441), value, MessageFormatter.FormatMessage22(0));

				width = value;
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PenCompoundType compoundType;
		public PenCompoundType CompoundType
		{
			get { return compoundType; }
			set { compoundType = value; }
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PenDashType dashType;
		public PenDashType DashType
		{
			get { return dashType; }
			set { dashType = value; }
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PenJoinType? joinType;
		public PenJoinType JoinType
		{
			get
			{
				return joinType.GetValueOrDefault();
			}

			set
			{
				joinType = value;
				// Any join assignment resets the limit: Miter gets 8, other joins clear it, so
				// GetMiterLimit then returns NaN.
				miterLimit = value == PenJoinType.Miter ? (double?) 8 : null;
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double? miterLimit;
		internal double GetMiterLimit()
		{
			return miterLimit.GetValueOrDefault(double.NaN);
		}

		internal void SetMiterLimit(double a)
		{
			if (double.IsNaN(a))
				miterLimit = null;
			else
			{
				// The join is set first because the JoinType setter would overwrite the limit
				// assigned after it.
				if (JoinType != PenJoinType.Miter)
					JoinType = PenJoinType.Miter;
				miterLimit = a;
			}
		}

		internal bool IsRoundJoin()
		{
			return JoinType == PenJoinType.Round;
		}
		internal void SetRoundJoin(bool a)
		{
			JoinType = a ? PenJoinType.Round : PenJoinType.Miter;
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865334436), Width, Fill);
		}

		internal bool IsDefaultStyle()
		{
			// Backing fields are read so that checking does not create the lazy brush.
			if (!((fill != null && fill.GetKind() != 0) || width != null || CompoundType != 0 || DashType != 0 || joinType != null || miterLimit != null || GetTag() != null))
				return true;
			return false;
		}

		internal Pen Clone()
		{
			// Backing fields are copied directly so the JoinType setter does not reset the copied
			// miter limit; the line style is not copied.
			var pen = new Pen
			{
				Fill = Fill.Clone(),
				width = width,
				CompoundType = CompoundType,
				DashType = DashType,
				joinType = joinType,
				miterLimit = miterLimit
			};
			pen.SetTag(GetTag());
			return pen;
		}

		Brush IFillStyle.GetBrush()
		{
			return Fill;
		}

		void IFillStyle.SetBrush(Brush a)
		{
			Fill = a;
		}

		Color IFillStyle.GetColor()
		{
			if (GetLineStyle() == null)
				return Color.Empty;
			return GetLineStyle().GetColor();
		}
	}
}
