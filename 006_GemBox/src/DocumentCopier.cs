/*
 * Copies a document element and everything under it into the destination document of an
 * ImportMapping, as a visitor that receives each source element together with its newly created
 * counterpart. CloneElement builds a copier, lets the source element accept it, and returns the
 * root element the base class has built. Each DoTranslate override fills one kind of new element
 * with the old one's formats, text and metadata. Formats are routed through the mapping so that
 * styles resolve to destination styles. All copiers share state through that mapping: its style
 * table, and a snapshot map that the document pass fills and content-control copying later reads.
 * A content control copied without a matching entry in that map keeps whatever snapshot reference
 * its new properties already had.
 */
using System;
using System.Collections.Generic;

using GemBox.Document;
using GemBox.Document.CustomMarkups;
using GemBox.Document.Drawing;
using GemBox.Document.Tables;

using TFactory  = GemBox.Document.DocumentModel;
using TMap      = GemBox.Document.ImportMapping;
using TReferent = GemBox.Document.Element;

/// <summary>
/// Visitor-based copier; the constructor is private, so instances exist only inside CloneElement.
/// </summary>
internal sealed class DocumentCopier : ImportContextBase
{

    /// <summary>
    /// The target document is always the mapping's destination document, and the character-style
    /// flag is handed straight to the base class.
    /// </summary>
    DocumentCopier(bool cloneCharacterStyles, TMap map)
        : base(map.DestinationDocument, cloneCharacterStyles, map) { }


    /// <summary>
    /// Every source style is looked up or added in the destination before the text and paragraph
    /// format collections are cloned, and the settings are copied between those two steps.
    /// </summary>
    protected override void DoTranslate(TFactory oldFactory, TFactory newFactory)
    {
        foreach (Style style in oldFactory.Styles)
            Mapping.GetOrAddDestinationStyle(style);

        CloneSettings(oldFactory.GetSettingsStore(), newFactory.GetSettingsStore());

        Mapping.CloneAll<TextStyle>(oldFactory, newFactory, true);
        Mapping.CloneAll<ParagraphProperties>(oldFactory, newFactory, true);
    }

    private void CloneSettings(SettingsStore oldStore, SettingsStore newStore)
    {
        // The current settings are transferred in one call, before any snapshot is cloned.
        newStore.SetSettings(oldStore.GetSettings());

        foreach (SettingsSnapshot oldSnapshot in oldStore.GetSnapshots())
        {
            var newSnapshot = oldSnapshot.Clone();

            // The old-to-new snapshot entry recorded here lets CloneContentControlProperties point
            // copied content controls at the new snapshot instead of the source one.
            Mapping.GetSnapshotMap()[oldSnapshot] = newSnapshot;
            newStore.GetSnapshots().Add(newSnapshot);
        }
    }


    protected override void DoTranslate(Section oldSection, Section newSection)
    {
        // Headers and footers are imported as children into the new section's own collection.
        ImportChildren(oldSection.HeadersFooters.GetItems(), newSection.HeadersFooters);
    }


    protected override void DoTranslate(Paragraph oldParagraph, Paragraph newParagraph)
    {
        // Paragraph format comes first; list format is cloned only when the source paragraph has
        // one; then the paragraph-mark character format; metadata is translated last with no
        // id-rewrite callback.
        Mapping.CloneCharacterStyleLinked<ParagraphProperties>(oldParagraph, oldParagraph.ParagraphFormat, newParagraph, true);

        if (oldParagraph.listFormat != null)
            Mapping.CloneParagraphListFormat(oldParagraph, newParagraph, true);

        Mapping.CloneCharacterStyleLinked<TextStyle>(oldParagraph, oldParagraph.CharacterFormatForParagraphMark, newParagraph, true);

        TMap.TranslateMetadata(oldParagraph, newParagraph, null);
    }


    protected override void DoTranslate(Table oldTable, Table newTable)
    {
        Mapping.CloneCharacterStyleLinked<TableProperties>(oldTable, oldTable.TableFormat, newTable, true);

        // The grid flag is copied only when the source has it disabled; otherwise the new table
        // keeps its own setting.
        if (oldTable.IsTableGridRepresentationDisabled())
            newTable.SetTableGridRepresentationDisabled(oldTable.Metadata.GetTableGridRepresentationDisabled());

        TMap.TranslateMetadata(oldTable, newTable, null);
    }


    protected override void DoTranslate(TableRow oldRow, TableRow newRow)
    {
        Mapping.CloneCharacterStyleLinked<ShapeProperties>(oldRow, oldRow.RowFormat, newRow, true);
        Mapping.CloneCharacterStyleLinked<TableState>(oldRow, oldRow.GetTablePrincipalFormat(), newRow, true);

        TMap.TranslateMetadata(oldRow, newRow, null);

        // The source row's index is carried across unchanged, as is the cell index in the cell
        // overload.
        newRow.originalRowIndex = oldRow.originalRowIndex;
    }


    protected override void DoTranslate(TableCell oldCell, TableCell newCell)
    {
        Mapping.CloneCharacterStyleLinked<CellStyleProperties>(oldCell, oldCell.CellFormat, newCell, true);

        TMap.TranslateMetadata(oldCell, newCell, null);

        newCell.originalCellIndex = oldCell.originalCellIndex;
    }


    protected override void DoTranslate(Field oldField, Field newField)
    {
        // Field state and text are set before the instruction elements are imported as children of
        // the new field.
        newField.IsDirty = oldField.IsDirty;
        newField.IsLocked = oldField.IsLocked;
        newField.SetCachedFieldValue(oldField.GetCachedFieldValue());
        newField.SetText(oldField.GetText());

        ImportChildren(oldField.InstructionElements, newField.InstructionElements);

        Mapping.CloneCharacterStyleLinked<TextStyle>(oldField, oldField.CharacterFormat, newField, true);
        TMap.TranslateMetadata(oldField, newField, null);
    }

    protected override void DoTranslate(Run oldRun, Run newRun)
    {
        newRun.SetText(oldRun.GetText());

        Mapping.CloneCharacterStyleLinked<TextStyle>(oldRun, oldRun.CharacterFormat, newRun, true);
        TMap.TranslateMetadata(oldRun, newRun, null);
    }


    protected override void DoTranslate(SpecialCharacter oldSpecialChar, SpecialCharacter newSpecialChar)
    {
        newSpecialChar.SetText(oldSpecialChar.GetText());

        Mapping.CloneCharacterStyleLinked<TextStyle>(oldSpecialChar, oldSpecialChar.CharacterFormat, newSpecialChar, true);
        TMap.TranslateMetadata(oldSpecialChar, newSpecialChar, null);
    }


    protected override void DoTranslate(Note oldNote, Note newNote)
    {
        newNote.SetText(oldNote.GetText());

        Mapping.CloneCharacterStyleLinked<TextStyle>(oldNote, oldNote.CharacterFormat, newNote, true);
        TMap.TranslateMetadata(oldNote, newNote, null);
    }


    protected override void DoTranslate(PreservedInline oldPrIlc, PreservedInline newPrIlc)
    {
        Mapping.CloneCharacterStyleLinked<TextStyle>(oldPrIlc, oldPrIlc.GetOrCreateRPrAlternateContent(), newPrIlc, true);

        // When metadata translation swaps an id, this callback rewrites the preserved element's
        // name text. It replaces the old id enclosed between the two resource-string delimiters
        // with the new id enclosed the same way. Nothing happens unless the new element's text is
        // a TypedName.
        Action<string, string> replaceIds = (oldId, newId) =>
        {
            if (newPrIlc.GetText() is TypedName name)
                name.SetName(name.GetName().Replace(
                    string.Concat(ResourceStrings.GetString(-1865007724), oldId, ResourceStrings.GetString(-1865220860)),
                    string.Concat(ResourceStrings.GetString(-1865007724), newId, ResourceStrings.GetString(-1865220860))));
        };

        TMap.TranslateMetadata(oldPrIlc, newPrIlc, replaceIds);
    }


    /// <summary>
    /// Shared part of the shape, group and chart overloads: character format, layout, positioning
    /// metadata, text, then metadata with a keyword-rewriting callback.
    /// </summary>
    void TranslateDrawingElement(DrawingElement oldElement, DrawingElement newElement)
    {
        Mapping.CloneCharacterStyleLinked<TextStyle>(oldElement, oldElement.CharacterFormat, newElement, true);

        newElement.Layout = oldElement.Layout.Clone();

        if (oldElement.HasCustomMetadata())
            newElement.SetMetadata(oldElement.Metadata.GetPositioningMarker());

        // Query-parameter text is replaced by the result of its Clone; any other text is assigned
        // as it is.
        newElement.SetText(oldElement.GetText() is QueryParameters parameters ? parameters.Clone() : oldElement.GetText());

        TMap.TranslateMetadata(oldElement, newElement, (oldId, newId) =>
        {
            if (newElement.GetText() is QueryParameters newParameters)
            {
                var options = newParameters.GetEncoder();

                if (options != null)
                {
                    // Each keyword of the encoder is rewritten in place, old delimited id to new
                    // delimited id; when there are no query parameters or no encoder, nothing
                    // changes.
                    for (int i = 0; i < options.GetKeywords().Count; ++i)
                        options.GetKeywords()[i] = options.GetKeywords()[i].Replace(
                            string.Concat(ResourceStrings.GetString(-1865007724), oldId, ResourceStrings.GetString(-1865220860)),
                            string.Concat(ResourceStrings.GetString(-1865007724), newId, ResourceStrings.GetString(-1865220860)));
                }
            }
        });
    }


    protected override void DoTranslate(PreservedDrawingElement oldPrIle, PreservedDrawingElement newPrIle) { }

    protected override void DoTranslate(Shape oldShape, Shape newShape)
    {
        TranslateDrawingElement(oldShape, newShape);
        // The drawing-element part runs first, then the shape-specific values; the adjust values
        // go into a new dictionary holding the same entries.
        newShape.SetShapeType(oldShape.ShapeType);
        newShape.SetFill(oldShape.Fill.CreateClone());
        newShape.SetOutline(oldShape.Outline.Clone());
        newShape.SetAdjustValues(new Dictionary<string, double>(oldShape.AdjustValues));
        newShape.SetFormulas(oldShape.GetFormulas());
    }

    protected override void DoTranslate(OleObject oldObj, OleObject newObj)
    {
        if (oldObj.GetDrawingElement() != null)
            newObj.SetDrawingElement((DrawingElement)CloneElement(oldObj.GetDrawingElement(), true, Mapping));
    }

    protected override void DoTranslate(Group oldGroup, Group newGroup)
    {
        TranslateDrawingElement(oldGroup, newGroup);
        newGroup.SetFill(oldGroup.Fill.CreateClone());
        // The group's transformed bounds are set from a Copy of the source rectangle through
        // MutateWith.
        newGroup.GetGroupTransformedBounds().MutateWith(oldGroup.GetGroupTransformedBounds().GetRectangle().Copy());
    }

    protected override void DoTranslate(TextBox oldTb, TextBox newTb)
    {
        // A text box is handled first as a shape, then gets its box format and, only when present,
        // online-video data rebuilt from the source video.
        DoTranslate((Shape)oldTb, (Shape)newTb);

        newTb.SetTextBoxFormat(oldTb.TextBoxFormat.Clone());

        if (oldTb.GetOnlineVideoTextBoxData() != null)
            newTb.CreateOnlineVideoTextBoxData(oldTb.GetOnlineVideoTextBoxData().GetOnlineVideo());
    }

    protected override void DoTranslate(Picture oldPic, Picture newPic)
    {
        // Shape translation runs first so the brush prepared below is not replaced after the
        // effects are set.
        DoTranslate((Shape)oldPic, (Shape)newPic);

        // The null-conditional chain skips all of the effect handling when the source has no
        // brush, no content or no effects.
        var oldEffects = oldPic.pictureBrush?.PictureContent?.bitmapEffects;

        if (oldEffects != null)
        {
            var newPictureBrush = newPic.pictureBrush;

            // A missing brush or picture content is created first so the effects have somewhere to
            // go; the placeholder content has an unknown type and no bytes.
            if (newPictureBrush == null)
                newPic.pictureBrush = newPictureBrush = new PictureBrush();

            if (newPictureBrush.PictureContent == null)
                newPictureBrush.PictureContent = new PictureContent(new Content(ContentTypeMapper.GetContentType(PictureContentType.Unknown), Array.Empty<byte>()));

            newPictureBrush.PictureContent.bitmapEffects = (GemBox.Drawing.Imaging.BitmapEffects)oldEffects.Clone();
        }

        // A missing online video on the source also leaves the new picture without one.
        newPic.OnlineVideo = oldPic.OnlineVideo?.Clone();
    }

    protected override void DoTranslate(Chart oldChart, Chart newChart)
    {
        TranslateDrawingElement(oldChart, newChart);
    }

    protected override void DoTranslate(BlockContentControl oldBsdt, BlockContentControl newBsdt)
    {
        CloneContentControlProperties(oldBsdt.Properties, newBsdt.Properties);

        TMap.TranslateMetadata(oldBsdt, newBsdt, null);
    }

    protected override void DoTranslate(InlineContentControl oldIsdt, InlineContentControl newIsdt)
    {
        // Unlike the block overload, the inline control also takes the source text.
        newIsdt.SetText(oldIsdt.GetText());

        CloneContentControlProperties(oldIsdt.Properties, newIsdt.Properties);

        TMap.TranslateMetadata(oldIsdt, newIsdt, null);
    }

    protected override void DoTranslate(AlignmentTab oldElement, AlignmentTab newElement)
    {
        newElement.SetText(oldElement.GetText());

        Mapping.CloneCharacterStyleLinked<TextStyle>(oldElement, oldElement.CharacterFormat, newElement, true);

        TMap.TranslateMetadata(oldElement, newElement, null);
    }


    void CloneContentControlProperties(ContentControlProperties oldProperties, ContentControlProperties newProperties)
    {
        var oldDocument = oldProperties.owner.Document;
        var newDocument = newProperties.owner.Document;

        // Properties are copied only across documents; when both owners belong to the same
        // document this method changes nothing.
        if (!ReferenceEquals(oldDocument, newDocument))
        {
            var clonedCharacterFormat = oldProperties.CharacterFormat?.GetTextStyle().CloneTo(newDocument);

            if (clonedCharacterFormat != null)
            {
                // A character style on the cloned format is swapped for its destination
                // counterpart from the mapping.
                if (clonedCharacterFormat.GetCharacterStyle() is CharacterStyle style)
                    clonedCharacterFormat.SetCharacterStyle((CharacterStyle)Mapping.GetOrAddDestinationStyle(style));

                newProperties.CharacterFormat = new CharacterFormat((IFormatSource<TextStyle>)clonedCharacterFormat);
            }


            // The snapshot reference is redirected only if the document pass recorded a clone for
            // it.
            if (oldProperties.snapshot != null && Mapping.GetSnapshotMap().TryGetValue(oldProperties.snapshot, out var newSnapshot))
                newProperties.snapshot = newSnapshot;
        }
    }


    public static TReferent CloneElement(TReferent oldReferent, bool cloneCharacterStyles, TMap map)
    {
        // A new copier is made for every call, so nothing but the mapping is shared between calls.
        var thiz = new DocumentCopier(cloneCharacterStyles, map);

        oldReferent.Accept(thiz);

        return thiz.GetRootElement();
    }
}
