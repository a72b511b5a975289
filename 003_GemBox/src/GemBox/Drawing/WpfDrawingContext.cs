/*
 * Replays the library's drawing calls onto a WPF DrawingContext, converting colors, pens and
 * images through the shared WpfDrawingRendererContext caches. Every transform and clip pushed onto
 * the WPF surface is counted in the current State. Push saves that State and starts a new count,
 * and Pop undoes exactly that many WPF pushes before restoring the saved one. Close pops what the
 * current State holds, closes the surface and drops it, so it must be the last call. Hyperlinks,
 * bookmarks, signatures, comments and offscreen images are ignored or yield null.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using GemBox.Collections;
using GemBox.Drawing.Imaging;
using GlyphRun = GemBox.Drawing.Text.Formatting.GlyphRun;
using GlyphRunFont = GemBox.Drawing.Text.Formatting.GlyphRunFont;

namespace GemBox.Drawing
{
	internal sealed class WpfDrawingContext : DrawingContext
	{
		/// <summary>
		/// Set to null by Close, which makes a second Close do nothing.
		/// </summary>
		private System.Windows.Media.DrawingContext targetSurface;
		private readonly WpfDrawingRendererContext rendererContext;
		private State state;
		private readonly Stack<State> stateStack = new Stack<State>();

		public WpfDrawingContext(System.Windows.Media.DrawingContext targetSurface, WpfDrawingRendererContext rendererContext)
		{
			this.targetSurface = targetSurface;
			this.rendererContext = rendererContext;
			this.state = new State();

			// Scales points to WPF units of 1/96 inch: 96/72 is about 1.333, so a 72-unit line is
			// drawn 96 units long. Counting this push lets Close pop it.
			this.targetSurface.PushTransform(Matrix.CreateScaling(96.0 / 72, 96.0 / 72));
			this.state.OnTargetSurfacePush();
		}

		public override int PageNumber => this.rendererContext.PageNumber;

		public override int LineNumber
		{
			get => this.rendererContext.LineNumber;
			set => this.rendererContext.LineNumber = value;
		}

		public override void Close()
		{
			if (this.targetSurface != null)
			{
				// Only pushes counted in the current State are undone, which covers the
				// constructor's scaling when every Push was matched by Pop.
				this.state.OnPop(this.targetSurface);

				this.targetSurface.Close();
				this.targetSurface = null;
			}
		}

		public override void Clear(Color color)
		{
			// Clearing paints a fixed 10000 by 10000 rectangle from the origin in the scaled space
			// instead of erasing the surface.
			this.targetSurface.DrawRectangle(this.rendererContext.GetBrush(color), pen: null, new Rect(0, 0, 10000, 10000));
		}

		public override void DrawLine(Pen pen, Point point0, Point point1)
		{
			this.targetSurface.DrawLine(this.rendererContext.GetPen(pen), point0, point1);
		}

		public override void DrawRectangle(Color color, Pen pen, Rect rectangle)
		{
			this.targetSurface.DrawRectangle(this.rendererContext.GetBrush(color), this.rendererContext.GetPen(pen), rectangle);
		}

		public override void DrawRoundedRectangle(Color color, Pen pen, Rect rectangle, Size radius)
		{
			this.targetSurface.DrawRoundedRectangle(this.rendererContext.GetBrush(color), this.rendererContext.GetPen(pen), rectangle, radius.Width, radius.Height);
		}

		public override void DrawEllipse(Color color, Pen pen, Point center, Size radius)
		{
			this.targetSurface.DrawEllipse(this.rendererContext.GetBrush(color), this.rendererContext.GetPen(pen), center, radius.Width, radius.Height);
		}

		public override void DrawPolyline(Pen pen, Point[] points)
		{
			// A null brush leaves the open polyline unfilled.
			this.targetSurface.DrawGeometry(brush: null, this.rendererContext.GetPen(pen), new Path().Open().AddPolyline(points, count: points.Length).Close());
		}

		public override void DrawPolygon(Color color, Pen pen, Point[] points, FillRule fillRule)
		{
			this.targetSurface.DrawGeometry(this.rendererContext.GetBrush(color), this.rendererContext.GetPen(pen), new Path().Open().SetFillRule(fillRule).AddPolygon(points, count: points.Length, isFilled: true, isPenClosed: true).Close());
		}

		public override void DrawPie(Color color, Pen pen, Rect rect, double startAngle, double sweepAngle)
		{
			this.targetSurface.DrawGeometry(this.rendererContext.GetBrush(color), this.rendererContext.GetPen(pen), new Path().Open().AddPie(rect, startAngle, sweepAngle, true, true).Close());
		}

		public override void DrawPath(Color color, Pen pen, Path path)
		{
			this.targetSurface.DrawGeometry(this.rendererContext.GetBrush(color), this.rendererContext.GetPen(pen), path);
		}

		private void DrawString(string text, GlyphRunFont font, Color color, Point origin)
		{
			// Empty text and zero or negative font sizes draw nothing.
			if (text.Length == 0)
				return;

			if (font.Size <= 0)
				return;

			var formattedText = new FormattedText(text, CultureInfoProvider.EnglishUnitedStates, System.Windows.FlowDirection.LeftToRight, font.Face.Typeface.GetWpf(), font.Size, this.rendererContext.GetBrush(color));
			// The origin is a baseline point, while DrawText positions the top of the text, so
			// with a baseline of 12 an origin Y of 100 draws from 88.
			origin.Y -= formattedText.Baseline;
			this.targetSurface.DrawText(formattedText, origin);
		}

		public override void DrawGlyphRun(GlyphRun glyphRun, Point origin)
		{
			string text = ArrayListSegment<char>.ToString(glyphRun.Characters);
			// Text is always laid out left to right, so a right-to-left run moves its origin left
			// by its advance: X 200 with advance 50 starts at 150.
			if (glyphRun.Properties.FlowDirection == FlowDirection.RightToLeft)
				origin = new Point(origin.X - glyphRun.Advance, origin.Y);

			this.DrawString(text, glyphRun.Properties.Font, glyphRun.Properties.Color, origin);
		}

		public override void DrawImage(IImageSource imageSource, Rect rectangle)
		{
			var wpfImageSource = this.rendererContext.GetImageSource(imageSource);

			// Sources that do not resolve to a cached bitmap are skipped silently.
			if (wpfImageSource != null)
				this.targetSurface.DrawImage(wpfImageSource, rectangle);
		}

		public override void Push()
		{
			// The saved State keeps its own push count; the new State starts at zero.
			this.stateStack.Push(this.state);
			this.state = new State();
		}

		public override void Pop()
		{
			// The current State's pushes are popped before the saved State is restored, so a Pop
			// without a matching Push throws from the empty stack.
			this.state.OnPop(this.targetSurface);
			this.state = this.stateStack.Pop();
		}

		public override void PrependTransform(Matrix value)
		{
			this.targetSurface.PushTransform(value);
			this.state.OnTargetSurfacePush();
		}

		public override void IntersectClip(Rect rectangle)
		{
			// Each clip is pushed separately, so nested WPF clips intersect with earlier ones.
			this.targetSurface.PushClip(new RectangleGeometry(rectangle));
			this.state.OnTargetSurfacePush();
		}

		public override void IntersectClip(Path path)
		{
			this.targetSurface.PushClip(path);
			this.state.OnTargetSurfacePush();
		}

		public override void BeginHyperlink(string path, bool isFile, int pageNumber, string screenTip)
		{ }

		public override void EndHyperlink(Rect rectangle)
		{ }

		public override bool IsSignatureAnnotation(object drawingSource) => false;

		public override DrawingContext CreateSignatureDrawingContext(Rect rectangle) => null;

		public override object SignatureDetached => null;

		public override bool CreateBookmarksUsingHeadings => false;

		public override bool CreateBookmarksUsingBookmarks => false;

		public override void AddBookmark(int level, string title)
		{ }

		public override IImageSource GetImageSource(Size size) => null;

		public override DrawingContext GetImageSourceDrawingContext(IImageSource imageSource) => null;

		public override void WriteComment(string comment)
		{ }

		private sealed class State
		{
			private int pushCount = 0;

			public void OnTargetSurfacePush() => this.pushCount++;

			public void OnPop(System.Windows.Media.DrawingContext targetSurface)
			{
				while (pushCount > 0)
				{
					targetSurface.Pop();
					this.pushCount--;
				}
			}
		}
	}
}
