/*
 * Writes one slide's XML part and registers the relationships it needs: layout, notes, comments
 * and any extension data. Notes and comment parts are created here and recorded in shared exporter
 * tables keyed by the slide model. A static flag links the two paths: AddEvaluationNotice sets it,
 * and SerializeContent throws for later slides under a reduced limit unless the flag was already
 * set. Evaluation mode injects a hidden notice shape into the slide's drawings.
 */
using System;
using GemBox.DrawingML;
using GemBox.Presentation;

internal sealed partial class SlideWriter : SerializerWithRelationship
{
    /// <summary>
    /// The slide's part is looked up by model in the exporter's slide-part table, so the slide must
    /// already be registered there.
    /// </summary>
    public SlideWriter(PresentationExporter context, Slide model)
        : base(context, context.GetSlideParts()[model], model)
    {
        this.RegisterModel(model);
    }

    private Slide Model
        => (Slide)this.GetModel();

    public override object GetSourceObject()
    {
        return this.Model;
    }

    /// <summary>
    /// Adds a child item with fixed content flags; the three booleans are passed through as given.
    /// </summary>
    public static NodeItem CreateDefaultStyle(SourceNode node)
    {
        return node.GetChildren().AddItem(PresetStyleCatalog.PresetStyle7.GetPartName(), PresetStyleCatalog.PresetStyle7.GetContentType(), true, true, false);
    }

    protected override void SerializeContent(XmlWriter2 tree)
    {
        // Only slides that have a parent get a layout relationship, resolved through the parent's
        // model.
        if (this.Model.Parent != null)
        {
            this.GetResources().GetEntries().AddRelationship(PresetStyleCatalog.PresetStyle2.GetRelationshipType(),
                this.GetContext().GetLayoutPart((ElementGroup2)this.Model.Parent.GetModel()));
        }
        this.SerializeElements(tree);

        // A notes part is created on demand, stored against the notes model, then referenced from
        // this slide.
        if (this.Model.Notes != null)
        {
            NodeItem notesWriteTree = NotesSlideWriter.Create(this.GetContext().GetSourceNode());
            this.GetContext().GetNotesParts().Add(this.Model.Notes, notesWriteTree);
            this.GetResources().GetEntries().AddRelationship(PresetStyleCatalog.PresetStyle9.GetRelationshipType(), notesWriteTree);
        }

        // The comments entry is stored by slide model first so that the relationship below uses
        // the same entry.
        if (this.Model.Comments.Count > 0)
        {
            this.GetContext().GetSlideCommentParts()[this.Model] = SlideCommentsWriter.CreateEntry(this.GetContext().GetSourceNode());
            this.GetResources().GetEntries().AddRelationship(PresetStyleCatalog.PresetStyle11.GetRelationshipType(), this.GetContext().GetSlideCommentParts()[this.Model]);
        }

        // The throw needs a reduced evaluation limit, a slide index of at least 5 and a cleared
        // static flag; setting the flag in AddEvaluationNotice suppresses it for every writer.
        if (this.Model.Presentation.MaxEvaluationSlides < this.Model.Presentation.DefaultMaxEvaluationSlides &&
            this.Model.Presentation.Slides.IndexOf(this.Model) >= 5 && !s_hasEvaluationWarning)
        {
            throw new Exception(StringTable.GetString(-1061155057));
        }
    }

    private void SerializeElements(XmlWriter2 tree)
    {
        // Indexing the layout table requires ParentTemplate to already have a registered layout
        // part.
        this.GetResources().GetEntries().AddRelationship(PresetStyleCatalog.PresetStyle6.GetRelationshipType(),
            this.GetContext().GetLayoutParts()[this.Model.ParentTemplate]);

        using (XmlWriter2.WriteScope write = tree.BeginElement(PresetStyleCatalog.PresetStyle3.GetElementName(), StringTable.GetString(-1060872163), StringTable.GetString(-1060680484)))
        {
            tree.WriteRawAttribute(StringTable.GetString(-1060724552), StringTable.GetString(-1060855845));
            tree.WriteRawAttribute(StringTable.GetString(-1060729986), StringTable.GetString(-1060680867));

            // Each flag is written as 0 only when it is off, so default values add no attributes.
            if (!this.Model.ShowMasterShapes)
                tree.WriteAttribute<int>(StringTable.GetString(-1060872169), 0);

            if (!this.Model.ShowsMasterPlaceholderAnimations())
                tree.WriteAttribute<int>(StringTable.GetString(-1061145316), 0);

            if (!this.Model.Visible)
                tree.WriteAttribute<int>(StringTable.GetString(-1060881893), 0);

            // The child elements are written in this fixed sequence inside the root scope, and
            // extension data comes last.
            this.SerializeSlideToken(tree);
            ShapeXmlWriter.WriteColorPalette(tree, this.Model.GetColorNames(), StringTable.GetString(-1060680484));
            this.SerializeTransition(tree);
            this.SerializeAnimationTimings(tree);

            if (this.extensionSerializer != null)
                this.Serialize(tree, this.extensionSerializer, StringTable.GetString(-1060862826));
        }
    }

    /// <summary>
    /// Because &amp;&amp; binds tighter than ||, the notice is added if the first comparison holds,
    /// or if the mismatch check holds and the slide index is at least 5.
    /// </summary>
    protected override void AddEvaluationNotice()
    {
        int slideIndex = this.Model.Presentation.Slides.IndexOf(this.Model);

        // With a default of 150 and a maximum of 0, the first threshold is 5.
        if (slideIndex >= this.Model.Presentation.DefaultMaxEvaluationSlides - this.Model.Presentation.MaxEvaluationSlides - 145
            || this.Model.Presentation.OriginalDefaultMaxEvaluationSlides !=
            this.Model.Presentation.DefaultMaxEvaluationSlides * 47
            + this.Model.Presentation.MaxEvaluationSlides * 59
            && slideIndex >= 5)
        {
            s_hasEvaluationWarning = true;

            // The lookup by name keeps repeated serialization from adding a second notice shape.
            if (this.Model.Content.Drawings.GetBy(StringTable.GetString(-1061158204)) != null)
                return;

            Shape logoShape = new Shape(this.Model);
            logoShape.Name = StringTable.GetString(-1061158204);
            logoShape.SetHidden(true);
            // The shape spans the full slide width at zero height; the text box below is set to
            // resize the shape to fit its text.
            logoShape.LayoutData = new DrawingLayoutData(0L, 0L, (long)this.Model.Presentation.SlideSize.Width, 0L);
            logoShape.ShapeType = ShapeGeometryType.Rectangle;

            FormatCacheHelper.ApplyFormat<ShapeFormatData>(logoShape, new ShapeFormatData
            {
                Fill = Fill.Empty,
                TextBox = new TextBoxFormatData
                {
                    Wrap = true,
                    ColumnRightToLeft = false,
                    AutoFit = TextAutoFit.ResizeShapeToFitText
                }
            });

            TextBox textBox = logoShape.Text;

            // Both paragraphs share the centered paragraph format, and each holds a text run, a
            // hyperlink run and another text run.
            TextParagraph firstParagraph = textBox.AddParagraph();
            TextParagraphFormatData paragraphFormatData = new TextParagraphFormatData
            {
                Alignment = HorizontalAlignment.Center
            };
            FormatCacheHelper.ApplyFormat<TextParagraphFormatData>(firstParagraph, paragraphFormatData);

            TextRun firstRun = firstParagraph.AddRun(StringTable.GetString(-1061158061));
            TextCharacterFormatData characterFormatData = new TextCharacterFormatData
            {
                Language = StringTable.GetString(-1060858716),
                Size = (long)Length.From(12d, LengthUnit.Point),
                Bold = true,
                Dirty = false,
                SmartTagClean = false,
                Fill = new SolidFillFormatData { Color = new RgbHexColor(16711680, null) }
            };
            FormatCacheHelper.ApplyFormat<TextCharacterFormatData>(firstRun, characterFormatData);

            TextRun linkRun = firstParagraph.AddRun(StringTable.GetString(-1061158390));
            // Cloning keeps the hyperlink action out of the shared format that the plain runs
            // reuse.
            TextCharacterFormatData linkFormatData = (TextCharacterFormatData)characterFormatData.Clone();
            linkFormatData.ClickHyperlink = new ActionData
            {
                ActionType = ActionType.HyperlinkToWebPage,
                Target = StringTable.GetString(-1061158379)
            };
            FormatCacheHelper.ApplyFormat<TextCharacterFormatData>(linkRun, linkFormatData);

            FormatCacheHelper.ApplyFormat<TextCharacterFormatData>(firstParagraph.AddRun(StringTable.GetString(-1061158316)), characterFormatData);

            TextParagraph secondParagraph = textBox.AddParagraph();
            FormatCacheHelper.ApplyFormat<TextParagraphFormatData>(secondParagraph, paragraphFormatData);

            FormatCacheHelper.ApplyFormat<TextCharacterFormatData>(secondParagraph.AddRun(StringTable.GetString(-1061157751)), characterFormatData);

            TextRun hyperlinkRun = secondParagraph.AddRun(StringTable.GetString(-1061158131));
            TextCharacterFormatData hyperlinkFormatData = (TextCharacterFormatData)characterFormatData.Clone();
            hyperlinkFormatData.ClickHyperlink = new ActionData
            {
                ActionType = ActionType.HyperlinkToWebPage,
                Target = StringTable.GetString(-1061158039)
            };
            FormatCacheHelper.ApplyFormat<TextCharacterFormatData>(hyperlinkRun, hyperlinkFormatData);

            FormatCacheHelper.ApplyFormat<TextCharacterFormatData>(secondParagraph.AddRun(StringTable.GetString(-1060721481)), characterFormatData);
            // A fresh clone is made before SmartTagClean is cleared, so the object already applied
            // to earlier runs is left unchanged.
            characterFormatData = (TextCharacterFormatData)characterFormatData.Clone();
            characterFormatData.SmartTagClean = null;
            secondParagraph.EndParagraphCharacterPropertiesFormatting(characterFormatData);
            this.Model.Content.Drawings.Add(logoShape);
        }
    }
}
