/*
 * Walks the elements of a content container and replays them as calls on a ColorPainter: text,
 * paths, images, forms, shadings, nested groups and marked-content marks. The renderer tracks the
 * current transformation matrix, so each element emits only the change from the previous matrix.
 * It writes graphics state through ColorFactory.WriteGraphicsState with one shared identity-keyed
 * resource map. Text objects keep a TextState holding the last text matrix, used to choose short
 * relative-move operators, and a count of marks opened inside the text object, which are closed
 * before the text ends. Groups save and restore both the painter state and CurrentState around a
 * recursive RenderContent call.
 */
using System;
using System.Collections.Generic;

internal sealed class ContentRenderer3 : RendererBase
{
    /// <summary>
    /// Receives every drawing call, and in the constructor also begins the default layer.
    /// </summary>
    private readonly ColorPainter painter;

    /// <summary>
    /// Passed along with each element's state to WriteGraphicsState.
    /// </summary>
    private readonly bool includeGraphics;

    /// <summary>
    /// Counts marked sections begun and not yet ended, across text and page level. End marks seen
    /// while it is zero emit nothing.
    /// </summary>
    private int markedContentDepth;

    /// <summary>
    /// Keys are matched by reference rather than by value. The same map goes to every
    /// WriteGraphicsState call, so it lasts for the whole rendering.
    /// </summary>
    private readonly IDictionary<DefaultValueSource, DefaultValueSource> resourceMap = new Dictionary<DefaultValueSource, DefaultValueSource>((IEqualityComparer<DefaultValueSource>)IdentityComparer.Instance);

    /// <summary>
    /// One TextState is reused for every text object, and RenderText resets it at the start.
    /// </summary>
    private readonly TextState textState = new TextState();

    internal ContentRenderer3(PdfDocument2 document, ContentContainer container, ColorPainter colorPainter, bool includeGraphics = true, ContentId contentId = null)
    : base(document, contentId, container)
    {
        painter = colorPainter;
        this.includeGraphics = includeGraphics;
        LayerSet layers = container.Owner.Document.Catalog.GetLayers();

        // When the catalog has layers, the default configuration's layer is begun before any
        // content, with its bounds as lower-left and upper-right points when present.
        if (layers != null)
        {
            LayerConfiguration configuration = layers.GetDefaultConfiguration();
            BoundingBox2 bounds = configuration.GetBounds();

            if (bounds == null)
            {
                colorPainter.BeginLayer(configuration.GetName());
            }
            else
            {
                colorPainter.BeginLayer(configuration.GetName(), new Point2D(bounds.Left(), bounds.Bottom()), new Point2D(bounds.Right(), bounds.Top()));
            }
        }
    }

    /// <summary>
    /// Loads the container, then dispatches each element by kind, skipping kinds not listed. Groups
    /// call back into this method for their own content.
    /// </summary>
    public void RenderContent(ContentContainer container)
    {
        container.EnsureLoaded();
        foreach (ContentElement element in container.GetElements())
        {
            switch (element.GetKind())
            {
            case ContentKind3.Text:
                RenderText(element);
                break;
            case ContentKind3.Path:
                RenderPath(element);
                break;
            case ContentKind3.Image:
            {
                PictureElement picture = (PictureElement)element.GetItem();
                RenderPicture(picture);
                break;
            }
            case ContentKind3.Form:
            {
                FormNode form = (FormNode)element.GetItem();
                RenderForm(form);
                break;
            }
            case ContentKind3.Shading:
            {
                ShadingElement shading = (ShadingElement)element.GetItem();
                RenderShading(shading);
                break;
            }
            case ContentKind3.Group:
            {
                AnchoredShape group = (AnchoredShape)element.GetItem();
                RenderGroup(group);
                break;
            }
            case ContentKind3.Mark:
            {
                RangeMarkerNode mark = (RangeMarkerNode)element.GetItem();
                RenderMark(mark);
                break;
            }
            }
        }
    }

    private void RenderText(ContentElement element)
    {
        // Only the matrix is set here; graphics state is written per item by RenderTextItem.
        PrepareElement(element.GetTextElement(), updateGfxState: false);
        painter.BeginText();
        Level = ObjectLevel.TextObject;
        textState.Reset();

        using (ContentElement.ItemEnumerator items = element.GetItems())
        {
            while (items.MoveNext())
            {
                ContentItem item = items.Current;
                switch (item.GetKind())
                {
                case ContentKind3.Text:
                {
                    ContainerItem textItem = (ContainerItem)item;
                    RenderTextItem(textItem, textItem.GetText());
                    break;
                }
                case ContentKind3.Mark:
                {
                    RenderMark((RangeMarkerNode)item);
                    break;
                }
                }
            }
        }

        // Marks begun inside this text object but never ended are closed here, decrementing both
        // counters, so marked content doesn't run past the end of the text object.
        while (textState.depth > 0)
        {
            markedContentDepth--;
            textState.depth--;
            painter.EndMarkedContent();
        }

        Level = ObjectLevel.PageDescriptionLevel;
        painter.EndText();
    }

    /// <summary>
    /// A short relative-move form is used when the new text matrix differs from the previous one by
    /// a translation whose coordinates equal their StopMarker.Sentinel.Round value; otherwise the
    /// full matrix is written. For example, with leading 12, a previous line at (72,700) and a
    /// string at (72,688), the offset is (0,-12). That equals minus the leading with x at 0, so the
    /// next-line form is chosen.
    /// </summary>
    private void RenderTextItem(ContainerItem item, FormulaValue2 text)
    {
        Point2D offset;
        if (textState.start.TryGetOffset(ref item.TextMatrix, out offset) && offset.X() == StopMarker.Sentinel.Round(offset.X()) && offset.Y() == StopMarker.Sentinel.Round(offset.Y()))
        {
            EvaluationContext textParams = item.State.GetTextState();
            double leading = textParams.Leading();
            switch (text.GetValue().GetObjectType())
            {
            case PdfObjectType.String:
                if (StopMarker.Sentinel.Equals(offset.Y(), 0.0 - leading))
                {
                    if (StopMarker.Sentinel.Equals(offset.X(), 0.0))
                    {
                        double previousCharSpacing = CurrentState.GetTextState().CharacterSpacing();
                        double previousWordSpacing = CurrentState.GetTextState().WordSpacing();
                        double charSpacing = textParams.CharacterSpacing();
                        double wordSpacing = textParams.WordSpacing();
                        // The two results choose between the combined spacing form and the plain
                        // next-line form below.
                        bool charSpacingChanged = ColorFactory.TrySetCharacterSpacing(this, charSpacing, textParams.IsSpecified(EvaluationContext.TextProperty.CharacterSpacing));
                        bool wordSpacingChanged = ColorFactory.TrySetWordSpacing(this, wordSpacing, textParams.IsSpecified(EvaluationContext.TextProperty.WordSpacing));
                        // Both spacings changed, so the form that sets word and character spacing
                        // together with moving to the next line is used.
                        if (charSpacingChanged && wordSpacingChanged)
                        {
                            WriteState(item);
                            painter.NextLineShowText(wordSpacing, charSpacing, text);
                        }
                        else if (charSpacingChanged)
                        {
                            // Only character spacing changed, so the tracked value is put back to
                            // its previous value before WriteState, and the plain next-line form
                            // is used.
                            CurrentState.GetTextState().SetCharacterSpacing(previousCharSpacing);

                            WriteState(item);
                            painter.NextLineShowText(text);
                        }
                        else
                        {
                            // The same restore is done for word spacing when only it changed.
                            if (wordSpacingChanged)
                            {
                                CurrentState.GetTextState().SetWordSpacing(previousWordSpacing);
                            }

                            WriteState(item);
                            painter.NextLineShowText(text);
                        }
                    }
                    else if (ColorFactory.TrySetLeading(this, leading, textParams.IsSpecified(EvaluationContext.TextProperty.Leading)))
                    {
                        WriteState(item);
                        painter.MoveTextSetLeading(offset);
                        painter.ShowText(text);
                    }
                    else
                    {
                        WriteState(item);
                        painter.MoveText(offset);
                        painter.ShowText(text);
                    }
                }
                else
                {
                    WriteState(item);
                    painter.MoveText(offset);
                    painter.ShowText(text);
                }

                break;
            case PdfObjectType.Array:
                if (StopMarker.Sentinel.Equals(offset.Y(), 0.0 - leading))
                {
                    if (StopMarker.Sentinel.Equals(offset.X(), 0.0))
                    {
                        WriteState(item);
                        // For arrays, the x-zero case uses the argument-less move to the next line
                        // and then shows the array.
                        painter.MoveText();
                        painter.ShowTextArray(text);
                    }
                    else if (ColorFactory.TrySetLeading(this, leading, textParams.IsSpecified(EvaluationContext.TextProperty.Leading)))
                    {
                        WriteState(item);
                        painter.MoveTextSetLeading(offset);
                        painter.ShowTextArray(text);
                    }
                    else
                    {
                        WriteState(item);
                        painter.MoveText(offset);
                        painter.ShowTextArray(text);
                    }
                }
                else
                {
                    WriteState(item);
                    painter.MoveText(offset);
                    painter.ShowTextArray(text);
                }

                break;
            }
        }
        else
        {
            // With no usable translation, the full text matrix is written and the text object
            // renders itself through the painter.
            WriteState(item);
            WriteTextMatrix(item.TextMatrix);
            text.Accept(painter);
        }

        // Every item updates the reference matrix, so the next offset is measured from this item.
        textState.start = item.TextMatrix;
    }

    private void WriteTextMatrix(in Matrix matrix)
    {
        painter.SetTextMatrix(matrix.A, matrix.B, matrix.C, matrix.D, matrix.E, matrix.F);
    }

    private void RenderPath(ContentElement element)
    {
        // With no subpaths nothing is emitted, not even the element's matrix or state.
        IEnumerator<PathShape2> paths = element.GetSubpaths().GetEnumerator();
        bool alreadyClosed = false;

        if (paths.MoveNext())
        {
            ShapePath shape = (ShapePath)element.GetPathElement();
            PrepareElement(shape, updateGfxState: true);
            PaintTarget mode = shape.PaintMode;
            PathShape2 path = null;
            bool stroke = PaintModeExtensions.HasFlag(mode, PaintTarget.Stroke);
            bool hasMore = true;
            while (hasMore)
            {
                path = paths.Current;
                hasMore = paths.MoveNext();
                // Every subpath but the last is rendered with true, and the last one too unless
                // stroking. The result for the last subpath tells the close variants below whether
                // it already closed itself.
                alreadyClosed = path.Render(painter, hasMore || !stroke);
            }

            // Clipping is applied after the path is built and before the paint call, taking its
            // rule from shape.StrokePaint.
            if (PaintModeExtensions.HasFlag(mode, PaintTarget.Clip))
            {
                switch (shape.StrokePaint)
                {
                case FillMode.NonzeroWindingNumber:
                    painter.Clip();
                    break;
                case FillMode.EvenOdd:
                    painter.ClipEvenOdd();
                    break;
                }
            }

            // path holds the last subpath here. The close-and-paint form is used when that subpath
            // is closed and Render didn't already close it.
            if (PaintModeExtensions.HasFlag(mode, PaintTarget.FillAndStroke))
            {
                switch (shape.FillPaint)
                {
                case FillMode.NonzeroWindingNumber:
                {
                    if (path.GetIsClosed() && !alreadyClosed)
                    {
                        painter.CloseFillStroke();
                        break;
                    }

                    painter.FillStroke();
                    break;
                }
                case FillMode.EvenOdd:
                {
                    if (path.GetIsClosed() && !alreadyClosed)
                    {
                        painter.CloseFillStrokeEvenOdd();
                        break;
                    }

                    painter.FillStrokeEvenOdd();
                    break;
                }
                }
            }
            else if (stroke)
            {
                if (path.GetIsClosed() && !alreadyClosed)
                {
                    painter.CloseStroke();
                }
                else
                {
                    painter.Stroke();
                }
            }
            else if (PaintModeExtensions.HasFlag(mode, PaintTarget.Fill))
            {
                switch (shape.FillPaint)
                {
                case FillMode.NonzeroWindingNumber:
                    painter.Fill();
                    break;
                case FillMode.EvenOdd:
                    painter.FillEvenOdd();
                    break;
                }
            }
            else
            {
                // A path with no paint flag is ended without painting.
                painter.EndPath();
            }
        }
    }

    private void RenderPicture(PictureElement picture)
    {
        PrepareElement(picture, updateGfxState: true);
        // Inline images are written from their stream, and other images are drawn as XObjects.
        if (picture.IsInline)
        {
            painter.DrawInlineImage(picture.Stream);
        }
        else
        {
            painter.DrawXObject((PdfObjectBase)picture.Stream);
        }
    }

    private void RenderForm(FormNode form)
    {
        PdfObjectBase xObject = form.GetXObject();
        PrepareElement(form, updateGfxState: true);
        painter.DrawXObject(xObject);
    }

    private void RenderShading(ShadingElement shading)
    {
        PrepareElement(shading, updateGfxState: true);

        painter.DrawXObject(shading.Shading);
    }

    private void RenderGroup(AnchoredShape group)
    {
        // The transform is set before SaveState, so the saved painter state includes it. After the
        // nested content, CurrentState is restored from the clone to match painter.RestoreState.
        SetMatrix(ref group.Transform);
        painter.SaveState();
        ContentId state = CloneState();
        BeginGroup(group);
        RenderContent(group.GetContent());
        EndGroup();
        CurrentState = state;
        painter.RestoreState();
    }

    private void RenderMark(RangeMarkerNode mark)
    {
        switch (mark.GetPosition())
        {
        case MarkBoundary.Point:
            // Missing or empty properties use the overload without a property list.
            if ((mark.properties == null) || mark.properties.IsEmpty())
            {
                painter.MarkPoint(mark.style);
            }
            else
            {
                painter.MarkPoint(mark.style, mark.properties);
            }

            break;
        case MarkBoundary.Start:
            if ((mark.properties == null) || mark.properties.IsEmpty())
            {
                painter.BeginMarkedContent(mark.style);
            }
            else
            {
                painter.BeginMarkedContent(mark.style, mark.properties);
            }

            markedContentDepth++;
            // Begins inside a text object are also counted in textState, so RenderText can close
            // them.
            if (Level == ObjectLevel.TextObject)
            {
                textState.depth++;
            }

            break;
        case MarkBoundary.End:
            // Unmatched ends are dropped instead of being emitted.
            if (markedContentDepth > 0)
            {
                markedContentDepth--;
                if (Level == ObjectLevel.TextObject)
                {
                    textState.depth--;
                }

                painter.EndMarkedContent();
            }

            break;
        }
    }

    private void PrepareElement(Element7 element, bool updateGfxState)
    {
        // With an identity base matrix, or when the element lacks the DeviceIndependent effect,
        // only the element's transform is set and state is written if requested. Otherwise the
        // default line format is applied and state is written under the base matrix combined with
        // the element's transform, and the element's transform is set afterwards. In that path
        // state is written even when updateGfxState is false.
        if (element.State.GetGraphicsState().BaseMatrix.IsIdentity() || (!ColorFactory.HasEffect(element.GetFlags(), EffectTarget.DeviceIndependent)))
        {
            SetMatrix(ref element.Transform);
            if (updateGfxState)
            {
                WriteState(element);
            }

            return;
        }

        ColorFactory.ApplyLineFormat(this, LineFormat.Default, generateText: false);
        Matrix baseMatrix = element.State.GetGraphicsState().BaseMatrix;
        baseMatrix.Multiply(element.Transform);
        SetMatrix(ref baseMatrix);
        WriteState(element);
        SetMatrix(ref element.Transform);
    }

    private void SetMatrix(ref Matrix matrix)
    {
        // Only the change is emitted: the current matrix is inverted and the target appended,
        // which gives the relative matrix to concatenate. For example, a current translation
        // (10,0) and a target (30,5) produce a concat of translation (20,5). If the inversion
        // fails nothing is emitted, yet CurrentMatrix still becomes the target.
        if (!CurrentMatrix.IsEqual(ref matrix))
        {
            if (CurrentMatrix.Invert())
            {
                CurrentMatrix.Append(matrix);
                painter.ConcatMatrix(CurrentMatrix.A, CurrentMatrix.B, CurrentMatrix.C, CurrentMatrix.D, CurrentMatrix.E, CurrentMatrix.F);
            }

            CurrentMatrix = matrix;
        }
    }

    private void WriteState(Element7 element)
    {
        // Every state write goes through here, sharing includeGraphics and the resource map.
        ColorFactory.WriteGraphicsState(this, element.GetFlags(), ref element.State, painter, includeGraphics, resourceMap);
    }
}
