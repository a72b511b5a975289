/*
 * Drawing surface that SVG elements render onto, disposable when finished. Elements use it to
 * measure text and build fonts, draw images, paths and text, and adjust the current transform and
 * clip. Push and Pop come as a pair, as do PushLayer and PopLayer.
 */
using System;
using System.Collections.Generic;
using System.Numerics;

namespace GemBox.Pdf.External.Svg
{
	using GemBox.Pdf.Content;
	using GemBox.Pdf.IO;

	internal interface ISvgRenderer : IDisposable
	{
		SvgVersion Version { get; }
		SmoothingMode SmoothingMode { get; set; }
		LayoutBudget DocumentRenderer { get; }

		DoubleSize MeasureStringSize(string text, TextFont font);
		TextFont GetFont(string fontName, SvgFontStyle style, int weight, bool superscript, bool subscript, bool strikeThrough, bool doubleStrikeThrough, bool isEastAsiaHint, double size, Brush4 color, Brush4 highlightColor, Brush4 underlineColor, UnderlineStyle2 underline);

		/// <summary>
		/// The overload below takes an extra opacity, so an image can be drawn translucent.
		/// </summary>
		void DrawImage(BitmapFrameInfo bitmapFrameInfo, PreciseRect destRect, PreciseRect srcRect, MeasureUnit graphicsUnit);
		void DrawImage(BitmapFrameInfo bitmapFrameInfo, PreciseRect destRect, PreciseRect srcRect, MeasureUnit graphicsUnit, float opacity);

		void DrawImageUnscaled(BitmapFrameInfo bitmapFrameInfo, Vector2 location);

		void DrawPath(Stroke pen, PathGeometry4 path);
		void DrawPath(Stroke pen, Brush4 brush, PathGeometry4 path);
		void FillPath(Brush4 brush, PathGeometry4 path);
		void DrawText(SvgElement owner, string text, TextFont font, Brush4 color, SvgTextAnchor svgTextAnchor, IList<SvgUnit> xOffsets, IList<SvgUnit> yOffsets);

		/// <summary>
		/// GetBoundable reads the current boundable, PopBoundable removes and returns it, and
		/// SetBoundable installs a new one.
		/// </summary>
		ISvgBoundable GetBoundable();
		ISvgBoundable PopBoundable();

		void SetBoundable(ISvgBoundable boundable);

		/// <summary>
		/// The Prepend methods place the new operation before the current transform, so it acts on
		/// coordinates first.
		/// </summary>
		void TransformPrepend(Matrix3x2 transform);
		void TranslatePrepend(float dx, float dy);
		void RotatePrepend(float fAngle);
		void ScalePrepend(float sx, float sy);

		/// <summary>
		/// IntersectClip can only narrow the clip region to its overlap with a rectangle or a path.
		/// </summary>
		void IntersectClip(PreciseRect rectangle);
		void IntersectClip(PathGeometry4 path);

		void Push();
		void Pop();

		/// <summary>
		/// The defaults give Normal blending at full opacity 1.
		/// </summary>
		void PushLayer(BlendMode blendMode = BlendMode.Normal, double opacity = 1D);
		void PopLayer();
	}
}
