/*
 * Adapts IGraphicsContext calls to an OperandSink: each method passes its arguments to one sink
 * method, splitting every Point4 into its bslh and bsli numbers and casting enum arguments to int.
 * Arguments that are objects rather than plain numbers are first registered through bvua on the
 * matching collection of the resource dictionary, and the value that call returns is what reaches
 * the sink. The adapter owns the sink: Dispose disposes it and then flushes the dictionary's
 * sub-resources, once.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

/// <summary>
/// Forwards graphics and text operations to an operand sink and registers the used resources.
/// </summary>
internal sealed class ContentWriterAdapter : IGraphicsContext, IDisposable {

    /// <summary>
    /// Receives every operation; the adapter owns it and disposes it in Dispose.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly OperandSink sink;
    /// <summary>
    /// Objects passed as resources are registered here through bvua on the matching collection, and
    /// the dictionary has its sub-resources flushed in Dispose.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly PdfResourceDictionary resources;
    /// <summary>
    /// Set by the first Dispose so that later calls do nothing.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private bool disposed;

    internal ContentWriterAdapter(OperandSink context, PdfResourceDictionary data) {

        sink = context;
        resources = data;
    }

    public void SetWidth(double value) {
        sink.__nb82d69a542b703b9eca7cd42(value);
    }

    /// <summary>
    /// The enum reaches the sink as its int value; SetFont and SetColorSpace do the same.
    /// </summary>
    public void SetFillBrush(LineCap2 value) {
        sink.__na4f9f65fe2892159a1070950((int) value);
    }

    public void SetFont(BlendKind value) {
        sink.__nb67e790557ad1bf3f2aea29f((int) value);
    }

    public void SetOpacity(double value) {
        sink.__n719f9911f8d8cf325d6086a8(value);
    }

    /// <summary>
    /// One locked empty array shared by every adapter, used by SetStrokeStyle when avds returns
    /// null so that the sink always gets an array.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfArray emptyArray = CreateEmptyArray();

    public void SetStrokeStyle(CellValue value) {

        // For example, a value whose avds is null reaches the sink as the shared empty array
        // together with its avdq.
        sink.__n213b9588d13bd73e44c688cc(value.avds() ?? emptyArray, value.avdq());
    }

    private static PdfArray CreateEmptyArray() {

        // The shared array is locked, therefore reusing it is safe.
        PdfArray result = PdfArray.bbxq();
        result.LockDeep();
        return result;
    }

    public void SetLineCap(ColorIntentValue value) {
        sink.__nc099e8ca2d2a9017873c01da(value.bhpd());
    }

    public void SetRotation(double value) {
        sink.__n2677f7df60645f280528b345(value);
    }

    public void SetTransform(Annotation2 value) {
        // The annotation is registered in the annotation collection of the resources, and the
        // value bvua returns is what the sink receives, not the annotation itself.
        sink.__n0df8c03fa97472334389956d(resources.GetAnnotations().bvua(value));
    }

    public void BeginPath() {
        sink.__na4e999f99944d6912c694d2a();
    }

    public void ClosePath() {
        sink.__n4b0990d290aeabcdf32ff276();
    }

    public void SetMatrix(double valueA, double valueB, double valueC,
                          double valueD, double valueE, double valueF) {
        sink.__n4b5721fa89ee5b59d8159639(valueA, valueB, valueC, valueD, valueE, valueF);
    }

    /// <summary>
    /// A Point4 is passed as two numbers, bslh first and bsli second; every other point method here
    /// keeps the same order.
    /// </summary>
    public void MoveTo3(Point4 value) {
        sink.__n7540ad93e11010b41bdf29cb(value.bslh(), value.bsli());
    }

    public void MoveTo(Point4 value) {
        sink.__n9f30f800f1ef61f0b3e381c6(value.bslh(), value.bsli());
    }

    public void CurveTo(Point4 valueA, Point4 valueB, Point4 valueC) {
        sink.__nb0e7fdaea8333843535d55d1(valueA.bslh(), valueA.bsli(), valueB.bslh(), valueB.bsli(), valueC.bslh(), valueC.bsli());
    }

    public void QuadraticBezierTo(Point4 value, Point4 valueBC) {
        sink.__nef6e2631b258aadbc2be688f(value.bslh(), value.bsli(), valueBC.bslh(), valueBC.bsli());
    }

    public void ArcTo(Point4 value, Point4 valueAB) {
        sink.__n6554d5e994375050a0d8259c(value.bslh(), value.bsli(), valueAB.bslh(), valueAB.bsli());
    }

    public void StrokePath() {
        sink.__n0cf568ce88eb9008240101a8();
    }

    public void AddEllipse(Point4 value, double width, double height) {
        sink.__nf0f4ee035a852f372affa6e4(value.bslh(), value.bsli(), width, height);
    }

    public void FillPath() {
        sink.__n6c4d964b48cbceb1771e6f3d();
    }

    public void StrokeAndFillPath() {
        sink.__n2fbfc29473fedacdadc7ea4e();
    }

    public void SaveState() {
        sink.__n5453272e0a181f0d6d6fc8dd();
    }

    public void RestoreState() {
        sink.__n148bc7c53bc8c69cd3f9e157();
    }

    public void ResetTransform() {
        sink.__n51c5da0fbef5fe5ce2305c2f();
    }

    public void Flush() {
        sink.__n90231fb2f78ba8180f2a8871();
    }

    public void ClearClip() {
        sink.__n4fc290a80a5370543c6bf7f9();
    }

    public void EndLayer() {
        sink.__nf2857fa9c7e9947de751431a();
    }

    public void BeginLayer() {
        sink.__n79bc73bb612157241ca54342();
    }

    public void EndGroup() {
        sink.__n78b26edf4cf7807d9395d066();
    }

    public void BeginGroup() {
        sink.__nb0db670e3d4388f93fb771d4();
    }

    public void ApplyClip() {
        sink.__n838094b2d1ed46183e4f7ab6();
    }

    public void Reset() {
        sink.__ne74d936f17817b56e32e8d3e();
    }

    public void Commit() {
        sink.__n6c8b208f3632e7ed7155f8e1();
    }

    public void SetMiterLimit(double width) {
        sink.__n795ab0ae8c3b32d14b37ae1c(width);
    }

    public void SetFlatness(double height) {
        sink.__ncf1767948e103fb65b6dece6(height);
    }

    public void SetShadowBlur(double width) {
        sink.__nd966a9c94b6a225273a7e211(width);
    }

    public void SetLeading(double height) {
        sink.__n1878b220cfbc84f1bcde12ac(height);
    }

    /// <summary>
    /// The font goes through GetShadings().bvua, and the returned value is written together with
    /// width.
    /// </summary>
    public void SetFontResource(FontBase font, double width) {
        sink.__n8201278b2b03a17c5b759ec3(resources.GetShadings().bvua(font), width);
    }

    public void SetColorSpace(PaintMode cap) {
        sink.__n147f7612cb564749a6ee0f6e((int) cap);
    }

    public void SetScale(double limit) {
        sink.__nbcc1d9ccb94079d1dda1cf72(limit);
    }

    public void DrawLine(Point4 value) {
        sink.__n2d939899c51c2bab43265b2e(value.bslh(), value.bsli());
    }

    public void DrawPolyline(Point4 value) {
        sink.__n2d68a328a21c2425b262012c(value.bslh(), value.bsli());
    }

    public void DrawCubicBezier(double valueA, double valueB, double valueC,
                                double valueD, double valueE, double valueF) {
        sink.__n523cc7f73a1b36d954e97bdb(valueA, valueB, valueC, valueD, valueE, valueF);
    }

    public void DrawLine() {
        sink.__nae50f8f94129ca022e2d8466();
    }

    /// <summary>
    /// TextContent from GlyphCollection.BuildContent holds a PdfString when the text is one part
    /// with no adjustment; this method and both ShowTextOnNextLine overloads cast to that form, so
    /// a content holding an array would fail the cast.
    /// </summary>
    public void DrawRectangle(TextContent value) {
        sink.__n43c5cc6355d815fa82a2ac68((PdfString) value.bhug());
    }

    public void ShowTextOnNextLine(TextContent value) {
        sink.__na07475756291f38a280328e5((PdfString) value.bhug());
    }

    public void ShowTextOnNextLine(double x, double y, TextContent value) {
        sink.__nfe419807d91078a7b58c7493(x, y, (PdfString) value.bhug());
    }

    /// <summary>
    /// Expects the array form that BuildContent produces when there are several parts or a nonzero
    /// adjustment, with numbers placed between the strings.
    /// </summary>
    public void FillRectangle(TextContent value) {
        sink.__n52a0d86b2c840150411d428c((PdfArray) value.bhug());
    }

    public void SetGlyphWidth(Point4 width) {
        sink.__nf65f03044ece26cd20b41c4f(width.bslh(), width.bsli());
    }

    public void SetGlyphWidth(Point4 width, Point4 boundingBoxLowerLeft,
                              Point4 boundingBoxUpperRight) {
        sink.__na508e8f82befa53b2bd7ae9c(width.bslh(), width.bsli(),
            boundingBoxLowerLeft.bslh(), boundingBoxLowerLeft.bsli(),
            boundingBoxUpperRight.bslh(), boundingBoxUpperRight.bsli());
    }

    /// <summary>
    /// A color space whose name value is already a Name is written as that name; any other is
    /// registered through GetFonts().bvua and the result is written. DrawImageMask does the same.
    /// </summary>
    public void DrawImage(ColorSpace value) {
        PdfValue valueObject = value.GetColorSpaceName();
        sink.__na3ef8eaea229e6501e6f7e05(valueObject.__nf4a2788f9aeacdc340dc7741() == ValueKind.Name
            ? (BinarySequence) valueObject : resources.GetFonts().bvua(value));
    }

    public void DrawImageMask(ColorSpace value) {
        PdfValue valueObject = value.GetColorSpaceName();
        sink.__nf2adc7dbdd9849c382addec8(valueObject.__nf4a2788f9aeacdc340dc7741() == ValueKind.Name
            ? (BinarySequence) valueObject : resources.GetFonts().bvua(value));
    }

    public void SetDashPattern(IList<double> values) {
        sink.__na0d85981e5c115c4c4512999(values);
    }

    public void SetDashPattern(IList<double> values, ParameterSet parameters) {
        // When parameters is null the sink gets null and nothing is registered; otherwise the
        // XObjects collection registers it. SetPositions with parameters works the same way.
        sink.__ne355cbd0be8c7d987f1236ef(values, parameters != null ? resources.GetXObjects().bvua(parameters) : null);
    }

    public void SetPositions(IList<double> values) {
        sink.__nd64a0fcad39963ad8092e266(values);
    }

    public void SetPositions(IList<double> values, ParameterSet parameters) {
        sink.__n63878f0946aa79f9eed67f7f(values, parameters != null ? resources.GetXObjects().bvua(parameters) : null);
    }

    public void SetDashOffset(double value) {
        sink.__n7aa54690994ce2826e44cb2f(value);
    }

    public void SetGradientOffset(double value) {
        sink.__n7632859cb4c02f8218136f52(value);
    }

    public void SetColorRgb(double value1, double value2, double value3) {
        sink.__nb14ddc019f35dc393246b132(value1, value2, value3);
    }

    public void SetStrokeRgb(double value1, double value2, double value3) {
        sink.__na90a780d99a29297522ba7cc(value1, value2, value3);
    }

    public void SetColorCmyk(double value1, double value2,
                             double value3, double value4) {
        sink.__n797b9536db738ab96a75fcf6(value1, value2, value3, value4);
    }

    public void SetStrokeCmyk(double value1, double value2,
                              double value3, double value4) {
        sink.__n7e6e4b93ebab98938f28b0c7(value1, value2, value3, value4);
    }

    public void SetGraphicsResource(PdfAnnotation value) {
        sink.__n58cf78bfef1f02806a4e9569(resources.GetExtGStates().bvua(value));
    }

    /// <summary>
    /// Writes the image's baeb dictionary. When its cfaf color space passes the atsk check, the
    /// entry keyed by PdfImage.mhk.utz() is first replaced by the registered resource value, so the
    /// written dictionary refers to the resource; afterwards cfaf is assigned back so that the
    /// image again holds the color space itself. Both edits happen inside BeginDeferral scopes.
    /// </summary>
    public void DrawText(PdfImage value) {
        ColorSpace colorSpace = value.cfaf;
        if (colorSpace != null && colorSpace.GetColorSpaceName().atsk().__naf5656e6cf3187def325bf9a()) {
            using (value.baeb.BeginDeferral())
                value.baeb[PdfImage.mhk.utz()] = resources.GetFonts().bvua(colorSpace);
            sink.__n0bb98e5c25c5f28d20f15326(value.baeb.bikd());
            using (value.baeb.BeginDeferral())
                value.cfaf = colorSpace;
        } else {
            // A null or unmatched color space leaves baeb as it is.
            sink.__n0bb98e5c25c5f28d20f15326(value.baeb.bikd());
        }
    }

    public void SetGraphicsResource(ContentObject2 value) {
        sink.__n70e31882aefbd550dde8ef87(resources.GetPatterns().bvua(value));
    }

    public void DrawPath(ElementInfo value) {
        sink.__n5f82047050818172fcf9fbb3(value.bwax());
    }

    public void DrawPath(ElementInfo value, htq parameters) {
        sink.__nae362ec81fea9c0ea1b6eafb(value.bwax(), GetParametersValue(parameters));
    }

    public void DrawInlineElement(ElementInfo value) {
        sink.__nd6b28058411d9cbd5452b3be(value.bwax());
    }

    public void DrawInlineElement(ElementInfo value, htq parameters) {
        sink.__nbd2f5241a18ac35c5987c403(value.bwax(), GetParametersValue(parameters));
    }

    public void EndInlineElement() {
        sink.__nce4a08dc47910796052090e4();
    }

    /// <summary>
    /// Parameters for which bpym is true are written inline: the method on the value is called
    /// first and its bpyh is returned; all others are registered in the properties collection.
    /// </summary>
    private PdfValue GetParametersValue(htq value) {

        if (value.bpym()) {

            value.__nceedd0e8e47e185f70559824();
            return value.bpyh;
        }

        return resources.GetProperties().bvua(value);
    }

    public void EndDocument() {
        sink.__n0fd325585825bf48567247d5();
    }

    public void BeginPage() {
        sink.__n77efd154cd3adbaa78f9ebf6();
    }

    /// <summary>
    /// Reads the sink's current page directly; the Add methods below only pass their handlers on to
    /// the sink.
    /// </summary>
    [SpecialName]
    public ContentRequest GetCurrentPage() {
        return sink.cflc;
    }

    [SpecialName]
    public void AddPageStarted(EventHandler<ContentEventArgs> value) {
        sink.__nee4c96e5eb6b2693fce1f554(value);
    }

    [SpecialName]
    public void AddPageEnded(EventHandler<ContentEventArgs> value) {
        sink.__nb45ed4a5c85c7d6b1f090065(value);
    }

    [SpecialName]
    public void AddFlushed(EventHandler value) {
        sink.__nc6fcd6f638546680288a5e82(value);
    }

    [SpecialName]
    public void AddClosed(EventHandler value) {
        sink.__n903aa86dbf2f67e29f8323df(value);
    }

    public void SetMetadata(PendingOperation value, ErrorInfo arguments) {
        sink.__n1cdf609f0201ebcdb125ff64(value, arguments);
    }

    public void SetLink(string value, ContentOperandList content) {
        sink.__n4237dbecf3e7ce922b4098b8(value, content);
    }

    public void EndPage() {
        sink.__n3926d75e249400307e514197();
    }

    public void SetTitle(string value) {
        sink.__nc30d35168f3920c2b9776ff6(value);
    }

    #region IDisposable

    /// <inheritdoc />
    public void Dispose() {

        // A second call returns here without touching the sink or the resources.
        if (disposed)
            return;

        // The flag is set before the sink is disposed, so if sink.Dispose or the flush throws, a
        // later call still returns early instead of trying again.
        disposed = true;
        sink.Dispose();
        resources.FlushSubResources();
    }

    #endregion
}
