using System;
using System.Collections.Generic;
using System.Numerics;

namespace External.Svg
{
    /// <summary>
    /// Implementations are disposable, so callers should dispose a renderer once they have finished
    /// drawing through it.
    /// </summary>
    internal interface ISvgRenderer: IDisposable
    {
        SvgVersion Version { get; }

        SmoothingMode SmoothingMode { get; set; }

        ContentSource DocumentRenderer { get; }

        /// <summary>
        /// Returns the size of the specified text string when drawn with
        /// the specified <see cref="FontDescriptor4"/>.
        /// </summary>
        /// <param name="text">
        /// The string to measure.
        /// </param>
        /// <param name="font">
        /// A <see cref="FontDescriptor4"/> that defines the text format of the string.
        /// </param>
        /// <returns>
        /// A <see cref="PageSize"/> that represents the size of the string specified
        /// in the <paramref name="text"/> parameter as drawn with the
        /// <paramref name="font"/> parameter.
        /// </returns>
        PageSize MeasureStringSize(string text, FontDescriptor4 font);

        FontDescriptor4 GetFont(string fontName, SvgFontStyle style, int weight, bool superscript, bool subscript, bool strikeThrough, bool doubleStrikeThrough, bool isEastAsiaHint, double size, BackgroundType color, BackgroundType highlightColor, BackgroundType underlineColor, UnderlineStyle2 underline);

        /// <summary>Draws an image given one of it's bitmap frames.</summary>
        void DrawImage(BitmapFrameInfo bitmapFrameInfo, Bounds3 destRect, Bounds3 srcRect, MeasureUnit graphicsUnit);

        /// <summary>
        /// This overload also takes an opacity; the four-argument form has no opacity parameter.
        /// </summary>
        void DrawImage(BitmapFrameInfo bitmapFrameInfo, Bounds3 destRect, Bounds3 srcRect, MeasureUnit graphicsUnit, float opacity);

        void DrawImageUnscaled(BitmapFrameInfo bitmapFrameInfo, Vector2 location);

        void DrawPath(Bounds pen, Geometry2 path);

        void DrawPath(Bounds pen, BackgroundType brush, Geometry2 path);

        void FillPath(BackgroundType brush, Geometry2 path);

        /// <param name="xOffsets">
        /// Individual character positions to be used for drawing operations.
        /// </param>
        /// <param name="yOffsets">
        /// Individual character positions to be used for drawing operations.
        /// </param>
        void DrawText(SvgElement owner, string text, FontDescriptor4 font, BackgroundType color, SvgTextAnchor svgTextAnchor, IList<SvgUnit> xOffsets, IList<SvgUnit> yOffsets);

        ISvgBoundable GetBoundable();

        ISvgBoundable PopBoundable();

        void SetBoundable(ISvgBoundable boundable);

        void TransformPrepend(Matrix3x2 transform);

        void TranslatePrepend(float dx, float dy);

        void RotatePrepend(float fAngle);

        void ScalePrepend(float sx, float sy);

        void IntersectClip(Bounds3 rectangle);

        void IntersectClip(Geometry2 path);

        void Push();

        void Pop();

        /// <summary>
        /// With the default arguments a layer uses the normal blend mode at opacity 1, so omitting
        /// them asks for no blending or transparency change.
        /// </summary>
        void PushLayer(BlendMode4 blendMode = BlendMode4.Normal, double opacity = 1);

        void PopLayer();
    }
}
