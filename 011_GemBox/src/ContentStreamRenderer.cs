/*
 * Replays a ContentElementCollection onto an IGraphicsContext by switching on each element's kind,
 * recursing into groups. Before each element is drawn, PrepareElement emits the transformation
 * matrix through ApplyMatrix, which skips output when the matrix is unchanged, and emits
 * graphics-state changes through GraphicsStateExtensions.ApplyChanges. Each text object is
 * bracketed by context.Reset and context.Commit. Inside a text object, textState keeps the
 * previous text matrix so that later items can be written relative to it. Marked-content sections
 * are counted so that unmatched end markers are ignored and sections left open inside a text
 * object are closed before it ends.
 */
using System.Collections.Generic;
using System.Diagnostics;

internal sealed class ContentStreamRenderer : ContentVisitorBase {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IGraphicsContext context;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly bool optimizeState;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int markedContentDepth;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IDictionary<Annotation2, Annotation2> annotationMap = new Dictionary<Annotation2, Annotation2>(AttributeSetComparer.Instance);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly TextStateStack textState = new TextStateStack();

    internal ContentStreamRenderer(PdfDocument document, ContentElementCollection content, IGraphicsContext context, bool optimizeState = true, ColorSpace3 colorSpace = null) : base(document, colorSpace, content) {
        this.context = context;
        this.optimizeState = optimizeState;

        // The context receives entry.alqt() alone, or together with two Point4 corners built from
        // the four values of bounds when alqv() returns them.
        if (content.Owner.budv.bucm.__n1ac6f579494279e4e092e863() is { } cell) {
            var entry = cell.GetCellData();
            if (entry.alqv() is { } bounds)
                context.__n08e0bdfad792bb59e6a5bb05(entry.alqt(), new Point4(bounds.bzhp(), bounds.bzhq()), 
                    new Point4(bounds.bzhr(), bounds.bzhs()));
            else
                context.__n08e0bdfad792bb59e6a5bb05(entry.alqt());
        }
    }

    public void RenderContent(ContentElementCollection content) {
        // The version is reset before enumeration starts; elements whose kind is not listed below
        // are skipped.
        content.ResetVersion();

        foreach (ElementPair item in content.EnumerateItems()) {
            switch (item.adzd()) {
                case PageElementKind.Text:
                    RenderTextObject(item);
                    break;

                case PageElementKind.Path:
                    RenderPath(item);
                    break;

                case PageElementKind.Image:
                    RenderImage((ImageElement) item.adze());
                    break;

                case PageElementKind.Form:
                    RenderForm((FormInstance) item.adze());
                    break;

                case PageElementKind.Shading:
                    RenderShading((ShadingShape) item.adze());
                    break;

                case PageElementKind.Group:
                    RenderGroup((ElementGroup) item.adze());
                    break;

                case PageElementKind.Mark:
                    RenderMarker((Element6) item.adze());
                    break;
            }
        }
    }

    private void RenderTextObject(ElementPair pair) {
        // Only the matrix is applied here, because state is applied per item in RenderTextItem.
        PrepareElement(pair.adzf(), false);
        context.Reset();
        currentScope = ContentScope.TextObject;
        textState.lky();

        using (var enumerator = pair.adzi()) {
            while (enumerator.MoveNext()) {
                var current = enumerator.Current;

                switch (current.__nb53b0d83d95d8fd8226d6141()) {
                    case PageElementKind.Text:
                        var textObject = (TextObject) current;
                        RenderTextItem(textObject, textObject.GetContent());
                        break;

                    case PageElementKind.Mark:
                        RenderMarker((Element6) current);
                        break;
                }
            }
        }

        // Any section opened inside the text object and still open is closed here, decrementing
        // both counters once per level, so nesting is balanced before Commit.
        while (textState.lkx > 0) {
            markedContentDepth--;
            textState.lkx--;
            context.__n0ec640810d55cc49adefd4d0();
        }

        currentScope = ContentScope.PageDescriptionLevel;
        context.Commit();
    }

    private void RenderTextItem(TextObject textObject, TextContent content) {
        // The shorter relative forms are used only when an offset from the previous text matrix is
        // found and both of its components are unchanged by DoubleComparer.lvc.bktb. Otherwise the
        // full matrix is written.
        if (textState.lku.TryFindMatchingOffset(ref textObject.ajky, out Point4 offset) && offset.bslh() == DoubleComparer.lvc.bktb(offset.bslh()) && offset.bsli() == DoubleComparer.lvc.bktb(offset.bsli())) {
            var state = textObject.Properties.bdal();
            double leading = state.aiiz();

            switch (content.bhug().__nf4a2788f9aeacdc340dc7741()) {
                case ValueKind.String: {
                        // An offset of (0, -leading) means the item starts on the next line at the
                        // current leading, so no offset needs to be written.
                        if (DoubleComparer.lvc.Equals(offset.bsli(), -leading)) {
                            if (DoubleComparer.lvc.Equals(offset.bslh(), 0d)) {
                                double previousCharacterSpacing = bvns.bdal().aiit();
                                double previousWordSpacing = bvns.bdal().aiiv();
                                var characterSpacing = state.aiit();
                                var wordSpacing = state.aiiv();

                                bool characterSpacingSet = GraphicsStateExtensions.SetTextCharacterSpacing(this, characterSpacing, state.aijr(ConfigHost.cqi.CharacterSpacing));
                                bool wordSpacingSet = GraphicsStateExtensions.SetTextWordSpacing(this, wordSpacing, state.aijr(ConfigHost.cqi.WordSpacing));

                                // Only when both spacings were set are they passed along with the
                                // content.
                                if (characterSpacingSet & wordSpacingSet) {
                                    ApplyState(textObject);
                                    context.__n90a2fe8d22ceea21f8580762(wordSpacing, characterSpacing, content);
                                }
                                else {
                                    // Otherwise, the previous value is put back into bvns for
                                    // whichever spacing was set, then state is applied and the
                                    // content is emitted alone.
                                    if (characterSpacingSet) {
                                        bvns.bdal().aiiu(previousCharacterSpacing);
                                    }
                                    else if (wordSpacingSet) {
                                        bvns.bdal().aiiw(previousWordSpacing);
                                    }

                                    ApplyState(textObject);
                                    context.__n90a2fe8d22ceea21f8580762(content);
                                }
                            }
                            else if (GraphicsStateExtensions.SetTextLeading(this, leading, state.aijr(ConfigHost.cqi.Leading))) {
                                ApplyState(textObject);
                                context.DrawPolyline(offset);
                                context.DrawRectangle(content);
                            }
                            else {
                                ApplyState(textObject);
                                context.DrawLine(offset);
                                context.DrawRectangle(content);
                            }
                        }
                        else {
                            ApplyState(textObject);
                            context.DrawLine(offset);
                            context.DrawRectangle(content);
                        }

                        break;
                    }

                // Array content follows the same offset cases as strings, but ends with
                // FillRectangle, and the zero-offset case calls DrawLine without arguments.
                case ValueKind.Array: {
                        if (DoubleComparer.lvc.Equals(offset.bsli(), -leading)) {
                            if (DoubleComparer.lvc.Equals(offset.bslh(), 0d)) {
                                ApplyState(textObject);
                                context.DrawLine();
                                context.FillRectangle(content);
                            }
                            else if (GraphicsStateExtensions.SetTextLeading(this, leading, state.aijr(ConfigHost.cqi.Leading))) {
                                ApplyState(textObject);
                                context.DrawPolyline(offset);
                                context.FillRectangle(content);
                            }
                            else {
                                ApplyState(textObject);
                                context.DrawLine(offset);
                                context.FillRectangle(content);
                            }
                        }
                        else {
                            ApplyState(textObject);
                            context.DrawLine(offset);
                            context.FillRectangle(content);
                        }

                        break;
                    }
            }
        }
        else {
            ApplyState(textObject);
            // The fallback writes all six matrix components, then lets the content write itself to
            // the context.
            WriteMatrix(in textObject.ajky);
            content.bhun(context);
        }

        // This is recorded in every case, so the next item is compared with this one's matrix.
        textState.lku = textObject.ajky;
    }

    private void WriteMatrix(in AffineTransform2 matrix) {
        // The components are passed in M11, M12, M21, M22, OffsetX, OffsetY order.
        context.DrawCubicBezier(matrix.M11, matrix.M12, matrix.M21, matrix.M22, matrix.OffsetX, matrix.OffsetY);
    }

    private void RenderPath(ElementPair pair) {
        var enumerator = pair.adzh().GetEnumerator();

        // A path with no segments emits nothing, not even its matrix or state.
        if (enumerator.MoveNext()) {
            var shape = (ShapePath) pair.adzb();
            PrepareElement(shape, true);
            var paintMode = shape.aoad;

            bool stroke = FlagHelper.bexg(paintMode, FillRule2.Stroke), hasNext = true, handled = false;
            PathSegment segment = default;
            
            // Each segment learns whether it is followed by another. The flag is false only for
            // the last segment of a stroked path, and handled keeps the result from that last
            // segment.
            while (hasNext) {
                segment = enumerator.Current;
                hasNext = enumerator.MoveNext();
                handled = segment.anax(context, hasNext || !stroke);
            }

            // The clip operator is chosen by shape.StrokeBrush and is emitted before the painting
            // operator.
            if (FlagHelper.bexg(paintMode, FillRule2.Clip)) {
                switch (shape.StrokeBrush) {
                    case FillMode.NonzeroWindingNumber:
                        context.BeginGroup();
                        break;

                    case FillMode.EvenOdd:
                        context.ApplyClip();
                        break;
                }
            }

            // Each painting branch has two outcomes: one when the last segment's anan() is true
            // and that segment did not report handled, and the other in every remaining case.
            if (FlagHelper.bexg(paintMode, FillRule2.Fill | FillRule2.Stroke)) {
                switch (shape.FillBrush) {
                    case FillMode.NonzeroWindingNumber:
                        if (segment.anan() && !handled)
                            context.EndLayer();
                        else
                            context.Flush();

                        break;

                    case FillMode.EvenOdd:
                        if (segment.anan() && !handled)
                            context.BeginLayer();
                        else
                            context.ClearClip();

                        break;
                }
            }
            else if (stroke) {
                if (segment.anan() && !handled)
                    context.StrokeAndFillPath();
                else
                    context.FillPath();
            }
            else if (FlagHelper.bexg(paintMode, FillRule2.Fill)) {
                switch (shape.FillBrush) {
                    case FillMode.NonzeroWindingNumber:
                        context.SaveState();
                        break;

                    case FillMode.EvenOdd:
                        context.ResetTransform();
                        break;
                }
            }
            else
                context.EndGroup();
        }
    }

    private void RenderImage(ImageElement image) {
        PrepareElement(image, true);

        // Masked images pass the image object as is, while other images are cast to ContentObject2
        // first.
        if (image.imageMaskEnabled) {
            context.DrawText(image.imageObject);
        }
        else {
            var contentObject = (ContentObject2) image.imageObject;
            context.__n41557dae27086fecd11d0510(contentObject);
        }
    }

    private void RenderForm(FormInstance form) {
        var definition = form.GetDefinition();
        PrepareElement(form, true);
        context.__n41557dae27086fecd11d0510(definition);
    }

    private void RenderShading(ShadingShape shading) {
        PrepareElement(shading, true);
        context.__n41557dae27086fecd11d0510(shading.axge);
    }

    private void RenderGroup(ElementGroup group) {
        ApplyMatrix(ref group.Transform);
        context.BeginPath();
        // bvns is restored after the children are rendered, so state they changed does not carry
        // over to later siblings.
        var savedState = bvnt();
        rvm(group);
        RenderContent(group.Children());
        rvn();
        bvns = savedState;
        context.ClosePath();
    }

    private void RenderMarker(Element6 marker) {
        switch (marker.aujn()) {
            case MarkerKind.Point:
                // The one-argument overload is used when aujl is null or its bpyo() is true.
                if (marker.aujl is null || marker.aujl.bpyo())
                    context.DrawPath(marker.aujk);
                else
                    context.DrawPath(marker.aujk, marker.aujl);

                break;

            case MarkerKind.Start:
                if (marker.aujl is null || marker.aujl.bpyo())
                    context.__naece2ba9a6a700a0582689f4(marker.aujk);
                else
                    context.__naece2ba9a6a700a0582689f4(marker.aujk, marker.aujl);

                // When inside a text object, the open section is also counted in textState, so
                // RenderTextObject can close it.
                markedContentDepth++;

                if (currentScope == ContentScope.TextObject)
                    textState.lkx++;

                break;

            case MarkerKind.End:
                // An End marker with no open section is dropped instead of being sent to the
                // context.
                if (markedContentDepth > 0) {
                    markedContentDepth--;

                    if (currentScope == ContentScope.TextObject)
                        textState.lkx--;

                    context.__n0ec640810d55cc49adefd4d0();
                }

                break;
        }
    }

    private void PrepareElement(ShapeElement element, bool applyState) {
        // When bqhc is empty or the renderer lacks DeviceIndependent, only the element's own
        // matrix is applied, along with state if applyState is true.
        if (element.Properties.bdan().bqhc.IsEmpty() || !GraphicsStateExtensions.HasFlag(element.GetRenderer(), ColorUsage.DeviceIndependent)) {
            ApplyMatrix(ref element.Transform);

            if (applyState)
                ApplyState(element);
        }
        else {
            // Otherwise, the soft mask is set and state is applied under bqhc with the element
            // transform prepended. The element transform alone is then applied, and in this branch
            // state is applied even when applyState is false.
            GraphicsStateExtensions.SetSoftMask(this, SoftMask.TypeName, false);
            AffineTransform2 matrix = element.Properties.bdan().bqhc;
            matrix.PrependMatrix(in element.Transform);
            ApplyMatrix(ref matrix);
            ApplyState(element);
            ApplyMatrix(ref element.Transform);
        }
    }

    private void ApplyMatrix(ref AffineTransform2 matrix) {
        // When the current matrix is invertible, its composition with the new matrix is sent to
        // the context; otherwise nothing is emitted. In both cases the new matrix becomes
        // currentMatrix for the next comparison.
        if (!currentMatrix.ValueEquals(ref matrix)) {
            if (currentMatrix.IsInvertible()) {
                currentMatrix.AppendMatrix(in matrix);
                context.__n9887cdd18044325aafe05dd9(currentMatrix.M11, currentMatrix.M12, currentMatrix.M21, currentMatrix.M22, currentMatrix.OffsetX, currentMatrix.OffsetY);
            }

            currentMatrix = matrix;
        }
    }

    private void ApplyState(ShapeElement element) {
        // optimizeState and the shared annotationMap are passed through unchanged.
        GraphicsStateExtensions.ApplyChanges(this, element.GetRenderer(), ref element.Properties, context, optimizeState, annotationMap);
    }
}
