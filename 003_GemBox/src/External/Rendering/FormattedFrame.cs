/*
 * Decides how a floating frame constrains the paragraph text beside it. The constructor widens the
 * frame's content area by its margins. DoesFit tests that rectangle against a paragraph rectangle
 * according to the wrapping mode, and reports a fit, a reformatting request or a right edge that
 * text must start after. GetMaxRect turns that outcome into the space text may use. CompareTo
 * orders frames behind-text first and in-front-of-text last.
 */
using System;
using System.Windows;
using External.Drawing;
using External.Rendering.DocumentObjectModel;

namespace External.Rendering
{
	internal sealed class FormattedFrame : IComparable<FormattedFrame>
	{
		readonly RenderInfo _renderInfo;
		readonly Rect _rect;

		bool _requestedReformatting;
		bool _reformatted;
		int? _relativeHeight;

		public FormattedFrame(RenderInfo renderInfo, Padding margins, int? relativeHeight)
		{
			_renderInfo = renderInfo;

			Area contentArea = renderInfo.LayoutInfo.ContentArea;
			// Content area grown on every side by the margins: content (100, 50, 200×100) with
			// margins of 10 gives (90, 40, 220×120).
			_rect = new Rect(
				contentArea.X - margins.Left,
				contentArea.Y - margins.Top,
				contentArea.Width + margins.Left + margins.Right,
				contentArea.Height + margins.Top + margins.Bottom
			);

			SetRelativeHeight(relativeHeight);
		}

		public RenderInfo RenderInfo
		{
			get { return _renderInfo; }
		}

		public bool IsInFrontOfText
		{
			get { return RenderInfo.LayoutInfo.Floating == Floating.InFrontOfText; }
		}

		public bool RequestedReformatting
		{
			get { return _requestedReformatting; }
			set { _requestedReformatting = value; }
		}

		public bool Reformatted
		{
			get { return _reformatted; }
			set { _reformatted = value; }
		}

		public int? RelativeHeight
		{
			get { return _relativeHeight; }
		}

		void SetRelativeHeight(int? relativeHeight)
		{
			_relativeHeight = relativeHeight;
		}

		int GetFloatingZIndex()
		{
			switch (RenderInfo.LayoutInfo.Floating)
			{
				case Floating.BehindText:
					return -1;
				case Floating.InFrontOfText:
					return 1;
				default:
					return 0;
			}
		}

		/// <summary>
		/// Returns true when the paragraph keeps its rectangle. Otherwise exactly one out value is
		/// set: requestReformatting for top-bottom and around wrapping, or right for left wrapping,
		/// which right and best-fit wrapping also reach.
		/// </summary>
		public bool DoesFit(PageInfo currentPageInfo, Rect paragraphRectangle,
			out double? right, out bool requestReformatting)
		{
			right = null;
			requestReformatting = false;

			switch (RenderInfo.LayoutInfo.Floating)
			{
				case Floating.BehindText:
				case Floating.InFrontOfText:
					return true;
				case Floating.TopBottomTextWrapping:
					// A frame wholly outside the current column never meets text, so it fits.
					if (FrameDoesNotFitInTextSpace(_rect, currentPageInfo))
						return true;
					// Top-bottom wrapping blocks the whole column width across the frame's height.
					if (new Rect(
						currentPageInfo.CurrentTextColumnLeft,
						_rect.Top,
						currentPageInfo.CurrentTextColumnWidth,
						_rect.Height
					).IntersectsWith(paragraphRectangle))
						requestReformatting = true;
					break;
				case Floating.AroundTextWrappingType:
					if (paragraphRectangle.IntersectsWith(_rect))
						requestReformatting = true;
					break;
				case Floating.LeftTextWrapping:
					if (FrameDoesNotFitInTextSpace(_rect, currentPageInfo))
						return true;
					// Band from the column's left edge to the frame's right edge; text that meets
					// it must start 0.001 past the frame.
					if (new Rect(
						currentPageInfo.CurrentTextColumnLeft,
						_rect.Top,
						_rect.Right - currentPageInfo.CurrentTextColumnLeft,
						_rect.Height
					).IntersectsWith(paragraphRectangle))
						right = _rect.Right + 0.001;
					break;
				case Floating.RightTextWrapping:
					if (paragraphRectangle.IntersectsWith(_rect))
						goto case Floating.LeftTextWrapping;
					break;
				case Floating.BestFit:
					if (FrameDoesNotFitInTextSpace(_rect, currentPageInfo))
						return true;
					// Uses around wrapping when the gap left of the frame is at least the gap on
					// its right, and right wrapping otherwise.
					if (FitsWhole(currentPageInfo))
						goto case Floating.AroundTextWrappingType;

					goto case Floating.RightTextWrapping;
				default:
					throw new InvalidOperationException();
			}

			return !requestReformatting && !right.HasValue;
		}
		/// <summary>
		/// Example: a column from 72 to 540 and a frame from 300 to 400 give a left gap of 228
		/// against a right gap of 140, so the result is true.
		/// </summary>
		bool FitsWhole(PageInfo currentPageInfo)
		{
			Rect rectangle = _rect;

			return rectangle.Left - currentPageInfo.CurrentTextColumnLeft >= currentPageInfo.CurrentTextColumnLeft + currentPageInfo.CurrentTextColumnWidth - rectangle.Right;
		}

		/// <summary>
		/// Returns rectangle unchanged when it fits, else the part beside the frame; a zero-size
		/// rectangle at its top-left means there is no room.
		/// </summary>
		public Rect GetMaxRect(PageInfo currentPageInfo, Rect rectangle)
		{
			double? right;
			bool requestReformatting;
			if (DoesFit(currentPageInfo, rectangle, out right, out requestReformatting))
				return rectangle;

			switch (RenderInfo.LayoutInfo.Floating)
			{
				case Floating.TopBottomTextWrapping:
					return new Rect(rectangle.TopLeft, rectangle.TopLeft);
				case Floating.AroundTextWrappingType:
					double maxWidth = _rect.X - rectangle.X;
					if (maxWidth > 0)
						return new Rect(rectangle.X, rectangle.Y, maxWidth, rectangle.Height);

					return new Rect(rectangle.TopLeft, rectangle.TopLeft);
				case Floating.LeftTextWrapping:
					maxWidth = rectangle.Right - right.Value;
					if (maxWidth > 0)
						return new Rect(
							right.Value,
							rectangle.Y,
							maxWidth,
							rectangle.Height);

					return new Rect(rectangle.TopLeft, rectangle.TopLeft);
				case Floating.RightTextWrapping:
				case Floating.BestFit:
					if (FitsWhole(currentPageInfo))
						goto case Floating.AroundTextWrappingType;

					goto case Floating.LeftTextWrapping;
				default:
					throw new InvalidOperationException();
			}
		}

		static bool FrameDoesNotFitInTextSpace(Rect rectangle, PageInfo currentPageInfo)
		{
			return rectangle.Right < currentPageInfo.CurrentTextColumnLeft ||
				rectangle.Left > currentPageInfo.CurrentTextColumnLeft + currentPageInfo.CurrentTextColumnWidth;
		}

		/// <summary>
		/// Ascending order puts behind-text frames first, then wrapped ones, then in-front ones,
		/// with ties broken by relative height and null counted as 0. A null other sorts first.
		/// </summary>
		public int CompareTo(FormattedFrame other)
		{
			if (other == null)
				return 1;

			int result = this.GetFloatingZIndex() - other.GetFloatingZIndex();

			return result == 0 ?
				(RelativeHeight ?? 0) - (other.RelativeHeight ?? 0) :
				result;
		}
	}
}
