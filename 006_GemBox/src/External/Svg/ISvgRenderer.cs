namespace External.Svg;

/// <summary>
/// Renderer for SVG elements.
/// </summary>
internal interface ISvgRenderer : System.IDisposable
{
    /// <summary>
    /// Version of the SVG being rendered
    /// </summary>
    SvgVersion Version { get; }

    /// <summary>
    /// Gets or sets the rendering quality for this <see cref="ISvgRenderer"/>.
    /// </summary>
    SmoothingMode SmoothingMode { get; set; }

    /// <summary>
    /// Gets the <see cref="DocumentRenderer"/> instance associated with the <see cref="ISvgRenderer"/> instance.
    /// </summary>
    DrawContext2 DocumentRenderer { get; }

    /// <summary>
    /// Measures the specified string when drawn with the specified font.
    /// </summary>
    /// <param name="text">String to measure</param>
    /// <param name="font">Font to use</param>
    /// <returns>Size of the text using the specified font.</returns>
    SizeD MeasureStringSize(string text, TextFont font);

    /// <summary>
    /// Creates and initializes a font.
    /// </summary>
    /// <param name="fontName">Name of the Font.</param>
    /// <param name="style">Style of the font.</param>
    /// <param name="weight">Weight of the font.</param>
    /// <param name="superscript">Indicates if superscript is to be applied.</param>
    /// <param name="subscript">Indicates if superscript is to be applied.</param>
    /// <param name="strikeThrough">Indicates if strikethrough is to be applied.</param>
    /// <param name="doubleStrikeThrough">Indicates if double strike through is to be applied.</param>
    /// <param name="isEastAsiaHint">Indicates if East Asian font mapping is used.</param>
    /// <param name="size">Size of the font (in SVG units)</param>
    /// <param name="color"><see cref="FixedRGBA"/> value of the color.</param>
    /// <param name="highlightColor"><see cref="FixedRGBA"/> value of the highlight color.</param>
    /// <param name="underlineColor"><see cref="FixedRGBA"/> value of the underline color.</param>
    /// <param name="underline">Field that specifies the underlined decoration for the font as a combination of underline types.</param>
    /// <returns>Font that has the specified name, size and style.</returns>
    TextFont GetFont(string fontName, SvgFontStyle style, int weight, bool superscript, bool subscript, bool strikeThrough,
        bool doubleStrikeThrough, bool isEastAsiaHint, double size, ColorValue2 color, ColorValue2 highlightColor,
        ColorValue2 underlineColor, UnderlineKind underline);

    /// <summary>
    /// Draws the image represented by the specified <see cref="BitmapFrameInfo"/> object
    /// at the specified location and with the specified size.
    /// </summary>
    /// <param name="bitmapFrameInfo"><see cref="BitmapFrameInfo"/> to render</param>
    /// <param name="destRect">Destination rectangle</param>
    /// <param name="srcRect">Source rectangle</param>
    /// <param name="graphicsUnit">Source unit of measure</param>
    void DrawImage(BitmapFrameInfo bitmapFrameInfo, Bounds destRect, Bounds srcRect, GraphicsUnit graphicsUnit);

    /// <summary>
    /// Draws the image represented by the specified <see cref="BitmapFrameInfo"/> object
    /// at the specified location and with the specified size and opacity.
    /// </summary>
    /// <param name="bitmapFrameInfo"><see cref="BitmapFrameInfo"/> to render</param>
    /// <param name="destRect">Destination rectangle</param>
    /// <param name="srcRect">Source rectangle</param>
    /// <param name="graphicsUnit">Source unit of measure</param>
    /// <param name="opacity">Image opacity</param>
    void DrawImage(BitmapFrameInfo bitmapFrameInfo, Bounds destRect, Bounds srcRect, GraphicsUnit graphicsUnit, float opacity);

    /// <summary>
    /// Draws the image represented by the specified <see cref="BitmapFrameInfo"/> object at the specified location.
    /// The image is drawn at the native size without reading potential DPI metadata from the <see cref="BitmapFrameInfo"/> object.
    /// </summary>
    /// <param name="bitmapFrameInfo"><see cref="BitmapFrameInfo"/> to render</param>
    /// <param name="location">Destination location object</param>
    void DrawImageUnscaled(BitmapFrameInfo bitmapFrameInfo, System.Numerics.Vector2 location);

    /// <summary>
    /// Draws a path using the specified pen.
    /// </summary>
    /// <param name="pen">Pen to draw.</param>
    /// <param name="path">Path to draw.</param>
    void DrawPath(Pen2 pen, PathBuilder path);

    /// <summary>
    /// Draws a path using the specified pen and fill.
    /// </summary>
    /// <param name="pen">Pen to draw.</param>
    /// <param name="brush">Brush to fill</param>
    /// <param name="path">Path to draw.</param>
    void DrawPath(Pen2 pen, ColorValue2 brush, PathBuilder path);

    /// <summary>
    /// Prepares the graphics context to update the clipping region.
    /// </summary>
    void IntersectClip(Bounds rectangle);

    /// <summary>
    /// Prepares the graphics context to update the clipping region.
    /// </summary>
    void IntersectClip(PathBuilder path);

    /// <summary>
    /// Fills the interior of a path using a specified brush.
    /// </summary>
    /// <param name="brush">Brush to fill.</param>
    /// <param name="path">Path to fill.</param>
    void FillPath(ColorValue2 brush, PathBuilder path);

    /// <summary>
    /// Renders the text on the renderer output canvas.
    /// </summary>
    /// <param name="owner">Owner of this text</param>
    /// <param name="text">Text to render</param>
    /// <param name="font">Font to use</param>
    /// <param name="color"><see cref="FixedRGBA"/> value of the color.</param>
    /// <param name="svgTextAnchor">Where to anchor the text horizontally in relation to the start point</param>
    /// <param name="xOffsets">X offsets for each character of <paramref name="text"/> to render.</param>
    /// <param name="yOffsets">Y offsets for each character of <paramref name="text"/> to render.</param>
    void DrawText(SvgElement owner, string text, TextFont font, ColorValue2 color,
        SvgTextAnchor svgTextAnchor, System.Collections.Generic.IList<SvgUnit> xOffsets,
        System.Collections.Generic.IList<SvgUnit> yOffsets);

    /// <summary>
    /// Get the boundable bound on the canvas.
    /// </summary>
    /// <returns>Bounds of the boundable on the canvas.</returns>
    ISvgBoundable GetBoundable();

    /// <summary>
    /// Pop the last boundable bound on the canvas.
    /// </summary>
    ISvgBoundable PopBoundable();

    /// <summary>
    /// Set the boundable bound on the canvas.
    /// </summary>
    /// <param name="boundable">The boundable to be set on the canvas.</param>
    void SetBoundable(ISvgBoundable boundable);

    /// <summary>
    /// Appends a copy of the <paramref name="transform"/> to the current transformation matrix.
    /// </summary>
    /// <param name="transform">Transformation matrix to be appended to the current transformation.</param>
    void TransformPrepend(System.Numerics.Matrix3x2 transform);

    /// <summary>
    /// Translates the global transformation by the specified dimensions in the specified order.
    /// </summary>
    /// <param name="dx">X axis component of the translation.</param>
    /// <param name="dy">Y axis component of the translation.</param>
    void TranslatePrepend(float dx, float dy);

    /// <summary>
    /// Rotates the global transformation matrix in the specified order.
    /// </summary>
    /// <param name="fAngle">Angle of rotation in degrees.</param>
    void RotatePrepend(float fAngle);

    /// <summary>
    /// Scales the local geometric transformation by the specified amounts in the specified order.
    /// </summary>
    /// <param name="sx">Amount by which to scale the X axis by.</param>
    /// <param name="sy">Amount by which to scale the Y axis by.</param>
    void ScalePrepend(float sx, float sy);

    /// <summary>
    /// Push the current state onto the graphics stack
    /// </summary>
    void Push();

    /// <summary>
    /// Pop a new state from the graphics stack
    /// </summary>
    void Pop();

    /// <summary>
    /// Pushes a new layer with the specified blend mode and opacity onto the graphics stack
    /// </summary>
    /// <param name="blendMode">Blend mode for the new layer. Defaults to <see cref="BlendMode2.Normal"/>.</param>
    /// <param name="opacity">Opacity for the new layer (0.0 to 1.0). Defaults to 1.0.</param>
    void PushLayer(BlendMode2 blendMode = BlendMode2.Normal, double opacity = 1.0);

    /// <summary>
    /// Pops a layer from the graphics stack and composites it
    /// </summary>
    void PopLayer();
}
