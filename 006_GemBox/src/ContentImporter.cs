using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using GemBox.Document;
using GemBox.Document.CustomMarkups;
using GemBox.Document.Drawing;
using GemBox.Document.Tables;
using GemBox.Document.Tracking;

internal abstract partial class ContentImporter : IDocumentPackage
{
    /// <summary>
    /// Loader that supplies the target DocumentModel, style lookups, list lookups, bookmark and
    /// hyperlink dictionaries and access to related parts; most getters of this class forward to
    /// it.
    /// </summary>
    protected readonly DocumentPartLoader source;
    /// <summary>
    /// Paragraphs still allowed before the free-limit action runs. ImportParagraph decrements it
    /// once per begun paragraph, and ImportContent, ImportTable and ImportRow stop reading further
    /// children when it reads -1.
    /// </summary>
    private int freeLimit;
    /// <summary>
    /// Set to true by AddWarning after its first call, so later calls return without appending
    /// anything; nothing in this class sets it back to false.
    /// </summary>
    private bool isEmpty;

    /// <summary>
    /// Content builder created over the same block tracker, so a paragraph it begins is placed into
    /// whichever block collection the tracker has currently entered.
    /// </summary>
    private readonly ContentBuilder _ReaderManager;
    /// <summary>
    /// Stack of destination block collections plus the list of pending floating text boxes and the
    /// blockMap of floating properties for blocks inside table cells. Every Enter must be matched
    /// by a Leave or later content lands in the wrong container.
    /// </summary>
    private readonly BlockStateTracker _BlockManager;

    /// <summary>
    /// Character, paragraph, view and write-protection defaults taken from the first embedded
    /// document loaded by ImportEmbeddedDocument; once set, later embedded documents do not replace
    /// them.
    /// </summary>
    internal DocumentDefaults sectionDefaults;

    /// <summary>
    /// Latch raised by ImportBlock once the last block in the current collection is a paragraph
    /// with inlines or a table; this class never lowers it again.
    /// </summary>
    internal bool lastBlockFilled;

    /// <summary>
    /// Part list used for every lookup by base name: embedded documents, hyperlink targets, charts,
    /// content, OLE streams and custom-property links. This class never adds to it; it is exposed
    /// through GetBlocks and passed to the loader's part methods.
    /// </summary>
    private readonly IList<FontKey4> sectionParts;

    /// <summary>
    /// Called by Import2 after all content is committed, and only when IsFinalized returns true.
    /// </summary>
    protected abstract void FinishImport();

    /// <summary>
    /// The tracker is created first because the builder is constructed with it; the builder also
    /// binds to the loader's DocumentModel at this point.
    /// </summary>
    protected ContentImporter(DocumentPartLoader aModel, int aFreeLimit)
    {
        _BlockManager = new BlockStateTracker();
        source = aModel;
        freeLimit = aFreeLimit;
        _ReaderManager = new ContentBuilder(aModel.GetDocumentModel(), _BlockManager);
        sectionParts = new List<FontKey4>();
    }

    public IList<FontKey4> GetBlocks()
    {
        return sectionParts;
    }

    public DocumentPartLoader GetStyleCatalog()
    {
        return source;
    }

    protected BlockStateTracker GetBlockBuffer()
    {
        return _BlockManager;
    }

    protected BlockCollection GetCurrentBlocks()
    {
        return _BlockManager.GetCurrentBlocks();
    }

    /// <summary>
    /// Returns the loader's preserve-unsupported setting. When true, unknown elements become
    /// PreservedInline objects, custom-XML and smart-tag ranges get RangeMarkers, and content
    /// controls get their custom tags; when false, all of these are skipped.
    /// </summary>
    public bool IsFinalized()
    {
        return source.GetPreserveUnsupported();
    }

    public DocumentModel GetDocument()
    {
        return source.GetDocumentModel();
    }

    /// <summary>
    /// Dictionary of referenced part names; ImportHyperlink adds each external hyperlink target
    /// here once, with the value true.
    /// </summary>
    public IDictionary<string, bool> GetFeatureFlags()
    {
        return source.GetReferencedParts();
    }

    /// <summary>
    /// Bookmark index to name map shared by start and end elements: GetBookmarkStartName fills it
    /// and GetBookmarkEndName reads it, so an end resolves only if its start was seen earlier.
    /// </summary>
    protected IDictionary<int, string> GetBookmarkNames()
    {
        return source.GetIndexedStrings();
    }

    /// <summary>
    /// Yields null when the loader has no ImageIndexMap; the table and cell format readers receive
    /// that null as their theme color source.
    /// </summary>
    public IDictionary<string, Color> ThemeColors => source.ImageIndexMap?.GetColors();

    public IDictionary<string, StyleDefinition> GetStyleDefinitions()
    {
        return source.GetRelationships();
    }

    protected ContentBuilder GetBuilder()
    {
        return _ReaderManager;
    }

    /// <summary>
    /// Explicit interface member; the chart is resolved by id against the same part list used
    /// everywhere else in this class.
    /// </summary>
    Chart IDocumentPackage.LoadChart(string tagId)
    {
        return source.LoadChart(tagId, GetBlocks());
    }

    /// <summary>
    /// Appends a fixed prefix plus the given text to the related parts only on the first call; the
    /// isEmpty flag makes every later call a no-op.
    /// </summary>
    public void AddWarning(string wordProcessingMLData)
    {
        if (isEmpty)
        {
            return;
        }
        // The prefix comes from a resource string and the combined text is handed to the loader
        // together with the part list.
        source.AppendRelatedParts(ResourceStrings.GetString(-1864990614) + wordProcessingMLData, GetBlocks());
        isEmpty = true;
    }

    /// <summary>
    /// Entry point for one content element. Order matters: the warning is recorded first, the
    /// subclass hook runs before any content, all children are walked, then pending builder state
    /// is committed and form fields resolved, and only then FinishImport may run.
    /// </summary>
    public virtual void Import2(ElementReader2 e, string name)
    {
        AddWarning(name);
        OnBeforeImport();
        // No parent appender is passed, so blocks go into whatever collection the tracker already
        // holds; children whose name equals the resource group name are passed to ShouldInterrupt,
        // which can stop the walk.
        ImportContent(e, null, ResourceStrings.GetString(-1865404500), ShouldInterrupt);

        // CommitPending must run before ResolveFormFields so the last paragraph's content is in
        // place when form fields are resolved.
        _ReaderManager.CommitPending();
        _ReaderManager.ResolveFormFields();

        if (IsFinalized())
        {
            FinishImport();
        }
    }

    /// <summary>
    /// Hook run before content starts and again each time a paragraph ends a section and the
    /// tracker has left it, so a subclass can enter the next section's collection.
    /// </summary>
    protected virtual void OnBeforeImport() { }

    /// <summary>
    /// Hook run by ImportDocument after extra sections of an embedded document have been appended,
    /// with the last appended section, true, and the section that received the first source
    /// section.
    /// </summary>
    protected virtual void OnSectionAppended(Section previousSection, bool firstIteration, Section lastSection) { }

    /// <summary>
    /// Generic child walker shared by the top-level import, table cells (ImportCell) and text boxes
    /// (ImportTextBox). The parent appender is invoked lazily on the first child that is not a
    /// group element, so a container with only group children never gets its collection created or
    /// entered.
    /// </summary>
    protected void ImportContent(ElementReader2 e, Func<BlockCollection> parentAppender, string groupName, Func<ElementReader2, bool> interrupter)
    {
        // Tracks whether this call entered a collection, so the matching Leave at the end runs
        // only when an Enter happened.
        bool groupNameFound = false;

        foreach (ElementReader2 ge in e.WalkElements(HtmlStyleConverter.ChildrenWalkFilter))
        {
            // freeLimit is -1 only after ImportParagraph hit the limit with the Stop action, or
            // when the constructor received -1; either way no further children are read.
            if (freeLimit == -1)
            {
                // The free limit has been reached.
                break;
            }
            // Group elements (paragraph, cell properties and similar) are not content: the
            // interrupter inspects them and returning true ends the walk, returning false skips
            // just that child.
            if (ge.GetName() == groupName)
            {
                if (interrupter(ge))
                {
                    break;
                }
                continue;
            }

            // Entered once, before the first content child, so all following blocks go into the
            // appender's collection.
            if (!groupNameFound && parentAppender != null)
            {
                _BlockManager.Enter(parentAppender());
                groupNameFound = true;
            }

            ImportBlock(ge);
        }
        // Floating text boxes still pending after the last child are flushed with a new paragraph
        // while this container is still entered, so they stay inside it rather than leaking into
        // the parent.
        if (_BlockManager.HasTextBoxes())
        {
            _BlockManager.FlushTextBoxes(new Paragraph(GetDocument()), true);
        }

        // Leave comes after the text box flush; reversing the two would flush the boxes into the
        // parent collection.
        if (groupNameFound)
        {
            _BlockManager.Leave();
        }
    }

    /// <summary>
    /// Dispatches one block-level element by name: paragraph, table, bookmark start and end,
    /// editable range start and end, custom XML, block content control, insert, delete, move-from
    /// and move-to markup, embedded document, comment start and end, and four move range
    /// separators. Names that match none of the branches are dropped here, unlike ImportInline,
    /// which preserves unknown elements.
    /// </summary>
    private void ImportBlock(ElementReader2 e)
    {
        string name = e.GetName();
        if (name == ResourceStrings.GetString(-1865225343))
        {
            // ImportParagraph returns the flag read from the paragraph properties; when that flag
            // is set inside a section, the tracker leaves the section and the hook runs so the
            // subclass can open the next one.
            if (ImportParagraph(e) && _BlockManager.IsInSection())
            {
                _BlockManager.Leave();
                OnBeforeImport();
            }
            // Raised only for a last paragraph that already has inlines; an empty trailing
            // paragraph leaves the latch down so a later block can raise it.
            if (!lastBlockFilled && GetCurrentBlocks().Count > 0
                && GetCurrentBlocks()[GetCurrentBlocks().Count - 1] is Paragraph paragraph && paragraph.Inlines.Count > 0)
            {
                lastBlockFilled = true;
            }
        }
        else if (name == ResourceStrings.GetString(-1865400192))
        {
            ImportTable(e);
            if (!lastBlockFilled && GetCurrentBlocks().Count > 0 && GetCurrentBlocks()[GetCurrentBlocks().Count - 1] is Table)
            {
                lastBlockFilled = true;
            }
        }
        else if (name == ResourceStrings.GetString(-1865398549))
        {
            // Start markers are passed with true and end markers with false throughout this class;
            // the same pairing is used for bookmarks, comments, editable ranges and move ranges.
            _ReaderManager.AddInline(CreateBookmark(e, true), true);
        }
        else if (name == ResourceStrings.GetString(-1865398585))
        {
            _ReaderManager.AddInline(CreateBookmark(e, false), false);
        }
        else if (name == ResourceStrings.GetString(-1864990653))
        {
            _ReaderManager.AddInline(CreateEditableRangeStart(e), true);
        }
        else if (name == ResourceStrings.GetString(-1864990541))
        {
            _ReaderManager.AddInline(CreateEditableRangeEnd(e), false);
        }
        else if (name == ResourceStrings.GetString(-1865392735))
        {
            // Custom XML ranges are recorded with markers only when preserving unsupported
            // content; nested custom XML always gets false, so only the outermost level records
            // its range.
            ImportCustomXml(e, IsFinalized());
        }
        else if (name == ResourceStrings.GetString(-1864990627))
        {
            ImportBlockContentControl(e);
        }
        else if (name == ResourceStrings.GetString(-1865398491))
        {
            ImportMarkup(e, MarkupKind.Ins, false);
        }
        else if (name == ResourceStrings.GetString(-1865398465))
        {
            ImportMarkup(e, MarkupKind.Del, false);
        }
        else if (name == ResourceStrings.GetString(-1864990555))
        {
            ImportMarkup(e, MarkupKind.MoveFrom, false);
        }
        else if (name == ResourceStrings.GetString(-1864990585))
        {
            ImportMarkup(e, MarkupKind.MoveTo, false);
        }
        else if (name == ResourceStrings.GetString(-1864990570))
        {
            ImportEmbeddedDocument(e, false);
        }
        else if (name == ResourceStrings.GetString(-1865398987))
        {
            _ReaderManager.AddInline(CreateCommentStart(e), true);
        }
        else if (name == ResourceStrings.GetString(-1865398995))
        {
            _ReaderManager.AddInline(CreateCommentEnd(e), false);
        }
        else if (name == ResourceStrings.GetString(-1864990582))
        {
            // The two flags are isStart and isLocation, so the four separator names map to
            // start/location, end/location, start/non-location and end/non-location in that order.
            _ReaderManager.AddInline(CreateMoveRangeSeparator(e, true, true), true);
        }
        else if (name == ResourceStrings.GetString(-1864990495))
        {
            _ReaderManager.AddInline(CreateMoveRangeSeparator(e, false, true), false);
        }
        else if (name == ResourceStrings.GetString(-1864990502))
        {
            _ReaderManager.AddInline(CreateMoveRangeSeparator(e, true, false), true);
        }
        else if (name == ResourceStrings.GetString(-1864988877))
        {
            _ReaderManager.AddInline(CreateMoveRangeSeparator(e, false, false), false);
        }
    }

    /// <summary>
    /// Walks a block-level custom XML element. When isInterruptable is true its store id, schema
    /// name and part name are collected into one CustomXmlPartInfo, the first block produced gets a
    /// start marker and the last block in the current collection gets an end marker.
    /// </summary>
    private void ImportCustomXml(ElementReader2 e, bool isInterruptable)
    {
        CustomXmlPartInfo info = null;
        Block firstBlock = null;

        if (isInterruptable)
        {
            var partInfo = new CustomXmlPartInfo();
            // Both attributes are read before the children, because RangeMarkers.SetStart is
            // called with the same info object as soon as the first paragraph or table appears.
            partInfo.SetStoreId(e[ResourceStrings.GetString(-1864988882)]);
            partInfo.SetSchemaName(e[ResourceStrings.GetString(-1865409593)]);
            info = partInfo;
        }

        foreach (ElementReader2 ge in e.WalkElements(HtmlStyleConverter.ChildrenWalkFilter))
        {
            string name = ge.GetName();
            if (name == ResourceStrings.GetString(-1864988912))
            {
                if (isInterruptable)
                {
                    // info is non-null here because it is built under the same isInterruptable
                    // condition.
                    info.SetPartName(ge.ReadAllText());
                }
            }
            else if (name == ResourceStrings.GetString(-1865225343))
            {
                // The returned flag is handled below, after the start marker is placed, so the
                // first paragraph is marked even when it ends a section.
                bool matchedCheck = ImportParagraph(ge);

                if (isInterruptable && firstBlock == null)
                {
                    // The builder's paragraph is taken as the first block; only the first
                    // paragraph or table reached sets firstBlock, every later one is ignored.
                    firstBlock = GetBuilder().GetParagraph();
                    RangeMarkers.SetStart(firstBlock, info);
                }

                // Unlike ImportBlock, an empty trailing paragraph is removed before leaving the
                // section, so the section break does not leave an extra blank paragraph behind.
                if (matchedCheck && _BlockManager.IsInSection())
                {
                    BlockCollection bc = _BlockManager.GetCurrentBlocks();

                    if (bc != null && bc.Count > 0 && bc[bc.Count - 1] is Paragraph paragraph
                        && paragraph.Inlines.Count <= 0)
                    {
                        bc.RemoveAt(bc.Count - 1);
                    }
                    _BlockManager.Leave();
                    OnBeforeImport();
                }
            }
            else if (name == ResourceStrings.GetString(-1865400192))
            {
                ImportTable(ge);
                if (isInterruptable && firstBlock == null)
                {
                    // If ImportTable merged the new rows into the preceding table, the last block
                    // is that earlier table and the start marker lands on it.
                    firstBlock = GetCurrentBlocks()[GetCurrentBlocks().Count - 1];
                    RangeMarkers.SetStart(firstBlock, info);
                }
            }
            else if (name == ResourceStrings.GetString(-1865398549))
            {
                _ReaderManager.AddInline(CreateBookmark(ge, true), true);
            }
            else if (name == ResourceStrings.GetString(-1865398585))
            {
                _ReaderManager.AddInline(CreateBookmark(ge, false), false);
            }
            else if (name == ResourceStrings.GetString(-1865392735))
            {
                // Nested custom XML is imported with false, so it adds content but no markers of
                // its own.
                ImportCustomXml(ge, false);
            }
            else if (name == ResourceStrings.GetString(-1864990627))
            {
                ImportBlockContentControl(ge);
            }
            else if (name == ResourceStrings.GetString(-1865398491))
            {
                ImportMarkup(ge, MarkupKind.Ins, false);
            }
            else if (name == ResourceStrings.GetString(-1865398465))
            {
                ImportMarkup(ge, MarkupKind.Del, false);
            }
            else if (name == ResourceStrings.GetString(-1864990555))
            {
                ImportMarkup(ge, MarkupKind.MoveFrom, false);
            }
            else if (name == ResourceStrings.GetString(-1864990585))
            {
                ImportMarkup(ge, MarkupKind.MoveTo, false);
            }
        }

        // The end marker goes on GetLastBlock, which looks back into the previous section when the
        // current collection is empty; it is skipped when no first block was ever marked.
        if (isInterruptable && firstBlock != null)
        {
            RangeMarkers.SetEnd(GetLastBlock(), info);
        }
    }

    /// <summary>
    /// Builds a block content control from its properties, alias and content children. Paragraphs
    /// that end a section split the control: the current control is closed in the old section and
    /// an empty clone continues in the next one, so one control in the source can yield several
    /// with the same properties.
    /// </summary>
    private void ImportBlockContentControl(ElementReader2 e)
    {
        // Pending floating text boxes are attached to the preceding paragraph (or a new one)
        // first, so they do not end up inside the control.
        AttachPendingTextBoxes();

        BlockContentControl ctrl;

        var val = new QueryParameters();
        ctrl = new BlockContentControl(GetDocument());

        // Called before any content of the control is read, the same step ImportTable takes before
        // building a table.
        _ReaderManager.EndContainerIfNeeded();

        using (SubtreeEnumerator children = e.ReadNext().Items())
        {
            while (children.MoveNext())
            {
                ElementReader2 ge = children.Current;
                string name = ge.GetName();
                if (name == ResourceStrings.GetString(-1864988914))
                {
                    // A fresh properties object is attached before reading, so the reader fills
                    // the control's own properties and its detected type is applied right after.
                    ctrl.SetProperties(new ContentControlProperties(ctrl));
                    ReadContentControlProperties(ge, ctrl.Properties, val, out var controlType);
                    ctrl.SetControlType(controlType);
                }
                else if (name == ResourceStrings.GetString(-1864988814))
                {
                    // The alias text is stored in the tag dictionary under the same resource
                    // string used to match the element.
                    val[ResourceStrings.GetString(-1864988814)] = ge.ReadAllText();
                }
                else if (name == ResourceStrings.GetString(-1864988829))
                {
                    // The control's block collection becomes the target, so paragraphs and tables
                    // read below go inside it.
                    _BlockManager.Enter(ctrl.Blocks);
                    foreach (ElementReader2 gen in ge.WalkElements(HtmlStyleConverter.ChildrenWalkFilter))
                    {
                        if (gen.GetName() == ResourceStrings.GetString(-1865225343))
                        {
                            // Only a paragraph whose properties flag is set can split the control;
                            // other paragraphs stay in the current control.
                            if (ImportParagraph(gen))
                            {
                                var lastBcBlocks = _BlockManager.GetCurrentBlocks();
                                // The split happens unless the current collection's owner sits
                                // directly in a Section; a null collection, owner or parent also
                                // takes the split path.
                                if (lastBcBlocks == null || (lastBcBlocks.GetOwner()?.Parent?.ElementType ?? default) != ElementType.Section)
                                {
                                    // Sequence: leave the control's blocks, add the control to the
                                    // section, leave the section, let the subclass open the next
                                    // section, then continue in a clone created without children.
                                    _BlockManager.Leave();
                                    AddBlockContentControl(ctrl, val);
                                    _BlockManager.Leave();
                                    OnBeforeImport();

                                    // Clone(false) keeps the properties but starts with no blocks,
                                    // so the next section's content begins fresh inside it.
                                    ctrl = (BlockContentControl)ctrl.Clone(false);
                                    _BlockManager.Enter(ctrl.Blocks);
                                }
                            }
                        }
                        else
                        {
                            // Any other child takes the normal block path, which writes into the
                            // control because its collection is the one entered.
                            ImportBlock(gen);
                        }
                    }

                    // Floating text boxes pending at the end of the content are flushed while
                    // still inside the control, before leaving it.
                    if (_BlockManager.HasTextBoxes())
                    {
                        _BlockManager.FlushTextBoxes(new Paragraph(GetDocument()), true);
                    }

                    _BlockManager.Leave();
                }
                else if (name == ResourceStrings.GetString(-1864990570))
                {
                    ImportEmbeddedDocument(ge, false);
                }
            }
        }

        // When the gallery name equals a resource value, ignoring case, every nested shape, text
        // box and picture found by GetChildElements is set relative to the paragraph.
        if (string.Equals(ctrl.Properties.Gallery, ResourceStrings.GetString(-1864988846), StringComparison.OrdinalIgnoreCase))
        {
            foreach (Element element in ctrl.GetChildElements(true, ElementType.Shape, ElementType.TextBox, ElementType.Picture))
            {
                ((Shape)element).SetRelativeToParagraph(true);
            }
        }

        // A control whose content is only copies of the previous paragraph's floating text box is
        // folded into that box instead of being added as a separate block.
        if (IsNestedTextBoxControl(ctrl))
        {
            MergeIntoTextBox(ctrl);
        }
        else
        {
            AddBlockContentControl(ctrl, val);
        }
    }

    /// <summary>
    /// True only when the current collection ends in a paragraph holding exactly one text box with
    /// floating properties, the control has at least one block, and every control block is a
    /// paragraph with exactly one text box whose floating properties equal that box's. Any other
    /// block, or a single mismatch, returns false.
    /// </summary>
    private bool IsNestedTextBoxControl(BlockContentControl ctrl)
    {
        if (GetCurrentBlocks().Count == 0 || !(GetCurrentBlocks().Last() is Paragraph paragraph))
        {
            return false;
        }

        if (paragraph.Inlines.Count != 1 || !(paragraph.Inlines[0] is TextBox textBox) || textBox.GetFloatingProperties() == null)
        {
            return false;
        }

        // Read once and compared against each child text box with Equals, so the test depends on
        // that type's equality.
        FloatingTableProperties style = textBox.GetFloatingProperties();

        // An empty control yields false, so it is added as an ordinary block.
        if (ctrl.Blocks.Count == 0)
        {
            return false;
        }

        foreach (Block block in ctrl.Blocks)
        {
            if (block is Paragraph childParagraph && childParagraph.Inlines.Count == 1
                && childParagraph.Inlines[0] is TextBox childTextBox && style.Equals(childTextBox.GetFloatingProperties()))
            {
                continue;
            }

            return false;
        }

        return true;
    }

    /// <summary>
    /// Pulls the blocks out of every text box in the control, clones them and makes them the
    /// control's content, then appends the control to the text box of the last paragraph. Example:
    /// two paragraphs whose boxes hold 1 and 2 blocks leave the control with 3 cloned blocks.
    /// </summary>
    private void MergeIntoTextBox(BlockContentControl ctrl)
    {
        // It is a nested text box. Combine this BlockContentControl with the last TextBox in the base paragraph.

        List<Block> blocks = ctrl.Blocks.Cast<Paragraph>().SelectMany(c => c.Inlines.Cast<TextBox>()).SelectMany(d => d.Blocks)
            .Select(b => b.Clone(true)).ToList();

        // The clone list was materialized by ToList before this Clear, so clearing the control
        // does not disturb the blocks being moved.
        ctrl.Blocks.Clear();
        CollectionHelper.AddRange(ctrl.Blocks, blocks);

        ((Paragraph)GetCurrentBlocks().Last()).Inlines.Cast<TextBox>(0).Blocks.Add(ctrl);
    }

    /// <summary>
    /// Adds the control to the current collection; when preserving unsupported content it also
    /// stores the tag dictionary and links every tag value to matching parts.
    /// </summary>
    private void AddBlockContentControl(BlockContentControl ctrl, QueryParameters ctrlTag)
    {
        if (IsFinalized())
        {
            // The whole dictionary is kept as the custom tag, and each value is scanned separately
            // by ApplyCustomProperties.
            ctrl.SetCustomTag(ctrlTag);
            foreach (KeyValuePair<string, string> attribute in ctrlTag.Entries)
            {
                ApplyCustomProperties(ctrl, attribute.Value);
            }
        }

        // If the control's own collection is still entered, leaving it first prevents the control
        // from being added into itself.
        if (GetCurrentBlocks().GetOwner() == ctrl)
        {
            _BlockManager.Leave();
        }

        GetCurrentBlocks().Add(ctrl);
    }

    /// <summary>
    /// Reads content control properties into ctrlProperties and reports the control type; children
    /// are matched by name and, when several type elements appear, the last one wins. Unrecognized
    /// children are kept in ctrlTag under a fixed prefix plus their name, with their full text as
    /// value.
    /// </summary>
    private void ReadContentControlProperties(ElementReader2 e, ContentControlProperties ctrlProperties, QueryParameters ctrlTag, out ContentControlType controlType)
    {
        // RichText is returned when no type element is present.
        controlType = ContentControlType.RichText;
        using (SubtreeEnumerator children = e.ReadNext().Items())
        {
            while (children.MoveNext())
            {
                ElementReader2 ge = children.Current;
                string tagName = ge.GetName();
                if (tagName == ResourceStrings.GetString(-1865397222))
                {
                    // A null base format is passed, so the control's character format is read on
                    // its own without inheriting from the current run.
                    ctrlProperties.CharacterFormat = ReadCharacterFormat(ge, null);
                }
                else if (tagName == ResourceStrings.GetString(-1864988745))
                {
                    ctrlProperties.Title = ge[ResourceStrings.GetString(-1865397158)];
                }
                else if (tagName == ResourceStrings.GetString(-1864988863))
                {
                    ctrlProperties.Tag = ge[ResourceStrings.GetString(-1865397158)];
                }
                else if (tagName == ResourceStrings.GetString(-1865399963))
                {
                    // A missing or non-numeric id is ignored and leaves Id unchanged.
                    if (int.TryParse(ge[ResourceStrings.GetString(-1865397158)], out int id))
                    {
                        ctrlProperties.Id = id;
                    }
                }
                else if (tagName == ResourceStrings.GetString(-1865411136))
                {
                    // One lock value sets LockDeleting, another LockEditing and a third sets both;
                    // any other value leaves both unchanged.
                    string lockControl = ge[ResourceStrings.GetString(-1865397158)];
                    if (lockControl == ResourceStrings.GetString(-1864989009))
                    {
                        ctrlProperties.LockDeleting = true;
                    }
                    else if (lockControl == ResourceStrings.GetString(-1864989025))
                    {
                        ctrlProperties.LockEditing = true;
                    }
                    if (lockControl == ResourceStrings.GetString(-1864989045))
                    {
                        ctrlProperties.LockDeleting = true;
                        ctrlProperties.LockEditing = true;
                    }
                }
                else if (tagName == ResourceStrings.GetString(-1864988741))
                {
                    // The element's presence alone sets the flag; no attribute is read.
                    ctrlProperties.RemoveWhenEdited = true;
                }
                else if (tagName == ResourceStrings.GetString(-1865397162))
                {
                    ctrlProperties.Color = DocumentEnumMapper.ParseColor(ge[ResourceStrings.GetString(-1865397158)], false);
                }
                else if (tagName == ResourceStrings.GetString(-1864988757))
                {
                    // Only two display mode values are mapped; any other value leaves DisplayMode
                    // unchanged.
                    string attValue = ge[ResourceStrings.GetString(-1865397158)];
                    if (attValue == ResourceStrings.GetString(-1865410171))
                    {
                        ctrlProperties.DisplayMode = ContentControlDisplayMode.None;
                    }
                    else if (attValue == ResourceStrings.GetString(-1864988956))
                    {
                        ctrlProperties.DisplayMode = ContentControlDisplayMode.StartEndTag;
                    }
                }
                else if (tagName == ResourceStrings.GetString(-1864988791))
                {
                    ctrlProperties.XmlMapping = ReadXmlMapping(ge);
                }
                else if (tagName == ResourceStrings.GetString(-1865342969))
                {
                    // Only the child with the expected name is used; its value is looked up in the
                    // document's building blocks, which yields null when the document has no
                    // building block collection.
                    using (SubtreeEnumerator inner = ge.ReadNext().Items())
                    {
                        while (inner.MoveNext())
                        {
                            ElementReader2 gen = inner.Current;
                            if (gen.GetName() == ResourceStrings.GetString(-1865401416))
                            {
                                ctrlProperties.BuildingBlock = GetDocument().GetBuildingBlocks()?[gen[ResourceStrings.GetString(-1865397158)]];
                            }
                        }
                    }
                }
                else if (tagName == ResourceStrings.GetString(-1864988715))
                {
                    // Presence alone marks the control as showing placeholder text.
                    ctrlProperties.IsShowingPlaceholderText = true;
                }
                else if (tagName == ResourceStrings.GetString(-1864988735))
                {
                    controlType = ContentControlType.Equation;
                }
                else if (tagName == ResourceStrings.GetString(-1864989134))
                {
                    controlType = ContentControlType.ComboBox;
                    // The same attribute is kept in ctrlTag for both list types, but under a key
                    // that differs between combo box and drop-down list.
                    ctrlTag[ResourceStrings.GetString(-1864988951)] = ge[ResourceStrings.GetString(-1864988992)];
                    ReadListItems(ge, ctrlProperties);
                }
                else if (tagName == ResourceStrings.GetString(-1865400165))
                {
                    controlType = ContentControlType.Date;
                    ReadDateProperties(ge, ctrlProperties);
                }
                else if (tagName == ResourceStrings.GetString(-1864988774))
                {
                    controlType = ContentControlType.DocPartObj;
                    ReadDocPartProperties(ge, ctrlProperties);
                }
                else if (tagName == ResourceStrings.GetString(-1864988697))
                {
                    controlType = ContentControlType.BuildingBlockGallery;
                    ReadDocPartProperties(ge, ctrlProperties);
                }
                else if (tagName == ResourceStrings.GetString(-1864989179))
                {
                    controlType = ContentControlType.DropDownList;
                    ctrlTag[ResourceStrings.GetString(-1864989392)] = ge[ResourceStrings.GetString(-1864988992)];
                    ReadListItems(ge, ctrlProperties);
                }
                else if (tagName == ResourceStrings.GetString(-1864989073))
                {
                    controlType = ContentControlType.Picture;
                }
                else if (tagName == ResourceStrings.GetString(-1864989149))
                {
                    controlType = ContentControlType.RichText;
                }
                else if (tagName == ResourceStrings.GetString(-1865258864))
                {
                    controlType = ContentControlType.PlainText;
                    // GetBoolean with default false, so Multiline stays false when the attribute
                    // is absent.
                    ctrlProperties.Multiline = ge.GetBoolean(ResourceStrings.GetString(-1864989421), false);
                }
                else if (tagName == ResourceStrings.GetString(-1864989164))
                {
                    controlType = ContentControlType.Citation;
                }
                else if (tagName == ResourceStrings.GetString(-1865155633))
                {
                    controlType = ContentControlType.Group;
                }
                else if (tagName == ResourceStrings.GetString(-1864989070))
                {
                    controlType = ContentControlType.Bibliography;
                }
                else if (tagName == ResourceStrings.GetString(-1864989103))
                {
                    controlType = ContentControlType.RepeatingSection;
                    ReadRepeatingSectionProperties(ge, ctrlProperties);
                }
                else if (tagName == ResourceStrings.GetString(-1864989110))
                {
                    controlType = ContentControlType.RepeatingSectionItem;
                }
                else if (tagName == ResourceStrings.GetString(-1865342954))
                {
                    controlType = ContentControlType.CheckBox;
                    ReadCheckBoxProperties(ge, ctrlProperties);
                }
                else
                {
                    // Unknown property elements are preserved as text so that, when preserving
                    // unsupported content, AddBlockContentControl or ImportInlineContentControl
                    // can store them and link them to parts.
                    ctrlTag[ResourceStrings.GetString(-1864989437) + ge.GetName()] = ge.ReadAllText();
                }
            }
        }
    }

    /// <summary>
    /// Builds an XmlMapping from prefix mappings, XPath and store item id; when the prefix mappings
    /// name the core properties namespace, the XPath is also matched to a built-in document
    /// property.
    /// </summary>
    private XmlMapping ReadXmlMapping(ElementReader2 e)
    {
        var mapping = new XmlMapping(GetDocument())
        {
            PrefixMappings = e[ResourceStrings.GetString(-1864989322)],
            XPath = e[ResourceStrings.GetString(-1864989343)]
        };
        mapping.SetStoreItemId(e[ResourceStrings.GetString(-1864989355)]);

        // Either of two resource strings in the prefix mappings counts as the core properties
        // namespace; a null mapping string returns false.
        if (HasCorePropertiesNamespace(mapping.PrefixMappings))
        {
            mapping.SetCoreProperty(GetCoreProperty(e[ResourceStrings.GetString(-1864989343)]));
        }

        return mapping;
    }

    private static bool HasCorePropertiesNamespace(string prefixMappings)
    {
        return
            prefixMappings != null &&
            (prefixMappings.Contains(ResourceStrings.GetString(-1864989373)) || prefixMappings.Contains(ResourceStrings.GetString(-1864989251))
        );
    }

    /// <summary>
    /// Takes the text between the last ':' and the last '[' of the XPath and compares it to fixed
    /// names. Example: "/a:root[1]/b:item[1]" gives "item", which matches none of the names and so
    /// returns null.
    /// </summary>
    private static BuiltInDocumentProperty? GetCoreProperty(string xPath)
    {
        if (xPath == null)
        {
            return null;
        }

        int startIndex = xPath.LastIndexOf(':');
        int endIndex = xPath.LastIndexOf('[');

        // Without a ':' or a '[' there is no name to cut out, so null is returned.
        if (startIndex == -1 || endIndex == -1)
        {
            return null;
        }

        string name = xPath.Substring(startIndex + 1, endIndex - startIndex - 1);

        if (name == ResourceStrings.GetString(-1865214036))
        {
            return BuiltInDocumentProperty.Subject;
        }
        if (name == ResourceStrings.GetString(-1865214050))
        {
            return BuiltInDocumentProperty.Title;
        }
        if (name == ResourceStrings.GetString(-1865214191))
        {
            return BuiltInDocumentProperty.Comments;
        }
        if (name == ResourceStrings.GetString(-1865214193))
        {
            return BuiltInDocumentProperty.Keywords;
        }
        if (name == ResourceStrings.GetString(-1865214161))
        {
            return BuiltInDocumentProperty.Author;
        }
        if (name == ResourceStrings.GetString(-1865215774))
        {
            return BuiltInDocumentProperty.Category;
        }
        if (name == ResourceStrings.GetString(-1865215789))
        {
            return BuiltInDocumentProperty.Status;
        }
        if (name == ResourceStrings.GetString(-1865215672))
        {
            return BuiltInDocumentProperty.Company;
        }
        if (name == ResourceStrings.GetString(-1865215674))
        {
            return BuiltInDocumentProperty.Manager;
        }

        return null;
    }

    /// <summary>
    /// Adds one list item per child with the expected name, built from two attributes; other
    /// children are skipped.
    /// </summary>
    private static void ReadListItems(ElementReader2 e, ContentControlProperties ctrlProperties)
    {
        using (SubtreeEnumerator children = e.ReadNext().Items())
        {
            while (children.MoveNext())
            {
                ElementReader2 ge = children.Current;
                if (ge.GetName() == ResourceStrings.GetString(-1864989293))
                {
                    ctrlProperties.ListItems.Add(new ContentControlListItem(ge[ResourceStrings.GetString(-1864989308)], ge[ResourceStrings.GetString(-1865273197)]));
                }
            }
        }
    }

    /// <summary>
    /// Reads the full date attribute and the date settings children: display format, locale,
    /// storage format and calendar type.
    /// </summary>
    private static void ReadDateProperties(ElementReader2 e, ContentControlProperties ctrlProperties)
    {
        string fullDate = e[ResourceStrings.GetString(-1864989198)];
        // DateTime.TryParse uses the current culture; a missing or unparsable value leaves the
        // full date unset.
        if (fullDate != null && DateTime.TryParse(fullDate, out DateTime date))
        {
            ctrlProperties.SetFullDate(date);
        }

        using (SubtreeEnumerator children = e.ReadNext().Items())
        {
            while (children.MoveNext())
            {
                ElementReader2 ge = children.Current;
                string name = ge.GetName();
                if (name == ResourceStrings.GetString(-1864989213))
                {
                    ctrlProperties.DateDisplayFormat = ge[ResourceStrings.GetString(-1865397158)];
                }
                else if (name == ResourceStrings.GetString(-1864989230))
                {
                    string lcid = ge[ResourceStrings.GetString(-1865397158)];
                    // The locale is mapped through LanguageMapper only when the attribute is
                    // present; otherwise DateLocale keeps its value.
                    if (lcid != null)
                    {
                        ctrlProperties.DateLocale = LanguageMapper.FromLcid(lcid);
                    }
                }
                else if (name == ResourceStrings.GetString(-1864989224))
                {
                    ctrlProperties.DateStorageFormat = DocumentEnumMapper.ParseDateStorageFormat(ge[ResourceStrings.GetString(-1865397158)]);
                }
                else if (name == ResourceStrings.GetString(-1864989648))
                {
                    ctrlProperties.DateCalendarType = DocumentEnumMapper.ParseCalendarType(ge[ResourceStrings.GetString(-1865397158)]);
                }
            }
        }
    }

    /// <summary>
    /// Shared by the doc-part and building-block-gallery types: reads gallery and category values
    /// and the unique flag, which is set by the element's presence.
    /// </summary>
    private static void ReadDocPartProperties(ElementReader2 e, ContentControlProperties ctrlProperties)
    {
        using (SubtreeEnumerator children = e.ReadNext().Items())
        {
            while (children.MoveNext())
            {
                ElementReader2 ge = children.Current;
                string name = ge.GetName();
                if (name == ResourceStrings.GetString(-1864989663))
                {
                    ctrlProperties.Gallery = ge[ResourceStrings.GetString(-1865397158)];
                }
                else if (name == ResourceStrings.GetString(-1864989668))
                {
                    ctrlProperties.Category = ge[ResourceStrings.GetString(-1865397158)];
                }
                else if (name == ResourceStrings.GetString(-1864989578))
                {
                    ctrlProperties.Unique = true;
                }
            }
        }
    }

    /// <summary>
    /// Reads the checked state and the checked and unchecked symbols. Each symbol's character is
    /// parsed as hexadecimal with the invariant culture and cast to char, so "00FE" gives 254;
    /// values above 0xFFFF keep only their low 16 bits.
    /// </summary>
    private static void ReadCheckBoxProperties(ElementReader2 e, ContentControlProperties ctrlProperties)
    {
        using (SubtreeEnumerator children = e.ReadNext().Items())
        {
            while (children.MoveNext())
            {
                ElementReader2 ge = children.Current;
                string name = ge.GetName();
                if (name == ResourceStrings.GetString(-1865401579))
                {
                    // A missing checked value gives false.
                    ctrlProperties.SetChecked(ge.GetBoolean(ResourceStrings.GetString(-1865397158), false));
                }
                else if (name == ResourceStrings.GetString(-1864989598))
                {
                    // int.Parse throws when the hex attribute is missing or not hexadecimal, so a
                    // bad symbol aborts the property read.
                    ctrlProperties.CheckedSymbol.Character = (char)int.Parse(ge[ResourceStrings.GetString(-1865397158)], NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                    ctrlProperties.CheckedSymbol.FontName = ge[ResourceStrings.GetString(-1865398723)];
                }
                else if (name == ResourceStrings.GetString(-1864989601))
                {
                    ctrlProperties.UncheckedSymbol.Character = (char)int.Parse(ge[ResourceStrings.GetString(-1865397158)], NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                    ctrlProperties.UncheckedSymbol.FontName = ge[ResourceStrings.GetString(-1865398723)];
                }
            }
        }
    }

    /// <summary>
    /// Reads the section title and the add/delete lock of a repeating section; the lock defaults to
    /// false when absent.
    /// </summary>
    private static void ReadRepeatingSectionProperties(ElementReader2 e, ContentControlProperties ctrlProperties)
    {
        using (SubtreeEnumerator children = e.ReadNext().Items())
        {
            while (children.MoveNext())
            {
                ElementReader2 ge = children.Current;
                string name = ge.GetName();
                if (name == ResourceStrings.GetString(-1864989622))
                {
                    ctrlProperties.SectionTitle = ge[ResourceStrings.GetString(-1865397158)];
                }
                else if (name == ResourceStrings.GetString(-1864989529))
                {
                    ctrlProperties.LockAddDeleteSection = ge.GetBoolean(ResourceStrings.GetString(-1865397158), false);
                }
            }
        }
    }

    /// <summary>
    /// Last block of the current collection, reaching back into earlier sections when it is empty.
    /// </summary>
    private Block GetLastBlock()
    {
        return GetLastBlock(GetCurrentBlocks());
    }

    /// <summary>
    /// Returns the last block of bc. When bc is empty and belongs to a Section, it recurses into
    /// the previous section's blocks, so sections [A with 3 blocks, B empty] with B current give
    /// A's third block; the first section, or a non-section owner, gives null.
    /// </summary>
    private static Block GetLastBlock(BlockCollection bc)
    {
        if (bc.Count > 0)
        {
            return bc[bc.Count - 1];
        }

        Element parent = bc.GetOwner();
        if (parent.ElementType != ElementType.Section)
        {
            return null;
        }

        ElementCollection sections = parent.ParentCollection;
        // A single section has no predecessor to search.
        if (sections.Count <= 1)
        {
            return null;
        }
        int sectionIndex = sections.IndexOf(parent);
        if (sectionIndex == 0)
        {
            return null;
        }

        return GetLastBlock(((Section)sections[sectionIndex - 1]).Blocks);
    }

    /// <summary>
    /// Loads a part referenced by id as a separate DocumentModel and merges it into the current
    /// position. Both calls in this class pass false for keepSections, so the first paragraph is
    /// imported as a block rather than merged into the builder's paragraph.
    /// </summary>
    private void ImportEmbeddedDocument(ElementReader2 e, bool keepSections)
    {
        string targetId = e[ResourceStrings.GetString(-1865399963)];
        // An element without an id imports nothing.
        if (string.IsNullOrEmpty(targetId))
        {
            return;
        }

        // Starts true; the inner setting flips it, and because GetBoolean defaults to true, a
        // setting element with no value turns preservation off.
        bool preserveStyles = true;
        using (SubtreeEnumerator children = e.ReadNext().Items())
        {
            while (children.MoveNext())
            {
                ElementReader2 ge = children.Current;
                if (ge.GetName() == ResourceStrings.GetString(-1864989565))
                {
                    using (SubtreeEnumerator inner = ge.ReadNext().Items())
                    {
                        while (inner.MoveNext())
                        {
                            ElementReader2 geInner = inner.Current;
                            if (geInner.GetName() == ResourceStrings.GetString(-1864989454))
                            {
                                preserveStyles = !geInner.GetBoolean(ResourceStrings.GetString(-1865397158), true);
                            }
                        }
                    }
                }
            }
        }

        // First throws InvalidOperationException when no part has a base name equal to the id.
        string partName = DocumentPartLoader.ResolvePartName(GetBlocks().First(part => part.GetBaseName() == targetId));
        // The local LoadPart function is passed as the callback that receives the part stream.
        source.TryReadPart(partName, LoadPart);

        void LoadPart(Stream stream)
        {
            MemoryStream buffer = null;
            // A non-seekable stream is copied into memory and rewound, so format detection and
            // loading both work on a seekable stream from position 0.
            if (!stream.CanSeek)
            {
                buffer = new MemoryStream();
                stream.CopyTo(buffer);
                buffer.Position = 0L;
                stream = buffer;
            }

            // Options come from the part name first; only when that yields null is the content
            // inspected, and if both fail the buffer is disposed and ArgumentException is thrown.
            LoadOptions options = LoadOptions.FromFileName(partName, false) ?? FormatDetector.GetLoadOptions(stream);
            if (options == null)
            {
                buffer?.Dispose();
                throw new ArgumentException(ResourceStrings.GetString(-1864990672));
            }

            // A target document with no styles cannot keep source styles mapped onto it, so
            // preservation is switched off.
            if (GetDocument().Styles.Count == 0)
            {
                preserveStyles = false;
            }

            // RTF is told to use its own styles exactly when styles are not preserved;
            // ShouldExtractListStyle later reads that same setting back.
            if (options is RtfLoadOptions rtfOptions)
            {
                rtfOptions.SetUseOwnStyles(!preserveStyles);
            }

            DocumentModel document;
            // The finally disposes only the memory copy, even when Load throws; a caller-supplied
            // stream is never disposed here.
            try
            {
                document = DocumentModel.Load(stream, options);
            }
            finally
            {
                buffer?.Dispose();
            }

            // Defaults are captured from the first loaded document only; each value is stored from
            // its Clone call.
            if (sectionDefaults == null)
            {
                var defaults = new DocumentDefaults();
                defaults.SetCharacterFormat(document.DefaultCharacterFormat.Clone());
                defaults.SetParagraphFormat(document.DefaultParagraphFormat.Clone());
                defaults.SetViewOptions(document.ViewOptions.Clone());
                defaults.SetWriteProtection(document.WriteProtection.Clone());
                sectionDefaults = defaults;
            }

            // Plain text takes a separate path that imports only the first section's blocks and
            // returns without the full document merge.
            if (options is TxtLoadOptions)
            {
                ImportPlainText(document.Sections[0].Blocks, keepSections);
                return;
            }

            ImportDocument(document, preserveStyles, keepSections, ShouldExtractListStyle(options));
        }
    }

    /// <summary>
    /// HTML never extracts list styles, RTF extracts them when it uses its own styles, and every
    /// other format extracts them.
    /// </summary>
    private bool ShouldExtractListStyle(LoadOptions lo)
    {
        switch (lo)
        {
            case HtmlLoadOptions _:
                return false;

            case RtfLoadOptions rlo:
                return rlo.GetUseOwnStyles();

            default:
                return true;
        }
    }

    /// <summary>
    /// Adds one new paragraph style (no space after, 10.5 size, a resource font) to the target
    /// document and gives it to every imported paragraph; when the flag is set, the first
    /// paragraph's inlines join the builder's current paragraph instead.
    /// </summary>
    private void ImportPlainText(BlockCollection bc, bool preserveFirstParagraphFormatting)
    {
        var paragraphTextStyle = new ParagraphStyle(ResourceStrings.GetString(-1864989469))
        {
            ParagraphFormat = { SpaceAfter = 0.0 },
            CharacterFormat = { Size = 10.5, FontName = ResourceStrings.GetString(-1865350853) }
        };
        GetDocument().Styles.Add(paragraphTextStyle);

        // The mapping runs from the loaded plain text document into the target document and is
        // shared by every Import call below.
        var importMapping = new ImportMapping(bc.GetOwner().Document, GetDocument(), true);

        int startBlockIndex = 0;

        // If the first paragraph needs to preserve its formatting, put its Inlines into the current paragraph.
        if (preserveFirstParagraphFormatting && bc.Count > 0
            && bc[0] is Paragraph firstParagraph)
        {
            // Each inline is imported separately and added through the builder, so it inherits the
            // builder's current paragraph rather than starting a new one.
            foreach (Inline firstParagraphInline in firstParagraph.Inlines)
            {
                _ReaderManager.AddElement(GetDocument().Import(firstParagraphInline, true, importMapping), null);
            }

            // Skips the paragraph whose inlines were just merged.
            startBlockIndex = 1;
        }

        // Import the rest of blocks.
        for (int i = startBlockIndex; i < bc.Count; i++)
        {
            // The cast relies on a plain-text load producing only paragraphs in its first section.
            var paragraph = (Paragraph)GetDocument().Import(bc[i], true, importMapping);
            paragraph.ParagraphFormat.Style = paragraphTextStyle;
            _BlockManager.GetCurrentBlocks().Add(paragraph);
        }
    }

    /// <summary>
    /// Merges the first section of sourceDocument into the current position. For
    /// SectionHeaderWriter instances it also imports headers and footers, page setup and any
    /// further sections, then moves the tracker to the last new section. Styles renamed during
    /// import lose their list formatting at the end.
    /// </summary>
    private void ImportDocument(DocumentModel sourceDocument, bool preserveFirstParagraphFormatting,
        bool mergeFirstSection, bool extractListStyle)
    {
        // Measured before anything is added, so it reflects the target as it was; it decides
        // whether the page setup is copied.
        bool hasEmptyDocument = GetDocument().Sections.Count == 1
            && GetDocument().Sections[0].Blocks.Count == 0;

        Section sourceSection = sourceDocument.Sections[0];

        // One mapping is used for blocks, headers, footers, sections and the final style pass, so
        // styles are mapped consistently across all of them.
        var importMapping = new ImportMapping(sourceDocument, GetDocument(), preserveFirstParagraphFormatting, extractListStyle);
        int startBlockIndex = 0;
        // If the first paragraph needs to preserve its formatting, put its Inlines into the current paragraph.
        if (mergeFirstSection && sourceSection.Blocks.Count > 0
            && sourceSection.Blocks[0] is Paragraph firstParagraph)
        {
            // The first paragraph's inlines flow into the builder's current paragraph only when
            // mergeFirstSection is true; every call in this class passes false.
            foreach (Inline firstParagraphInline in firstParagraph.Inlines)
            {
                _ReaderManager.AddElement(GetDocument().Import(firstParagraphInline, true, importMapping), null);
            }

            startBlockIndex = 1;
        }

        // Import the rest of blocks.
        for (int j = startBlockIndex; j < sourceSection.Blocks.Count; j++)
        {
            // Each imported block goes straight into the tracker's current collection, bypassing
            // the builder.
            Block block = GetDocument().Import(sourceSection.Blocks[j], true, importMapping);
            _BlockManager.GetCurrentBlocks().Add(block);

            if (block is Paragraph p && p.ParagraphFormat.Style == null)
            {
                // Apply default (empty) style so each paragraph has a Style from the beginning.
                p.ParagraphFormat.Style = GetDocument().Styles.GetDefaultParagraphStyle();
            }
        }

        // Header, footer and section handling applies only when this instance is a
        // SectionHeaderWriter.
        if (this is SectionHeaderWriter)
        {
            var sections = GetDocument().Sections;
            // The target is the last section of the document, which is where the first source
            // section's blocks were added.
            Section targetSection = sections[sections.Count - 1];

            // Import all headers and footers.
            foreach (HeaderFooter headerFooter in sourceSection.HeadersFooters)
            {
                // An existing header or footer of the same type is removed first, so each type
                // ends up with the imported one only.
                HeaderFooter oldHeaderFooter = targetSection.HeadersFooters[headerFooter.HeaderFooterType];
                if (oldHeaderFooter != null)
                {
                    targetSection.HeadersFooters.Remove(oldHeaderFooter);
                }
                targetSection.HeadersFooters.Add(GetDocument().Import(headerFooter, true, importMapping));
            }

            // Page setup is copied only into a document that held one empty section before the
            // merge.
            if (hasEmptyDocument)
            {
                targetSection.PageSetup = sourceSection.PageSetup.Clone();
            }

            int sectionCount = sourceDocument.Sections.Count;

            if (sectionCount > 1)
            {
                Section lastSection = null;
                // Sections after the first are imported in order. Example: a three-section source
                // appends sections 2 and 3, and lastSection ends as the third.
                for (int i = 1; i < sectionCount; ++i)
                {
                    lastSection = GetDocument().Import(sourceDocument.Sections[i], true, importMapping);
                    sections.Add(lastSection);

                    foreach (HeaderFooterType hfType in HeaderFooter.GetAllTypes())
                    {
                        // A header or footer type missing in an appended section is linked to the
                        // previous section rather than left empty.
                        if (lastSection.HeadersFooters.IsMissing(hfType))
                        {
                            lastSection.HeadersFooters.SetLinkedToPrevious(hfType, true);
                        }
                    }
                }

                // Runs once, after all extra sections are appended.
                OnSectionAppended(lastSection, true, targetSection);

                // The tracker leaves the section it was in and enters the last appended section,
                // so content read after the embedded document continues there.
                _BlockManager.Leave();
                _BlockManager.Enter(sections[sections.Count - 1].Blocks);
            }
        }

        // A style whose imported name differs from its source name, and which is a list paragraph
        // style, gets its list format removed; a null destination style is skipped by the type
        // test.
        foreach (Style sourceStyle in sourceDocument.Styles)
        {
            Style importedStyle = importMapping.GetDestinationStyle(sourceStyle);
            if (sourceStyle.Name != importedStyle?.Name)
            {
                if (importedStyle is ParagraphStyle paragraphStyle && paragraphStyle.ListFormat.IsList)
                {
                    paragraphStyle.ListFormat = null;
                }
            }
        }
    }

    /// <summary>
    /// Used for start and end tags.
    /// </summary>
    private bool ImportParagraph(ElementReader2 e)
    {
        // Begins a paragraph in the builder, applies the free-limit rule, reads properties and
        // inlines, ends the paragraph and then routes floating content. Returns true only when the
        // paragraph properties flag was read and a paragraph exists. A null paragraph from
        // BeginParagraph still has its children walked, but nothing is counted against the limit.
        Paragraph paragraph = _ReaderManager.BeginParagraph();
        if (paragraph != null)
        {
            // Post-decrement: with freeLimit 2 the first paragraph leaves 1, the second 0, and the
            // third sees 0, drops it to -1 and runs the action. Starting values below -1 never
            // reach 0.
            if (freeLimit-- == 0)
            {
                switch (ComponentInfo.GetFreeLimitAction(GetDocument()))
                {
                    case FreeLimitReachedAction.Stop:
                        // The paragraph is ended and false is returned; freeLimit stays -1, which
                        // stops the element loops.
                        _ReaderManager.EndParagraph();
                        return false;

                    case FreeLimitReachedAction.ContinueAsTrial:
                        // A second decrement moves freeLimit to -2, so neither this check nor the
                        // -1 loop checks fire again and the import continues.
                        freeLimit--;
                        _ReaderManager.InitRandom();
                        break;

                    default:
                        // Any other action aborts the import with FreeLimitReachedException.
                        throw new FreeLimitReachedException(ResourceStrings.GetString(-1865338726));
                }
            }
        }

        // The revision save id is parsed as hexadecimal with the invariant culture; a missing or
        // non-hex value is ignored.
        if (paragraph != null && int.TryParse(e[ResourceStrings.GetString(-1864989476)], NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int vn))
        {
            paragraph.SetRevisionSaveId(vn);
        }

        bool matchedCheck = false;
        bool rPrParsed = false;
        FloatingTableProperties style = null;

        // Children named by the resource group name are paragraph properties and go to
        // ReadParagraphFormat; every other child is imported as an inline into the builder's
        // current paragraph.
        ImportInlines(e, null, ResourceStrings.GetString(-1865405800), child =>
        {
            rPrParsed = true;
            matchedCheck = ReadParagraphFormat(child, paragraph, out style);
        });

        // Without a properties element the default paragraph style is set so list formatting can
        // be inherited from it.
        if (!rPrParsed && paragraph != null)
        {
            // Set default paragraph Style so we can inherit its ListFormat.
            paragraph.ParagraphFormat.Style = source.GetResourceStore().GetParagraphStyle(null);
        }
        // Must come before the floating text box routing below, which moves or edits the finished
        // paragraph.
        _ReaderManager.EndParagraph();

        if (paragraph != null)
        {
            if (style != null)
            {
                // Outside a table cell, a floating paragraph is moved into a text box now; inside
                // a cell it is only recorded in blockMap, where ImportTable later checks whether
                // the whole table is floating.
                if (paragraph.Parent == null || paragraph.Parent.ElementType != ElementType.TableCell)
                {
                    AddToTextBox(paragraph, style);
                }
                else
                {
                    if (_BlockManager.blockMap == null)
                    {
                        _BlockManager.blockMap = new Dictionary<Block, FloatingTableProperties>();
                    }
                    _BlockManager.blockMap.Add(paragraph, style);
                }
            }
            else if (_BlockManager.HasTextBoxes())
            {
                // Pending text boxes become leading inlines of this non-floating paragraph.
                // Walking backwards and inserting at 0 keeps their order: boxes [A, B] insert B,
                // then A, giving [A, B, ...].
                for (int i = _BlockManager.GetCurrentTextBoxes().Count - 1; i >= 0; --i)
                {
                    paragraph.Inlines.Insert(0, HtmlStyleConverter.ExtractTextBoxBackground(_BlockManager.GetCurrentTextBoxes()[i]));
                }
                // Clearing afterwards keeps the same boxes from being attached again to a later
                // paragraph.
                _BlockManager.GetCurrentTextBoxes().Clear();
            }
        }

        // Without a paragraph the flag cannot be acted on, so false is returned.
        if (paragraph == null && matchedCheck)
        {
            matchedCheck = false;
        }

        // An empty paragraph that ends a section drops its pending list format, and its style when
        // its format has a list source, so the break paragraph does not carry a list number.
        if (matchedCheck && paragraph.Inlines.Count == 0)
        {
            if (paragraph.PendingListFormat != null)
            {
                paragraph.PendingListFormat = null;
            }
            if (paragraph.FormatData.GetParagraphFormat()?.ListSource != null)
            {
                paragraph.ParagraphFormat.Style = null;
            }
        }
        return matchedCheck;
    }

    /// <summary>
    /// Moves block b into a floating text box. When the last pending box has equal floating
    /// properties, b joins it; otherwise a new box is created. Example: three consecutive
    /// paragraphs with equal properties end up in one box with 3 blocks. Nothing is moved when the
    /// current collection is empty.
    /// </summary>
    private void AddToTextBox(Block b, FloatingTableProperties s)
    {
        TextBox currentTextBox = null;

        // The pending list is created on first use; when it already holds boxes, the last one is
        // the candidate for reuse.
        if (_BlockManager.GetCurrentTextBoxes() == null)
        {
            _BlockManager.SetCurrentTextBoxes(new List<TextBox>());
        }
        else if (_BlockManager.GetCurrentTextBoxes().Count > 0)
        {
            currentTextBox = _BlockManager.GetCurrentTextBoxes()[_BlockManager.GetCurrentTextBoxes().Count - 1];
        }

        if (GetBlockBuffer().GetCurrentBlocks().Count > 0)
        {
            // The block is taken out of the collection only when it is the last block, which is
            // where ImportParagraph and ImportTable have just put it.
            if (GetBlockBuffer().GetCurrentBlocks().LastOrDefault() == b)
            {
                GetBlockBuffer().GetCurrentBlocks().RemoveAt(GetBlockBuffer().GetCurrentBlocks().Count - 1);
            }

            // The static Equals handles a null side, and a box that floats differently always
            // starts a new box.
            if (currentTextBox == null || !Equals(s, currentTextBox.GetFloatingProperties()))
            {
                _BlockManager.GetCurrentTextBoxes().Add(HtmlStyleConverter.CreateFloatingTextBox(b, s));
            }
            else
            {
                currentTextBox.Blocks.Add(b);
            }
        }
    }

    /// <summary>
    /// Reads paragraph properties into the paragraph's format: style, list, paragraph mark format,
    /// floating text box properties and revision data. Returns the flag reported by
    /// ApplyStyleAndReadFlag. A null paragraph is replaced by a throwaway one, so parsing runs and
    /// the results are discarded.
    /// </summary>
    private bool ReadParagraphFormat(ElementReader2 e, Paragraph paragraph, out FloatingTableProperties textBoxStyle)
    {
        HtmlStyleConverter.ParagraphReadResult revComparer;
        ParagraphStyle style;
        ParagraphFormat paragraphFormat;

        bool parsed = false;

        if (paragraph == null)
        {
            paragraph = new Paragraph(GetDocument());
        }

        paragraphFormat = paragraph.ParagraphFormat;

        CharacterFormat paragraphMarkCharFormat;
        HtmlStyleConverter.CellReadResult paragraphMarkCharacterFormatComparer;
        ListFormat listFormat;
        // The interrupt callback is passed only inside a section or a block content control;
        // elsewhere null is passed.
        if (HtmlStyleConverter.ApplyStyleAndReadFlag(
            e,
            paragraphFormat,
            _BlockManager.IsInSection() || _BlockManager.IsInBlockContentControl() ? (Func<ElementReader2, bool>)ShouldInterrupt : null,
            source.ImageIndexMap,
            out string styleName,
            out int? listLevel,
            out int? listId,
            out paragraphMarkCharFormat,
            out string markCharFormatStyleName,
            out textBoxStyle,
            out revComparer,
            out paragraphMarkCharacterFormatComparer
        ))
        {
            parsed = true;
        }

        // The style is resolved by name even when no name was read; a null name gives the loader's
        // default paragraph style.
        paragraphFormat.Style = source.GetResourceStore().GetParagraphStyle(styleName);

        if (listId != null || listLevel != null)
        {
            listFormat = paragraph.ListFormat;

            // A list id is resolved through the loader's list lookup; a level without an id sets
            // the list to null.
            listFormat.SetList(listId != null ? source.GetExternalLinks().GetList(listId.Value) : null);

            // Set list level when it exists.
            if (listLevel != null && listLevel >= 0 && listLevel <= 8)
            {
                // Levels outside 0 to 8 are ignored, so a level of 9 keeps the current level
                // number.
                listFormat.ListLevelNumber = listLevel.Value;
            }
        }

        if (paragraphMarkCharFormat != null)
        {
            // The paragraph mark's character style is resolved by its own name, separate from the
            // paragraph style.
            paragraphMarkCharFormat.Style = source.GetResourceStore().GetCharacterStyle(markCharFormatStyleName);
            paragraph.CharacterFormatForParagraphMark = paragraphMarkCharFormat;
        }

        if (textBoxStyle != null)
        {
            // Walks from the paragraph's style up through BaseStyle, letting each style that
            // carries floating properties contribute them to textBoxStyle, in that order.
            for (style = paragraphFormat.Style; style != null; style = style.BaseStyle)
            {
                FloatingTableProperties paraStylePart = style.GetFloatingProperties();
                if (paraStylePart != null)
                {
                    HtmlStyleConverter.InheritFloatingProperties(textBoxStyle, paraStylePart);
                }
            }
        }

        // Revision data is applied only when the paragraph has revision info and the reader
        // produced a revision result; its style and list are resolved like the current ones, with
        // the same 0 to 8 level rule.
        if (paragraph.ParagraphFormat.GetRevisionInfo() != null && revComparer != null)
        {
            paragraph.ParagraphFormat.GetRevisionInfo().SetFrom(revComparer.Format);
            var paragraphRevision = paragraph.ParagraphFormatRevision;
            paragraphRevision.ParagraphFormat.Style = source.GetResourceStore().GetParagraphStyle(revComparer.Text);
            if (revComparer.secondNumber != null || revComparer.firstNumber != null)
            {
                listFormat = paragraphRevision.ListFormat;

                listFormat.SetList(revComparer.secondNumber != null ? source.GetExternalLinks().GetList(revComparer.secondNumber.Value) : null);

                // Set list level when it exists.
                var listLevel2 = revComparer.firstNumber;
                if (listLevel2 != null && listLevel2 >= 0 && listLevel2 <= 8)
                {
                    listFormat.ListLevelNumber = listLevel2.Value;
                }
            }
        }

        // The paragraph mark's former character format is rebuilt from the comparer's format and
        // its style is resolved by the comparer's text.
        if (paragraph.CharacterFormatForParagraphMarkRevision != null && paragraphMarkCharacterFormatComparer != null)
        {
            CharacterFormatRevision paragraphMarkRevision = paragraph.CharacterFormatForParagraphMarkRevision;
            paragraphMarkRevision.CharacterFormat = new CharacterFormat((IFormatSource<TextStyle>)paragraphMarkCharacterFormatComparer.Format);
            paragraphMarkRevision.CharacterFormat.Style = source.GetResourceStore().GetCharacterStyle(paragraphMarkCharacterFormatComparer.Text);
        }

        return parsed;
    }

    /// <summary>
    /// Default interrupter never stops a walk; subclasses override it to end content at specific
    /// group elements.
    /// </summary>
    protected virtual bool ShouldInterrupt(ElementReader2 child)
    {
        return false;
    }

    /// <summary>
    /// Flushes pending floating text boxes before a block that must not receive them: into the last
    /// paragraph with false when the collection ends in one, otherwise into a new paragraph with
    /// true.
    /// </summary>
    private void AttachPendingTextBoxes()
    {
        if (_BlockManager.HasTextBoxes())
        {
            if (_BlockManager.GetCurrentBlocks().Count > 0 && _BlockManager.GetCurrentBlocks()[_BlockManager.GetCurrentBlocks().Count - 1].ElementType == ElementType.Paragraph)
            {
                _BlockManager.FlushTextBoxes((Paragraph)_BlockManager.GetCurrentBlocks()[_BlockManager.GetCurrentBlocks().Count - 1], false);
            }
            else
            {
                _BlockManager.FlushTextBoxes(new Paragraph(GetDocument()), true);
            }
        }
    }

    /// <summary>
    /// Walks children as inlines. When inlines belongs to something other than a paragraph
    /// (hyperlink display text, a field result, an inline content control), the builder is
    /// redirected to that collection for the walk and restored afterwards. A child named tagName
    /// goes to the callback instead; callers that pass null names also pass a null callback.
    /// </summary>
    private void ImportInlines(ElementReader2 e, InlineCollection inlines, string tagName, Action<ElementReader2> setParagraphFormatFromChild)
    {
        bool needMapping = inlines != null && inlines.GetOwner().ElementType != ElementType.Paragraph;
        if (needMapping)
        {
            _ReaderManager.BeginInlineContent(inlines);
        }

        foreach (ElementReader2 ge in e.WalkElements(HtmlStyleConverter.ChildrenWalkFilter))
        {
            if (ge.GetName() == tagName)
            {
                setParagraphFormatFromChild(ge);
                continue;
            }

            ImportInline(ge);
        }
        if (needMapping)
        {
            _ReaderManager.EndInlineContent();
        }
    }

    /// <summary>
    /// Dispatches one inline element by name: runs, bookmarks, fields, hyperlinks, custom XML,
    /// smart tags, content controls, revisions, move range separators, comments and editable
    /// ranges. One name is skipped on purpose, and any unrecognized element is preserved as raw
    /// text when preserving unsupported content.
    /// </summary>
    private void ImportInline(ElementReader2 e)
    {
        string name = e.GetName();
        if (name == ResourceStrings.GetString(-1865225269))
        {
            ImportRun(e, null, false);
        }
        else if (name == ResourceStrings.GetString(-1865398549))
        {
            _ReaderManager.AddElement(CreateBookmark(e, true), null);
        }
        else if (name == ResourceStrings.GetString(-1865398585))
        {
            _ReaderManager.AddElement(CreateBookmark(e, false), null);
        }
        else if (name == ResourceStrings.GetString(-1864989489))
        {
            ImportField(e);
        }
        else if (name == ResourceStrings.GetString(-1864991937))
        {
            ImportHyperlink(e);
        }
        else if (name == ResourceStrings.GetString(-1865392735))
        {
            ImportCustomXmlInline(e, IsFinalized());
        }
        else if (name == ResourceStrings.GetString(-1864991984))
        {
            ImportSmartTag(e, IsFinalized());
        }
        else if (name == ResourceStrings.GetString(-1864990627))
        {
            ImportInlineContentControl(e);
        }
        else if (name == ResourceStrings.GetString(-1865398491))
        {
            // The four revision kinds share ImportRevision and differ only in RevisionType.
            ImportRevision(e, RevisionType.Insert);
        }
        else if (name == ResourceStrings.GetString(-1865398465))
        {
            ImportRevision(e, RevisionType.Delete);
        }
        else if (name == ResourceStrings.GetString(-1864990555))
        {
            ImportRevision(e, RevisionType.MoveFrom);
        }
        else if (name == ResourceStrings.GetString(-1864990585))
        {
            ImportRevision(e, RevisionType.MoveTo);
        }
        else if (name == ResourceStrings.GetString(-1864990582))
        {
            _ReaderManager.AddElement(CreateMoveRangeSeparator(e, true, true), null);
        }
        else if (name == ResourceStrings.GetString(-1864990495))
        {
            _ReaderManager.AddElement(CreateMoveRangeSeparator(e, false, true), null);
        }
        else if (name == ResourceStrings.GetString(-1864990502))
        {
            _ReaderManager.AddElement(CreateMoveRangeSeparator(e, true, false), null);
        }
        else if (name == ResourceStrings.GetString(-1864988877))
        {
            _ReaderManager.AddElement(CreateMoveRangeSeparator(e, false, false), null);
        }
        else if (name == ResourceStrings.GetString(-1865398987))
        {
            _ReaderManager.AddElement(CreateCommentStart(e), null);
        }
        else if (name == ResourceStrings.GetString(-1865398995))
        {
            _ReaderManager.AddElement(CreateCommentEnd(e), null);
        }
        else if (name == ResourceStrings.GetString(-1864990653))
        {
            _ReaderManager.AddElement(CreateEditableRangeStart(e), null);
        }
        else if (name == ResourceStrings.GetString(-1864990541))
        {
            _ReaderManager.AddElement(CreateEditableRangeEnd(e), null);
        }
        else if (name == ResourceStrings.GetString(-1864991953))
        {
            // Skipped.
        }
        else
        {
            AddPreserved(e, InlineKind.Inline);
        }
    }

    /// <summary>
    /// Builds a move range separator from two id attributes, an author and a date. The date uses
    /// DateTime.TryParse with the current culture; an unparsable date leaves Date unset.
    /// </summary>
    private MoveRangeSeparator CreateMoveRangeSeparator(ElementReader2 e, bool isStart, bool isLocation)
    {
        string name = e[ResourceStrings.GetString(-1865399963)];
        string moveRangeId = e[ResourceStrings.GetString(-1865257806)];

        var mrs = new MoveRangeSeparator(GetDocument(), isStart, isLocation, name, moveRangeId);

        mrs.Author = e[ResourceStrings.GetString(-1865397136)];

        if (DateTime.TryParse(e[ResourceStrings.GetString(-1865400165)], out DateTime revisionDateTime))
        {
            mrs.Date = revisionDateTime;
        }

        return mrs;
    }

    /// <summary>
    /// Reads revision info, then wraps every child inline in one range opened by BeginFieldRange
    /// and closed by EndFieldRange; the children go back through ImportInline, so nested revisions
    /// open nested ranges.
    /// </summary>
    private void ImportRevision(ElementReader2 e, RevisionType revisionType)
    {
        var revTags = new Revision2(revisionType);
        HtmlStyleConverter.ReadRevisionInfo(e, revTags);

        _ReaderManager.BeginFieldRange(revTags);
        foreach (ElementReader2 ge in e.WalkElements(HtmlStyleConverter.ChildrenWalkFilter))
        {
            ImportInline(ge);
        }
        _ReaderManager.EndFieldRange();
    }

    /// <summary>
    /// Inline counterpart of ImportCustomXml. When isInterruptable, the builder's format is reset
    /// and the inline count recorded; after the walk the inline at that index gets the start marker
    /// and the last inline the end marker. Example: 4 inlines before and 3 runs added gives start
    /// at index 4 and end on the seventh inline.
    /// </summary>
    private void ImportCustomXmlInline(ElementReader2 e, bool isInterruptable)
    {
        string wordProcessingMLData;
        CustomXmlPartInfo info = null;
        int startIndex = -1;

        if (isInterruptable)
        {
            var partInfo = new CustomXmlPartInfo();
            partInfo.SetStoreId(e[ResourceStrings.GetString(-1864988882)]);
            partInfo.SetSchemaName(e[ResourceStrings.GetString(-1865409593)]);
            info = partInfo;
            // Resetting before taking the count keeps earlier pending content out of the marked
            // range; it is reset again after the walk so the last inline is final when the end
            // marker is placed.
            _ReaderManager.ResetFormat();
            startIndex = _ReaderManager.InlineCount();
        }

        foreach (ElementReader2 ge in e.WalkElements(HtmlStyleConverter.ChildrenWalkFilter))
        {
            wordProcessingMLData = ge.GetName();
            if (wordProcessingMLData == ResourceStrings.GetString(-1864988912))
            {
                if (isInterruptable)
                {
                    info.SetPartName(ge.ReadAllText());
                }
            }
            else if (wordProcessingMLData == ResourceStrings.GetString(-1865225269))
            {
                ImportRun(ge, null, false);
            }
            else if (wordProcessingMLData == ResourceStrings.GetString(-1865398549))
            {
                _ReaderManager.AddElement(CreateBookmark(ge, true), null);
            }
            else if (wordProcessingMLData == ResourceStrings.GetString(-1865398585))
            {
                _ReaderManager.AddElement(CreateBookmark(ge, false), null);
            }
            else if (wordProcessingMLData == ResourceStrings.GetString(-1864989489))
            {
                ImportField(ge);
            }
            else if (wordProcessingMLData == ResourceStrings.GetString(-1864991937))
            {
                ImportHyperlink(ge);
            }
            else if (wordProcessingMLData == ResourceStrings.GetString(-1865392735))
            {
                // Nested custom XML passes false, so only the outer element records markers.
                ImportCustomXmlInline(ge, false);
            }
            else if (wordProcessingMLData == ResourceStrings.GetString(-1864991953))
            {
                // Skipped.
            }
            else if (wordProcessingMLData == ResourceStrings.GetString(-1864991984))
            {
                ImportSmartTag(ge, false);
            }
            else if (wordProcessingMLData == ResourceStrings.GetString(-1864990627))
            {
                ImportInlineContentControl(ge);
            }
            else if (wordProcessingMLData == ResourceStrings.GetString(-1865398491))
            {
                ImportMarkup(ge, MarkupKind.Ins, false);
            }
            else if (wordProcessingMLData == ResourceStrings.GetString(-1865398465))
            {
                ImportMarkup(ge, MarkupKind.Del, false);
            }
            else if (wordProcessingMLData == ResourceStrings.GetString(-1864990555))
            {
                ImportMarkup(ge, MarkupKind.MoveFrom, false);
            }
            else if (wordProcessingMLData == ResourceStrings.GetString(-1864990585))
            {
                ImportMarkup(ge, MarkupKind.MoveTo, false);
            }
            else
            {
                AddPreserved(ge, InlineKind.Inline);
            }
        }
        if (isInterruptable)
        {
            _ReaderManager.ResetFormat();
            Inline foundElement = _ReaderManager.GetInline(startIndex);
            // When nothing was added at the recorded index, no markers are set.
            if (foundElement != null)
            {
                RangeMarkers.SetStart(foundElement, info);
                RangeMarkers.SetEnd(_ReaderManager.GetLastInline(), info);
            }
        }
    }

    /// <summary>
    /// Same pattern as ImportCustomXmlInline for smart tags: uri and element name are read up
    /// front, property children are collected with AddProperty, and the first and last inlines
    /// added get start and end markers when isInterruptable.
    /// </summary>
    private void ImportSmartTag(ElementReader2 e, bool isInterruptable)
    {
        string name;
        SmartTagInfo tagInfo = null;
        int startIndex = -1;

        if (isInterruptable)
        {
            var smartTag = new SmartTagInfo();
            smartTag.SetUri(e[ResourceStrings.GetString(-1864988882)]);
            smartTag.SetElementName(e[ResourceStrings.GetString(-1865409593)]);
            tagInfo = smartTag;
            _ReaderManager.ResetFormat();
            startIndex = _ReaderManager.InlineCount();
        }

        foreach (ElementReader2 ge in e.WalkElements(HtmlStyleConverter.ChildrenWalkFilter))
        {
            name = ge.GetName();
            if (name == ResourceStrings.GetString(-1864991999))
            {
                if (isInterruptable)
                {
                    tagInfo.AddProperty(ge.ReadAllText());
                }
            }
            else if (name == ResourceStrings.GetString(-1865225269))
            {
                ImportRun(ge, null, false);
            }
            else if (name == ResourceStrings.GetString(-1865398549))
            {
                _ReaderManager.AddElement(CreateBookmark(ge, true), null);
            }
            else if (name == ResourceStrings.GetString(-1865398585))
            {
                _ReaderManager.AddElement(CreateBookmark(ge, false), null);
            }
            else if (name == ResourceStrings.GetString(-1864989489))
            {
                ImportField(ge);
            }
            else if (name == ResourceStrings.GetString(-1864991937))
            {
                ImportHyperlink(ge);
            }
            else if (name == ResourceStrings.GetString(-1865392735))
            {
                ImportCustomXmlInline(ge, false);
            }
            else if (name == ResourceStrings.GetString(-1864991953))
            {
                // Skipped.
            }
            else if (name == ResourceStrings.GetString(-1864991984))
            {
                // Nested smart tags pass false and add content only.
                ImportSmartTag(ge, false);
            }
            else if (name == ResourceStrings.GetString(-1864990627))
            {
                ImportInlineContentControl(ge);
            }
            else if (name == ResourceStrings.GetString(-1865398491))
            {
                ImportMarkup(ge, MarkupKind.Ins, false);
            }
            else if (name == ResourceStrings.GetString(-1865398465))
            {
                ImportMarkup(ge, MarkupKind.Del, false);
            }
            else if (name == ResourceStrings.GetString(-1864990555))
            {
                ImportMarkup(ge, MarkupKind.MoveFrom, false);
            }
            else if (name == ResourceStrings.GetString(-1864990585))
            {
                ImportMarkup(ge, MarkupKind.MoveTo, false);
            }
            else
            {
                AddPreserved(ge, InlineKind.Inline);
            }
        }

        if (isInterruptable)
        {
            _ReaderManager.ResetFormat();
            Inline foundElement = _ReaderManager.GetInline(startIndex);
            if (foundElement != null)
            {
                RangeMarkers.SetStart(foundElement, tagInfo);
                RangeMarkers.SetEnd(_ReaderManager.GetLastInline(), tagInfo);
            }
        }
    }

    /// <summary>
    /// Inline counterpart of ImportBlockContentControl: properties, alias and content are read,
    /// content is imported into the control's own inline collection, and the control is added to
    /// the builder as one element.
    /// </summary>
    private void ImportInlineContentControl(ElementReader2 e)
    {
        InlineContentControl ctrl;
        var val = new QueryParameters();
        ctrl = new InlineContentControl(GetDocument());

        ContentControlType controlType = ContentControlType.RichText;

        using (SubtreeEnumerator children = e.ReadNext().Items())
        {
            while (children.MoveNext())
            {
                ElementReader2 ge = children.Current;
                string name = ge.GetName();
                if (name == ResourceStrings.GetString(-1864988914))
                {
                    ctrl.Properties = new ContentControlProperties(ctrl);
                    ReadContentControlProperties(ge, ctrl.Properties, val, out controlType);
                }
                else if (name == ResourceStrings.GetString(-1864988814))
                {
                    val[ResourceStrings.GetString(-1864988814)] = ge.ReadAllText();
                }
                else if (name == ResourceStrings.GetString(-1864988829))
                {
                    // Passing ctrl.Inlines makes ImportInlines redirect the builder into the
                    // control, because its owner is not a paragraph.
                    ImportInlines(ge, ctrl.Inlines, null, null);
                }
            }
        }

        // The type is set after the loop, so a control without a properties element stays
        // RichText.
        ctrl.SetControlType(controlType);

        // Tag and custom-property links are kept only when preserving unsupported content.
        if (IsFinalized())
        {
            ctrl.SetTag(val);
            foreach (KeyValuePair<string, string> attribute in val.Entries)
            {
                ApplyCustomProperties(ctrl, attribute.Value);
            }
        }

        _ReaderManager.AddElement(ctrl, null);
    }

    /// <summary>
    /// Imports insert, move-from and move-to markup by walking its children; delete markup's
    /// children are not walked, so deleted content is dropped. When isInterruptable is true, an
    /// opening tag text with id, author and date and a matching closing text are preserved around
    /// the content; for delete markup the whole element is preserved instead.
    /// </summary>
    private void ImportMarkup(ElementReader2 e, MarkupKind autoNumber, bool isInterruptable)
    {
        string tagName, outputString;

        string tagValue = e.GetName();
        if (isInterruptable)
        {
            if (autoNumber != MarkupKind.Del)
            {
                // The opening text starts from a resource prefix and the element's own name, then
                // gets each non-empty attribute appended as a quoted value.
                var sb = new StringBuilder(ResourceStrings.GetString(-1864991888));
                sb.Append(tagValue);

                outputString = e[ResourceStrings.GetString(-1865399963)];
                if (!string.IsNullOrEmpty(outputString))
                {
                    sb.Append(ResourceStrings.GetString(-1864991898)).Append(outputString).Append('"');
                }

                outputString = e[ResourceStrings.GetString(-1865397136)];
                if (!string.IsNullOrEmpty(outputString))
                {
                    sb.Append(ResourceStrings.GetString(-1864991896)).Append(outputString).Append('"');
                }

                outputString = e[ResourceStrings.GetString(-1865400165)];
                if (!string.IsNullOrEmpty(outputString))
                {
                    sb.Append(ResourceStrings.GetString(-1864991930)).Append(outputString).Append('"');
                }

                // The text is closed before being preserved as one inline; the children follow as
                // normal content.
                sb.Append('>');
                AddPreserved(sb.ToString(), InlineKind.Inline);
            }
            else
            {
                AddPreserved(e, InlineKind.Inline);
            }
        }

        // Every call in this class passes false, so only this walk of the children applies;
        // deleted markup contributes nothing.
        if (autoNumber != MarkupKind.Del)
        {
            foreach (ElementReader2 ge in e.WalkElements(HtmlStyleConverter.ChildrenWalkFilter))
            {
                tagName = ge.GetName();
                if (tagName == ResourceStrings.GetString(-1865225269))
                {
                    ImportRun(ge, null, false);
                }
                else if (tagName == ResourceStrings.GetString(-1865398549))
                {
                    _ReaderManager.AddElement(CreateBookmark(ge, true), null);
                }
                else if (tagName == ResourceStrings.GetString(-1865398585))
                {
                    _ReaderManager.AddElement(CreateBookmark(ge, false), null);
                }
                else if (tagName == ResourceStrings.GetString(-1864989489))
                {
                    ImportField(ge);
                }
                else if (tagName == ResourceStrings.GetString(-1864991937))
                {
                    ImportHyperlink(ge);
                }
                else if (tagName == ResourceStrings.GetString(-1865392735))
                {
                    ImportCustomXmlInline(ge, false);
                }
                else if (tagName == ResourceStrings.GetString(-1864991953))
                {
                    // Skipped.
                }
                else if (tagName == ResourceStrings.GetString(-1864991984))
                {
                    ImportSmartTag(ge, false);
                }
                else if (tagName == ResourceStrings.GetString(-1864990627))
                {
                    ImportInlineContentControl(ge);
                }
                else if (tagName == ResourceStrings.GetString(-1865398491))
                {
                    ImportMarkup(ge, MarkupKind.Ins, false);
                }
                else if (tagName == ResourceStrings.GetString(-1865398465))
                {
                    ImportMarkup(ge, MarkupKind.Del, false);
                }
                else if (tagName == ResourceStrings.GetString(-1864990555))
                {
                    ImportMarkup(ge, MarkupKind.MoveFrom, false);
                }
                else if (tagName == ResourceStrings.GetString(-1864990585))
                {
                    ImportMarkup(ge, MarkupKind.MoveTo, false);
                }
                else if (tagName == ResourceStrings.GetString(-1865398987))
                {
                    _ReaderManager.AddElement(CreateCommentStart(ge), null);
                }
                else if (tagName == ResourceStrings.GetString(-1865398995))
                {
                    _ReaderManager.AddElement(CreateCommentEnd(ge), null);
                }
                else
                {
                    AddPreserved(ge, InlineKind.Inline);
                }
            }
        }

        // The closing text is preserved after the children, mirroring the opening text.
        if (isInterruptable && autoNumber != MarkupKind.Del)
        {
            AddPreserved(ResourceStrings.GetString(-1864991818) + tagValue + ResourceStrings.GetString(-1865223481), InlineKind.Inline);
        }
    }

    /// <summary>
    /// Returns null when the id is missing or empty. The editor, editor group and the two revision
    /// numbers are each applied only when present; the numbers use invariant integer parsing, and
    /// invalid ones are ignored.
    /// </summary>
    private EditableRangeStart CreateEditableRangeStart(ElementReader2 e)
    {
        string id = e[ResourceStrings.GetString(-1865399963)];
        if (string.IsNullOrEmpty(id))
        {
            return null;
        }

        var ers = new EditableRangeStart(GetDocument(), id);

        ers.Editor = e[ResourceStrings.GetString(-1864991813)];

        string tmp = e[ResourceStrings.GetString(-1864991838)];
        if (tmp != null)
        {
            ers.EditorGroup = DocumentEnumMapper.ParseEditingGroup(tmp);
        }

        tmp = e[ResourceStrings.GetString(-1864991850)];
        if (tmp != null && int.TryParse(tmp, NumberStyles.Integer, CultureInfo.InvariantCulture, out int result))
        {
            ers.SetRevisionStart(result);
        }

        tmp = e[ResourceStrings.GetString(-1864991865)];
        if (tmp != null && int.TryParse(tmp, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
        {
            ers.SetRevisionEnd(result);
        }
        return ers;
    }

    /// <summary>
    /// Returns null when the id is missing or empty; otherwise a plain end marker with that id.
    /// </summary>
    private EditableRangeEnd CreateEditableRangeEnd(ElementReader2 e)
    {
        string id = e[ResourceStrings.GetString(-1865399963)];
        if (string.IsNullOrEmpty(id))
        {
            return null;
        }
        return new EditableRangeEnd(GetDocument(), id);
    }

    /// <summary>
    /// int.Parse throws on a missing or non-numeric id; an id with no matching comment in the
    /// document returns null.
    /// </summary>
    private CommentStart CreateCommentStart(ElementReader2 e)
    {
        int id = int.Parse(e[ResourceStrings.GetString(-1865399963)], CultureInfo.InvariantCulture);
        Comment comment = GetDocument().Comments.GetById(id);
        if (comment == null)
        {
            return null;
        }
        return new CommentStart(GetDocument(), comment);
    }

    /// <summary>
    /// Same id handling as CreateCommentStart, plus a label attribute copied onto the end marker.
    /// </summary>
    private CommentEnd CreateCommentEnd(ElementReader2 e)
    {
        int id = int.Parse(e[ResourceStrings.GetString(-1865399963)], CultureInfo.InvariantCulture);
        Comment comment = GetDocument().Comments.GetById(id);
        if (comment == null)
        {
            return null;
        }
        var ce = new CommentEnd(GetDocument(), comment);
        ce.SetLabel(e[ResourceStrings.GetString(-1864991863)]);
        return ce;
    }

    /// <summary>
    /// Preserves the element's full text under the given kind.
    /// </summary>
    private PreservedInline AddPreserved(ElementReader2 e, InlineKind dataType)
    {
        return AddPreserved(e.ReadAllText(), dataType);
    }

    /// <summary>
    /// Returns null and adds nothing when not preserving unsupported content. Run-kind inlines
    /// receive the builder's current run format before being added; Inline-kind ones do not.
    /// </summary>
    private PreservedInline AddPreserved(string text, InlineKind dataType)
    {
        if (IsFinalized())
        {
            PreservedInline pi = CreatePreserved(text, dataType);
            if (dataType == InlineKind.Run)
            {
                _ReaderManager.ApplyFormatToPreserved(pi);
            }

            _ReaderManager.AddElement(pi, null);
            return pi;
        }
        return null;
    }

    /// <summary>
    /// Resets the loader's reference flags for the text first, then wraps the text with its kind in
    /// a PreservedInline and links it to any parts the text references.
    /// </summary>
    private PreservedInline CreatePreserved(string text, InlineKind dataType)
    {
        ResetReferences(text);

        var res = new PreservedInline(GetDocument());
        res.SetTag(new TypedName(dataType, text));

        ApplyCustomProperties(res, text);
        return res;
    }

    /// <summary>
    /// Links element e to every part whose base name matches an id found in the text; ids without a
    /// matching part are skipped. Nothing happens unless the document's resource registry is a
    /// ResourceRegistry.
    /// </summary>
    public void ApplyCustomProperties(Element e, string text)
    {
        object serializationParent = GetDocument().GetResourceRegistry();
        if (serializationParent is ResourceRegistry md)
        {
            HtmlStyleConverter.ForEachStyleProperty(text, (uri, id) =>
            {
                if (CollectionHelper.TryFind(GetBlocks(), part => part.GetBaseName() == id, out FontKey4 sectionPart))
                {
                    md.AddElementNode(e, sectionPart);
                }
            });
        }
    }

    /// <summary>
    /// Forwards the text and part list to the loader, which resets its reference flags for them.
    /// </summary>
    public void ResetReferences(string text)
    {
        source.ResetReferenceFlags(text, GetBlocks());
    }

    /// <summary>
    /// Imports a run (isRunBlock false) or a text-bearing element inside it (true). In run mode the
    /// first child may be run properties, which set the format passed to nested elements; otherwise
    /// the default character style is applied. In text mode consecutive text nodes are merged into
    /// one string, which is written out when a named child appears or at the end.
    /// </summary>
    private void ImportRun(ElementReader2 e, CharacterFormat initialFormat, bool isRunBlock)
    {
        CharacterFormat currentFormat = initialFormat;
        string acMergedText = null;
        bool canBeMirroredText = false;

        bool firstInline = true;
        bool skipStartAndEnd = false;
        // ReadNode receives isRunBlock, so text-mode reading also yields text nodes, recognized
        // below by their empty names.
        using (SubtreeEnumerator children = e.ReadNode(isRunBlock).Items())
        {
            while (children.MoveNext())
            {
                ElementReader2 ge = children.Current;
                if (isRunBlock)
                {
                    if (ge.GetName() == string.Empty)
                    {
                        // canBeMirroredText is overwritten on each text node, so the trailing
                        // normalization at the end follows the last node read.
                        acMergedText += ge.TryReadText(out canBeMirroredText);

                        // firstInline stays true across text nodes because they continue before it
                        // is cleared, so leading normalization is reapplied to the growing text
                        // until a named child arrives.
                        if (firstInline && canBeMirroredText)
                        {
                            acMergedText = AttributeSource.NormalizeLeading(acMergedText);
                        }

                        continue;
                    }

                    // If paragraph contains "character-only" element, stop merging.
                    if (acMergedText != null)
                    {
                        // Pending text is written before the named child so their order is kept.
                        _ReaderManager.AppendText(acMergedText);
                        acMergedText = null;
                    }
                }

                if (firstInline)
                {
                    firstInline = false;

                    // Run properties count only as the first named child; a properties element
                    // later in the run falls through to the other branches.
                    if (ge.GetName() == ResourceStrings.GetString(-1865397222))
                    {
                        currentFormat = ReadCharacterFormat(ge, currentFormat);
                        _ReaderManager.SetFormat(currentFormat);
                        continue;
                    }

                    // When neither an inherited format nor a default character style exists, the
                    // null format is passed as is.
                    CharacterStyle characterStyle = source.GetResourceStore().GetCharacterStyle(null);

                    _ReaderManager.SetFormat(currentFormat == null && characterStyle != null
                        ? new CharacterFormat { Style = characterStyle }
                        : currentFormat);
                }

                string name = ge.GetName();
                // Text-like elements recurse in text mode with the current format. After a note
                // reference that ImportNote flagged, the next such element is skipped once.
                if (name == "t"
                    || name == ResourceStrings.GetString(-1865398485)
                    || name == ResourceStrings.GetString(-1865398499)
                    || name == ResourceStrings.GetString(-1864992208))
                {
                    if (skipStartAndEnd)
                    {
                        skipStartAndEnd = false;
                        continue;
                    }
                    ImportRun(ge, currentFormat, true);
                }
                else if (name == ResourceStrings.GetString(-1865398515))
                {
                    _ReaderManager.AppendSpecialCharacter(SpecialCharacterType.Tab, BreakKind.None);
                }
                else if (name == ResourceStrings.GetString(-1865314069))
                {
                    _ReaderManager.AppendSpecialCharacter(SpecialCharacterType.CarriageReturn, BreakKind.None);
                }
                else if (name == ResourceStrings.GetString(-1865398413))
                {
                    // Break type and clear side are both parsed from attributes of the same
                    // element.
                    _ReaderManager.AppendSpecialCharacter(DocumentEnumMapper.ParseSpecialCharacterType(ge[ResourceStrings.GetString(-1865214328)]), DocumentEnumMapper.ParseTableSides(ge[ResourceStrings.GetString(-1865404655)]));
                }
                else if (name == ResourceStrings.GetString(-1865398729))
                {
                    string rtfFontName = ge[ResourceStrings.GetString(-1865398723)];
                    // The symbol's character is parsed together with its font, and the same font
                    // name is passed with the run.
                    _ReaderManager.AppendRun(DocumentEnumMapper.ParseSymbolCharacter(ge[ResourceStrings.GetString(-1865398750)], rtfFontName), rtfFontName);
                }
                else if (name == ResourceStrings.GetString(-1864992211))
                {
                    ImportSymbol(ge, currentFormat);
                }
                else if (name == ResourceStrings.GetString(-1865333923))
                {
                    ImportEmbedded(ge, child => InlineConverter.ConvertInline(child, this), currentFormat);
                }
                else if (name == ResourceStrings.GetString(-1865398761))
                {
                    ImportEmbedded(ge, child => InlineConverter.ConvertDrawing(child, this), currentFormat);
                }
                else if (name == ResourceStrings.GetString(-1865398359))
                {
                    ImportEmbedded(ge, child => InlineConverter.ConvertImage(child, this, currentFormat), currentFormat);
                }
                else if (name == ResourceStrings.GetString(-1865398288))
                {
                    ImportFormField(ge);
                }
                else if (name == ResourceStrings.GetString(-1864991762))
                {
                    // Each of these names becomes a Date-type field with its own instruction text
                    // from the resources and no result elements.
                    _ReaderManager.AddElement(new Field(GetDocument(), FieldType.Date, ResourceStrings.GetString(-1864992125), Array.Empty<Element>()), null);
                }
                else if (name == ResourceStrings.GetString(-1864992189))
                {
                    _ReaderManager.AddElement(new Field(GetDocument(), FieldType.Date, ResourceStrings.GetString(-1864992029), Array.Empty<Element>()), null);
                }
                else if (name == ResourceStrings.GetString(-1864991792))
                {
                    _ReaderManager.AddElement(new Field(GetDocument(), FieldType.Date, ResourceStrings.GetString(-1864992059), Array.Empty<Element>()), null);
                }
                else if (name == ResourceStrings.GetString(-1864992091))
                {
                    _ReaderManager.AddElement(new Field(GetDocument(), FieldType.Date, ResourceStrings.GetString(-1864992475), Array.Empty<Element>()), null);
                }
                else if (name == ResourceStrings.GetString(-1864992076))
                {
                    _ReaderManager.AddElement(new Field(GetDocument(), FieldType.Date, ResourceStrings.GetString(-1864992505), Array.Empty<Element>()), null);
                }
                else if (name == ResourceStrings.GetString(-1864991808))
                {
                    _ReaderManager.AddElement(new Field(GetDocument(), FieldType.Date, ResourceStrings.GetString(-1864992409), Array.Empty<Element>()), null);
                }
                else if (name == ResourceStrings.GetString(-1864992108))
                {
                    // U+00AD is the soft hyphen.
                    _ReaderManager.AppendChar('\u00AD');
                }
                else if (name == ResourceStrings.GetString(-1865398406))
                {
                    // U+2011 is the non-breaking hyphen.
                    _ReaderManager.AppendChar('\u2011');
                }
                else if (name == "r")
                {
                    // A nested run is read with the current format as its base, so its properties
                    // add to the outer run's.
                    ImportRun(ge, currentFormat, false);
                }
                else if (name == ResourceStrings.GetString(-1865413040))
                {
                    _ReaderManager.AppendSpecialCharacter(SpecialCharacterType.Separator, BreakKind.None);
                }
                else if (name == ResourceStrings.GetString(-1864992145))
                {
                    _ReaderManager.AppendSpecialCharacter(SpecialCharacterType.ContinuationSeparator, BreakKind.None);
                }
                else if (name == ResourceStrings.GetString(-1865398675) || name == ResourceStrings.GetString(-1865398693))
                {
                    _ReaderManager.AppendSpecialCharacter(SpecialCharacterType.NoteMark, BreakKind.None);
                }
                else if (name == ResourceStrings.GetString(-1865398756))
                {
                    // The return value decides whether the next text-like element is skipped.
                    skipStartAndEnd = ImportNote(NoteType.Footnote, ge);
                }
                else if (name == ResourceStrings.GetString(-1865398668))
                {
                    skipStartAndEnd = ImportNote(NoteType.Endnote, ge);
                }
                else if (name == ResourceStrings.GetString(-1865398928))
                {
                    ImportCommentReference(ge);
                }
                else if (name == ResourceStrings.GetString(-1864992250))
                {
                    ImportAlignmentTab(ge);
                }
                else if (name == ResourceStrings.GetString(-1864992245))
                {
                    // Skipped.
                }
                else if (name == ResourceStrings.GetString(-1864989489))
                {
                    ImportField(ge);
                }
                else
                {
                    // Unknown run content is preserved with Run kind, so it receives the current
                    // run format when preserved.
                    AddPreserved(ge, InlineKind.Run);
                }
            }
        }

        // Text still pending at the end is trimmed at the end when the last text node allows it,
        // then written.
        if (acMergedText != null)
        {
            if (canBeMirroredText)
            {
                acMergedText = AttributeSource.NormalizeTrailing(acMergedText);
            }
            _ReaderManager.AppendText(acMergedText);
        }
    }

    /// <summary>
    /// Imports an element holding alternative content. Attributes go into the replacement table.
    /// For each child of the first kind its content is imported and, once anything besides drawings
    /// and preserved inlines remains, processing stops and that content is kept; otherwise its text
    /// is recorded as a keyword. A child of the second kind is imported as a run and sets
    /// hasContent. Without content, the raw text is preserved.
    /// </summary>
    private void ImportSymbol(ElementReader2 e, CharacterFormat character)
    {
        // Flushing before taking the count makes startRunIndex mark exactly where this element's
        // inlines begin.
        _ReaderManager.Flush();
        int startRunIndex = _ReaderManager.InlineCount();

        var specialCharacterReplacements = new ExportOptions();
        bool stopProcessing = false;
        bool hasContent = false;

        bool isSpacePreserved = e.IsSpacePreserved();
        string replacementText = e.ReadAllText();

        // The element's own text is re-read as a fresh reader so its children can be walked by
        // ProcessAttributes.
        ElementReader2.ReadWith(replacementText, isSpacePreserved, ProcessAttributes);

        // Content from a first-kind child has already been added, so nothing further is done.
        if (stopProcessing)
        {
            return;
        }

        if (hasContent)
        {
            // The last inline gets the replacement table as its encoder, reusing its
            // QueryParameters tag when it already has one, and is linked to parts named by each
            // keyword.
            Inline lastInline = _ReaderManager.GetLastInline();
            QueryParameters tag = lastInline.GetTag() as QueryParameters ?? new QueryParameters();
            tag.SetEncoder(specialCharacterReplacements);
            lastInline.SetTag(tag);

            foreach (string value in specialCharacterReplacements.GetKeywords())
            {
                ApplyCustomProperties(lastInline, value);
            }
        }
        else
        {
            // With no usable content the whole original text is preserved as a Run-kind inline.
            AddPreserved(replacementText, InlineKind.Run);
        }

        void ProcessAttributes(ElementReader2 reader)
        {
            using (var attributes = reader.GetAttributes().GetEntries())
            {
                while (attributes.MoveNext())
                {
                    KeyValuePair<string, string> specialCharacterAttr = attributes.Current;
                    specialCharacterReplacements.GetReplacements()[specialCharacterAttr.Key] = specialCharacterAttr.Value;
                }
            }

            using (SubtreeEnumerator children = reader.ReadNext().Items())
            {
                while (children.MoveNext())
                {
                    ElementReader2 ge = children.Current;
                    string name = ge.GetName();
                    if (name == ResourceStrings.GetString(-1864990602))
                    {
                        string keyword = ge.ReadAllText();
                        ElementReader2.ReadWith(keyword, isSpacePreserved, ImportChildRun);
                        TrackElementCount();
                        // Example: startRunIndex 5 and a child that adds one run gives 6 inlines,
                        // so processing stops here.
                        stopProcessing = HasNewElements();
                        if (!stopProcessing)
                        {
                            specialCharacterReplacements.GetKeywords().Add(keyword);
                        }
                    }
                    else if (name == ResourceStrings.GetString(-1864990599))
                    {
                        ImportRun(ge, character, false);
                        TrackElementCount();
                        hasContent = HasNewElements();
                    }

                    if (stopProcessing)
                    {
                        return;
                    }
                }
            }
        }

        // Reads a keyword's text as a run with the format passed to ImportSymbol.
        void ImportChildRun(ElementReader2 reader)
        {
            ImportRun(reader, character, false);
        }

        // Drawings and preserved inlines are removed so they don't affect spacing.
        void TrackElementCount()
        {
            // Only the single last inline is checked and removed, and only when it is a preserved
            // drawing element or preserved inline.
            _ReaderManager.Flush();
            if (_ReaderManager.InlineCount() <= startRunIndex)
            {
                return;
            }

            ElementType type = _ReaderManager.GetLastInline().ElementType;
            if (type == ElementType.PreservedDrawingElement || type == ElementType.PreservedInline)
            {
                _ReaderManager.RemoveLastInline();
            }
        }

        // Flushes so pending text counts, then compares with the count recorded at the start.
        bool HasNewElements()
        {
            _ReaderManager.Flush();
            return _ReaderManager.InlineCount() > startRunIndex;
        }
    }

    /// <summary>
    /// Alignment comes from one attribute; leader and positioning base are applied only when their
    /// attributes are non-empty.
    /// </summary>
    private void ImportAlignmentTab(ElementReader2 e)
    {
        var alignmentTab = new AlignmentTab(GetDocument(), DocumentEnumMapper.ParseTabStopAlignment(e[ResourceStrings.GetString(-1864992423)]));

        if (!string.IsNullOrEmpty(e[ResourceStrings.GetString(-1865404661)]))
        {
            alignmentTab.Leader = DocumentEnumMapper.ParseTabStopLeader(e[ResourceStrings.GetString(-1865404661)]);
        }

        if (!string.IsNullOrEmpty(e[ResourceStrings.GetString(-1864992439)]))
        {
            alignmentTab.RelativeTo = DocumentEnumMapper.ParseTabPositioningBase(e[ResourceStrings.GetString(-1864992439)]);
        }

        _ReaderManager.AppendAlignmentTab(alignmentTab);
    }

    /// <summary>
    /// Unlike AddPreserved, the reference is preserved even when not preserving unsupported
    /// content, because it is also used as the comment's reference inline. int.Parse throws on a
    /// missing or non-numeric id; an unknown comment id leaves the inline without a comment.
    /// </summary>
    private void ImportCommentReference(ElementReader2 e)
    {
        var id = int.Parse(e[ResourceStrings.GetString(-1865399963)], CultureInfo.InvariantCulture);

        var pi = CreatePreserved(e.ReadAllText(), InlineKind.Run);
        _ReaderManager.ApplyFormatToPreserved(pi);
        _ReaderManager.AddElement(pi, null);

        Comment current = GetDocument().Comments.GetById(id);
        if (current != null)
        {
            current.ReferenceInline = pi;
        }
    }

    /// <summary>
    /// Reads run properties, starting from a clone of baseFormat when one is given so the caller's
    /// format is not passed in directly; resolves the character style by name and, when both exist,
    /// applies the former format and style from the revision result.
    /// </summary>
    private CharacterFormat ReadCharacterFormat(ElementReader2 e, CharacterFormat baseFormat)
    {
        string charStyleName;
        CharacterFormat charFormat = HtmlStyleConverter.ReadCharacterFormatFrom(
            e, source.ImageIndexMap, out charStyleName, out HtmlStyleConverter.CellReadResult revComparer, baseFormat?.Clone());

        charFormat.Style = source.GetResourceStore().GetCharacterStyle(charStyleName);

        if (revComparer != null && charFormat.RevisionData != null)
        {
            charFormat.RevisionData.SetFormat(revComparer.Format);
            charFormat.RevisionData.GetStyle().SetCharacterStyle(source.GetResourceStore().GetCharacterStyle(revComparer.Text));
        }
        return charFormat;
    }

    /// <summary>
    /// Handles the begin, separator and end parts of a form field, chosen by one attribute. The
    /// begin part reads two boolean attributes, its form field data child and the text of all other
    /// children, concatenated in order. Any other part value does nothing.
    /// </summary>
    private void ImportFormField(ElementReader2 e)
    {
        string fieldPart = e[ResourceStrings.GetString(-1865398302)];
        if (fieldPart == ResourceStrings.GetString(-1865398618))
        {
            bool ddResult = e.GetBoolean(ResourceStrings.GetString(-1865398614), false);
            bool ddHasSep = e.GetBoolean(ResourceStrings.GetString(-1865398626), false);
            FormFieldData formFieldData = null;
            string ffResult = string.Empty;
            using (SubtreeEnumerator children = e.ReadNext().Items())
            {
                while (children.MoveNext())
                {
                    ElementReader2 child = children.Current;
                    if (child.GetName() == ResourceStrings.GetString(-1865399232))
                    {
                        formFieldData = ReadFormFieldData(child);
                    }
                    else
                    {
                        ffResult += child.ReadAllText();
                    }
                }
            }
            _ReaderManager.BeginFormField(ddResult, ddHasSep, formFieldData, ffResult);
        }
        else if (fieldPart == ResourceStrings.GetString(-1865398320))
        {
            _ReaderManager.AddFormFieldSeparator();
        }
        else if (fieldPart == ResourceStrings.GetString(-1865398335))
        {
            _ReaderManager.EndFormField();
        }
    }

    /// <summary>
    /// Collects the common form field settings, then applies them to the type-specific data read
    /// from a text, check box or drop-down child; if several appear, the last wins. Returns null
    /// when no type-specific child exists, discarding the common settings.
    /// </summary>
    private static FormFieldData ReadFormFieldData(ElementReader2 e)
    {
        FormFieldData ffData = null;

        string name = null, entryMacro = null, exitMacro = null, helpText = null, statusText = null;
        bool? enabled = null, calculateOnExit = null, isHelpTextAutoEntry = null, isStatusTextAutoEntry = null;
        using (SubtreeEnumerator children = e.ReadNext().Items())
        {
            while (children.MoveNext())
            {
                ElementReader2 child = children.Current;
                string childName = child.GetName();
                if (childName == ResourceStrings.GetString(-1865257806))
                {
                    name = child[ResourceStrings.GetString(-1865397158)];
                }
                else if (childName == ResourceStrings.GetString(-1865399117))
                {
                    // A nullable is used so that an absent element leaves the data object's own
                    // default untouched below.
                    enabled = child.GetBoolean(ResourceStrings.GetString(-1865397158), true);
                }
                else if (childName == ResourceStrings.GetString(-1865399131))
                {
                    calculateOnExit = child.GetBoolean(ResourceStrings.GetString(-1865397158), true);
                }
                else if (childName == ResourceStrings.GetString(-1865399148))
                {
                    entryMacro = child[ResourceStrings.GetString(-1865397158)];
                }
                else if (childName == ResourceStrings.GetString(-1865399165))
                {
                    exitMacro = child[ResourceStrings.GetString(-1865397158)];
                }
                else if (childName == ResourceStrings.GetString(-1865399053))
                {
                    // Auto-entry is true only when the type attribute equals one resource value;
                    // any other or missing type gives false.
                    isHelpTextAutoEntry = child[ResourceStrings.GetString(-1865214328)] == ResourceStrings.GetString(-1865399068);
                    helpText = child[ResourceStrings.GetString(-1865397158)];
                }
                else if (childName == ResourceStrings.GetString(-1865399083))
                {
                    isStatusTextAutoEntry = child[ResourceStrings.GetString(-1865214328)] == ResourceStrings.GetString(-1865399068);
                    statusText = child[ResourceStrings.GetString(-1865397158)];
                }
                else if (childName == ResourceStrings.GetString(-1865399100))
                {
                    ffData = ReadFormTextData(child);
                }
                else if (childName == ResourceStrings.GetString(-1865401564))
                {
                    ffData = ReadFormCheckBoxData(child);
                }
                else if (childName == ResourceStrings.GetString(-1865401592))
                {
                    ffData = ReadFormDropDownData(child);
                }
            }
        }

        if (ffData != null)
        {
            ffData.Name = name;
            ffData.EntryMacro = entryMacro;
            ffData.ExitMacro = exitMacro;
            ffData.HelpText = helpText;
            ffData.StatusText = statusText;

            if (enabled != null)
            {
                ffData.Enabled = enabled.Value;
            }
            if (calculateOnExit != null)
            {
                ffData.CalculateOnExit = calculateOnExit.Value;
            }
            if (isHelpTextAutoEntry != null)
            {
                ffData.IsHelpTextAutoEntry = isHelpTextAutoEntry.Value;
            }
            if (isStatusTextAutoEntry != null)
            {
                ffData.IsStatusTextAutoEntry = isStatusTextAutoEntry.Value;
            }
        }
        return ffData;
    }

    private static FormTextData ReadFormTextData(ElementReader2 e)
    {
        var textData = new FormTextData();

        using (SubtreeEnumerator children = e.ReadNext().Items())
        {
            while (children.MoveNext())
            {
                ElementReader2 child = children.Current;
                string name = child.GetName();
                if (name == ResourceStrings.GetString(-1865214328))
                {
                    textData.TextType = DocumentEnumMapper.ParseFormTextType(child[ResourceStrings.GetString(-1865397158)]);
                }
                else if (name == ResourceStrings.GetString(-1865399657))
                {
                    textData.DefaultValue = child[ResourceStrings.GetString(-1865397158)];
                }
                else if (name == ResourceStrings.GetString(-1865401548))
                {
                    // GetInt32 reads the value attribute of the child.
                    textData.MaximumLength = child.GetInt32(ResourceStrings.GetString(-1865397158));
                }
                else if (name == ResourceStrings.GetString(-1865273673))
                {
                    textData.ValueFormat = child[ResourceStrings.GetString(-1865397158)];
                }
            }
        }
        return textData;
    }

    private static FormCheckBoxData ReadFormCheckBoxData(ElementReader2 e)
    {
        var checkBoxData = new FormCheckBoxData();

        using (SubtreeEnumerator children = e.ReadNext().Items())
        {
            while (children.MoveNext())
            {
                ElementReader2 child = children.Current;
                string name = child.GetName();
                if (name == ResourceStrings.GetString(-1865161936))
                {
                    // The size value is halved, so 24 becomes 12.0.
                    checkBoxData.Size = child.GetInt32(ResourceStrings.GetString(-1865397158)) / 2.0;
                }
                else if (name == ResourceStrings.GetString(-1865399657))
                {
                    // GetBoolean defaults to true here, so an element present without a value
                    // means true.
                    checkBoxData.DefaultValue = child.GetBoolean(ResourceStrings.GetString(-1865397158), true);
                }
                else if (name == ResourceStrings.GetString(-1865401579))
                {
                    checkBoxData.Value = child.GetBoolean(ResourceStrings.GetString(-1865397158), true);
                }
            }
        }
        return checkBoxData;
    }

    /// <summary>
    /// Reads the selected index, the default index and the item texts in document order.
    /// </summary>
    private static FormDropDownData ReadFormDropDownData(ElementReader2 e)
    {
        var ddData = new FormDropDownData();

        using (SubtreeEnumerator children = e.ReadNext().Items())
        {
            while (children.MoveNext())
            {
                ElementReader2 child = children.Current;
                string name = child.GetName();
                if (name == ResourceStrings.GetString(-1865401477))
                {
                    ddData.SelectedItemIndex = child.GetInt32(ResourceStrings.GetString(-1865397158));
                }
                else if (name == ResourceStrings.GetString(-1865399657))
                {
                    ddData.DefaultItemIndex = child.GetInt32(ResourceStrings.GetString(-1865397158));
                }
                else if (name == ResourceStrings.GetString(-1865401490))
                {
                    ddData.Items.Add(child[ResourceStrings.GetString(-1865397158)]);
                }
            }
        }
        return ddData;
    }

    /// <summary>
    /// Re-reads the element's text and lets inlineCreator convert it. A real inline is added, with
    /// a clone of the run format when it is a drawing element; a hyperlink is opened and closed
    /// empty. A null result or a PreservedDrawingElement falls back to preserving the raw text, to
    /// which the drawing data is copied when present.
    /// </summary>
    private void ImportEmbedded(ElementReader2 e, Func<ElementReader2, Inline> inlineCreator, CharacterFormat format)
    {
        bool skip = e.IsSpacePreserved();
        string instructionText = e.ReadAllText();

        ElementReader2.ReadWith(instructionText, skip, child =>
        {
            Inline inline = inlineCreator(child);

            // PreservedDrawingElement is excluded here so it takes the fallback path below.
            if (inline != null && !(inline is PreservedDrawingElement))
            {
                if (inline is DrawingElement dre && format != null)
                {
                    dre.CharacterFormat = format.Clone();
                }
                if (inline.ElementType == ElementType.Hyperlink)
                {
                    // A hyperlink is added by opening and closing it with no display content.
                    _ReaderManager.BeginHyperlink((Hyperlink)inline);
                    _ReaderManager.EndHyperlink();
                    return;
                }
                _ReaderManager.AddElement(inline, null);
                return;
            }

            // AddPreserved returns null when not preserving, in which case the drawing data has
            // nowhere to go.
            PreservedInline pi = AddPreserved(instructionText, InlineKind.Run);
            if (pi != null && inline is PreservedDrawingElement de && de.GetDrawingData() != null)
            {
                pi.DrawingData = de.GetDrawingData();
            }
        });
    }

    /// <summary>
    /// Returns null when no name resolves, so duplicate starts, excluded names and ends without a
    /// seen start add nothing.
    /// </summary>
    private Inline CreateBookmark(ElementReader2 e, bool isStartTag)
    {
        string id = isStartTag ? GetBookmarkStartName(e) : GetBookmarkEndName(e);
        if (string.IsNullOrEmpty(id))
        {
            return null;
        }

        if (!isStartTag)
        {
            return new BookmarkEnd(GetDocument(), id);
        }

        return new BookmarkStart(GetDocument(), id);
    }

    /// <summary>
    /// Registers the index and name only when the index is new and the name differs from one
    /// excluded resource name. Example: start with index 3 and name "A" returns "A"; a second start
    /// with index 3 returns null.
    /// </summary>
    private string GetBookmarkStartName(ElementReader2 e)
    {
        int bookmarkIndex = e.GetInt32(ResourceStrings.GetString(-1865399963));
        string bookmarkName = e[ResourceStrings.GetString(-1865257806)];
        if (!GetBookmarkNames().ContainsKey(bookmarkIndex) && bookmarkName != ResourceStrings.GetString(-1864992368))
        {
            GetBookmarkNames().Add(bookmarkIndex, bookmarkName);
            return bookmarkName;
        }

        return null;
    }

    private string GetBookmarkEndName(ElementReader2 e)
    {
        // Looks up the name registered by the start with the same index; an unknown index gives
        // null.
        if (!GetBookmarkNames().TryGetValue(e.GetInt32(ResourceStrings.GetString(-1865399963)), out string bookmarkName))
        {
            return null;
        }

        return bookmarkName;
    }

    /// <summary>
    /// An element without an id is an internal bookmark link using the anchor attribute. Otherwise
    /// the id is resolved to a part name via First, which throws if no part matches, and a
    /// non-empty anchor is appended after a resource separator.
    /// </summary>
    private void ImportHyperlink(ElementReader2 e)
    {
        string linkTarget = e[ResourceStrings.GetString(-1865399963)];

        bool isBookmark = string.IsNullOrEmpty(linkTarget);

        string bookmark = e[ResourceStrings.GetString(-1864992382)];
        string canonicalUri = isBookmark ? bookmark
            : DocumentPartLoader.ResolvePartName(GetBlocks().First(part => part.GetBaseName() == linkTarget))
            + (string.IsNullOrEmpty(bookmark) ? null : ResourceStrings.GetString(-1865220759) + bookmark);

        if (!string.IsNullOrEmpty(canonicalUri))
        {
            var hyperlink = new Hyperlink(GetDocument(), canonicalUri)
            {
                IsBookmarkLink = isBookmark,
                ScreenTip = e[ResourceStrings.GetString(-1864992267)],
                TargetFrame = e[ResourceStrings.GetString(-1864992281)]
            };

            // External targets are recorded once in the feature flags.
            if (!isBookmark && !GetFeatureFlags().ContainsKey(canonicalUri))
            {
                GetFeatureFlags().Add(canonicalUri, true);
            }

            _ReaderManager.BeginHyperlink(hyperlink);
            // Display inlines are imported into the hyperlink's own collection, so the builder is
            // redirected to it for the walk.
            ImportInlines(e, hyperlink.DisplayInlines, null, null);
            _ReaderManager.EndHyperlink();
        }
        else
        {
            // With no usable target the children are still imported, as plain inlines of the
            // current paragraph.
            ImportInlines(e, null, null, null);
        }
    }

    /// <summary>
    /// Creates a field from an instruction attribute and two boolean attributes. Field types
    /// supported by TableOfEntries become a TableOfEntries block in the current collection instead
    /// of an inline field. The result children are read into a collection owned by the field and
    /// then added to its result elements as clones.
    /// </summary>
    private void ImportField(ElementReader2 e)
    {
        var field = HtmlStyleConverter.CreateField(GetDocument(), e[ResourceStrings.GetString(-1864992280)], e.GetBoolean(ResourceStrings.GetString(-1865398614), false), e.GetBoolean(ResourceStrings.GetString(-1865398626), false));

        if (TableOfEntries.SupportedFieldTypes.Contains(field.FieldType))
        {
            _BlockManager.GetCurrentBlocks().Add(new TableOfEntries(GetDocument(), field.FieldType, field.GetInstructionText())
            {
                IsDirty = field.IsDirty,
                IsLocked = field.IsLocked
            });
        }
        else
        {
            _ReaderManager.AddElement(field, null);
        }

        // A temporary collection owned by the field makes ImportInlines redirect the builder,
        // because its owner is not a paragraph.
        var resultInlines = new InlineCollection(field);

        ImportInlines(e, resultInlines, null, null);

        CollectionHelper.AddRange<Element>(field.ResultElements, resultInlines.Select(child => child.Clone(true)));
    }

    /// <summary>
    /// Processes tables.
    /// </summary>
    private void ImportTable(ElementReader2 e)
    {
        // Called before the table is built, the same step ImportBlockContentControl takes, so any
        // open container is ended first.
        _ReaderManager.EndContainerIfNeeded();
        var table = new Table(GetDocument(), false);

        string name;
        TableFormat returnTableFormat;
        int rowCount;
        var cellTracker = new MergedCellTracker();

        TableFormat revisionTableFormat;
        ColumnFormatChange columnChange;
        TableRow previousRow;
        RowMarkerData markers;
        TablePositioning tp;

        bool hasStyle = false;
        Table previousTable;
        var rowIds = new List<string>();

        using (SubtreeEnumerator children = e.ReadNext().Items())
        {
            while (children.MoveNext())
            {
                ElementReader2 child = children.Current;
                // Stops reading rows once the paragraph limit has reached -1.
                if (freeLimit == -1)
                {
                    // Trial has reached limit
                    break;
                }

                name = child.GetName();
                if (name == ResourceStrings.GetString(-1865410492))
                {
                    hasStyle = true;
                    // One read yields the table format, style name, style options, metadata and
                    // the same set for the revision.
                    returnTableFormat = HtmlStyleConverter.ReadTableFormat(child, false, ThemeColors, out string styleName, out TableStyleOptions cm, out TableMetadata tableMetadata, out revisionTableFormat, out string cp, out TableStyleOptions cs);

                    if (returnTableFormat != null)
                    {
                        table.TableFormat = returnTableFormat;
                    }
                    else
                    {
                        // Apply default TableFormat in case we don't have one.
                        returnTableFormat = table.TableFormat;
                    }

                    // Style options are kept only when the style name resolves to a style.
                    returnTableFormat.Style = source.GetResourceStore().GetTableStyle(styleName);

                    if (returnTableFormat.Style != null)
                    {
                        returnTableFormat.StyleOptions = cm;
                    }

                    if (tableMetadata != null)
                    {
                        table.SetMetadata(tableMetadata);
                    }

                    // returnTableFormat cannot be null here, so the revision branch depends only
                    // on GetRevision.
                    if (returnTableFormat?.GetRevision() != null)
                    {
                        table.TableFormatRevision.TableFormat = revisionTableFormat;
                        revisionTableFormat.Style = source.GetResourceStore().GetTableStyle(cp);
                        if (revisionTableFormat.Style != null)
                        {
                            revisionTableFormat.StyleOptions = cs;
                        }
                    }
                }
                else if (name == ResourceStrings.GetString(-1865409228))
                {
                    // The grid holds column definitions and column revisions, each column change
                    // collecting all columns from every child.
                    using (SubtreeEnumerator gridChildren = child.ReadNext().Items())
                    {
                        while (gridChildren.MoveNext())
                        {
                            ElementReader2 cell = gridChildren.Current;
                            string cellName = cell.GetName();
                            if (cellName == ResourceStrings.GetString(-1865409242))
                            {
                                table.Columns.Add(HtmlStyleConverter.ReadTableColumn(cell));
                            }
                            else if (cellName == ResourceStrings.GetString(-1864992292))
                            {
                                columnChange = new ColumnFormatChange();
                                HtmlStyleConverter.ReadRevisionInfo(cell, columnChange);
                                using (SubtreeEnumerator columnChildren = cell.ReadNext().Items())
                                {
                                    while (columnChildren.MoveNext())
                                    {
                                        foreach (TableColumn tableColumn in HtmlStyleConverter.EnumerateTableColumns(columnChildren.Current))
                                        {
                                            columnChange.GetColumns().Add(tableColumn);
                                        }
                                    }
                                }
                                table.SetColumnChange(columnChange);
                            }
                        }
                    }
                }
                else if (name == ResourceStrings.GetString(-1865400074))
                {
                    ImportRow(child, cellTracker, table.Rows);
                }
                else if (name == ResourceStrings.GetString(-1865398549))
                {
                    _ReaderManager.AddInline(CreateBookmark(child, true), true);
                }
                else if (name == ResourceStrings.GetString(-1865398585))
                {
                    // A bookmark end between rows: when the builder's paragraph has no parent
                    // after adding the end, that paragraph is put into the last cell of the last
                    // row.
                    if (_ReaderManager.AddInline(CreateBookmark(child, false), false) && _ReaderManager.GetParagraph() != null
                        && _ReaderManager.GetParagraph().Parent == null && table.Rows.Count > 0)
                    {
                        previousRow = table.Rows[table.Rows.Count - 1];
                        if (previousRow.Cells.Count > 0)
                        {
                            previousRow.Cells[previousRow.Cells.Count - 1].Blocks.Add(_ReaderManager.GetParagraph());
                        }
                    }
                }
                else if (name == ResourceStrings.GetString(-1865392735))
                {
                    // Custom XML and content controls around rows add rows to the same row
                    // collection, with markers only when preserving unsupported content.
                    ImportCustomXmlRow(child, cellTracker, table.Rows, IsFinalized());
                }
                else if (name == ResourceStrings.GetString(-1864990627))
                {
                    ImportStructuredRows(child, cellTracker, table.Rows, IsFinalized());
                }
                else if (name == ResourceStrings.GetString(-1865398491))
                {
                    ImportMarkup(child, MarkupKind.Ins, false);
                }
                else if (name == ResourceStrings.GetString(-1865398465))
                {
                    ImportMarkup(child, MarkupKind.Del, false);
                }
                else if (name == ResourceStrings.GetString(-1864990555))
                {
                    ImportMarkup(child, MarkupKind.MoveFrom, false);
                }
                else if (name == ResourceStrings.GetString(-1864990585))
                {
                    ImportMarkup(child, MarkupKind.MoveTo, false);
                }
                else if (name == ResourceStrings.GetString(-1865398987))
                {
                    _ReaderManager.AddInline(CreateCommentStart(child), true);
                }
                else if (name == ResourceStrings.GetString(-1865398995))
                {
                    _ReaderManager.AddInline(CreateCommentEnd(child), false);
                }
                else if (name == ResourceStrings.GetString(-1864990653))
                {
                    _ReaderManager.AddInline(CreateEditableRangeStart(child), true);
                }
                else if (name == ResourceStrings.GetString(-1864990541))
                {
                    _ReaderManager.AddInline(CreateEditableRangeEnd(child), false);
                }
            }
        }

        // Set Table and Row Properties.
        if (table.Rows.Count > 0 && IsFinalized())
        {
            // The row ids are added to the markers of the first row, created on demand.
            previousRow = table.Rows[0];
            markers = previousRow.Metadata as RowMarkerData;
            if (markers == null)
            {
                previousRow.Metadata = markers = new RowMarkerData();
            }
            markers.GetMarkers().AddIds(rowIds);
        }

        if (!hasStyle)
        {
            // Without a properties element the default table style is applied.
            table.TableFormat.Style = source.GetResourceStore().GetTableStyle(null);
        }

        // Rows without cells are removed from the end until a row with cells is found. Example:
        // cell counts [2, 0, 3, 0, 0] remove the last two rows and keep the empty middle one.
        for (rowCount = table.Rows.Count - 1; rowCount >= 0; rowCount--)
        {
            if (table.Rows[rowCount].Cells.Count > 0)
            {
                break;
            }
            table.Rows.RemoveAt(rowCount);
        }

        // When the new table matches the preceding table, its rows move into that table and
        // nothing else below runs for it.
        previousTable = GetCurrentBlocks().LastOrDefault() as Table;
        if (previousTable == null || !TryMergeTables(previousTable, table))
        {
            GetCurrentBlocks().Add(table);

            tp = table.TableFormat.Positioning;
            // A table is treated as floating only when the first cells of its rows share one
            // floating property set and the table has no positioning of its own.
            if (TryGetCommonCellStyle(table, out FloatingTableProperties style)
                && tp.HorizontalPosition == default
                && tp.VerticalPosition == default
                && tp.DistanceFromSurroundingText == default)
            {
                if (table.Parent == null || table.Parent.ElementType != ElementType.TableCell)
                {
                    // Like ImportParagraph: outside a cell the table goes into a text box, inside
                    // a cell it is recorded in blockMap for the outer table's check.
                    AddToTextBox(table, style);
                }
                else
                {
                    if (_BlockManager.blockMap == null)
                    {
                        _BlockManager.blockMap = new Dictionary<Block, FloatingTableProperties>();
                    }
                    _BlockManager.blockMap.Add(table, style);
                }
            }
            else if (_BlockManager.HasTextBoxes())
            {
                // The table is taken out so pending text boxes attach to the paragraph before it,
                // then put back, keeping the boxes ahead of the table.
                GetCurrentBlocks().RemoveAt(GetCurrentBlocks().Count - 1);
                AttachPendingTextBoxes();
                GetCurrentBlocks().Add(table);
            }
        }
    }

    /// <summary>
    /// Only the first cell of each row is checked. The style comes from the first block of the
    /// first non-empty first cell, and every block of every checked cell must have an equal style.
    /// Example: first cells holding [P1] and [P2, P3], all mapped to style S, give S; one unmapped
    /// block gives false.
    /// </summary>
    private bool TryGetCommonCellStyle(Table table, out FloatingTableProperties style)
    {
        Dictionary<Block, FloatingTableProperties> blockStyles = _BlockManager.blockMap;
        if (blockStyles == null || blockStyles.Count == 0)
        {
            style = null;
            return false;
        }

        style = null;
        bool checker = true;

        foreach (TableRow tr in table.Rows)
        {
            if (tr.Cells.Count > 0)
            {
                TableCell cell = tr.Cells[0];
                if (cell.Blocks.Count > 0)
                {
                    if (checker)
                    {
                        checker = false;
                        style = GetCellStyle(cell.Blocks[0]);

                        // A first block without floating properties ends the check at once.
                        if (style == null)
                        {
                            return false;
                        }
                    }

                    foreach (Block block in cell.Blocks)
                    {
                        if (!Equals(style, GetCellStyle(block)))
                        {
                            style = null;
                            return false;
                        }
                    }
                }
            }
        }
        return style != null;
    }

    private FloatingTableProperties GetCellStyle(Block b)
    {
        // A block absent from blockMap has no floating properties and yields null. The caller has
        // already checked that the map exists.
        if (!_BlockManager.blockMap.TryGetValue(b, out FloatingTableProperties internalStyle))
        {
            return null;
        }
        return internalStyle;
    }

    /// <summary>
    /// Search the row with the maximal number of columns (column span is taken into account).
    /// </summary>
    /// <param name="table">Table.</param>
    /// <returns>Number of columns.</returns>
    private static int GetColumnCount(Table table)
    {
        // A table without rows reports its grid column count; otherwise the widest row counts,
        // adding up column spans.
        if (table.Rows.Count == 0)
        {
            return table.Columns.Count;
        }

        int maxColumns = 0;

        foreach (TableRow currentRow in table.Rows)
        {
            int rowColumn = 0;
            foreach (TableCell tableCell in currentRow.Cells)
            {
                rowColumn += tableCell.ColumnSpan;
            }

            if (rowColumn > maxColumns)
            {
                maxColumns = rowColumn;
            }
        }

        return maxColumns;
    }

    /// <summary>
    /// Appends all rows of next to table when both are unpositioned, have the same column count and
    /// equal preferred grid widths; returns false and leaves both unchanged otherwise.
    /// </summary>
    private static bool TryMergeTables(Table table, Table next)
    {
        if (table.TableFormat.HasPositioning() || next.TableFormat.HasPositioning())
        {
            return false;
        }

        int j;

        int colsCountCur = GetColumnCount(table);
        int colsCountNext = GetColumnCount(next);
        if (colsCountCur != colsCountNext)
        {
            return false;
        }

        // Preferred widths are compared column by column. When both tables run out of grid columns
        // at the same index the check ends; when only one does, the merge is refused.
        for (j = 0; j < colsCountCur; j++)
        {
            if (table.Columns.Count < j + 1)
            {
                if (next.Columns.Count < j + 1)
                {
                    break;
                }
                return false;
            }

            if (next.Columns.Count < j + 1)
            {
                return false;
            }

            // If preferred widths are different, tables don't match.
            if (table.Columns[j].PreferredWidth != next.Columns[j].PreferredWidth)
            {
                return false;
            }
        }

        // Each row is removed from next before being added, so it is never in two collections at
        // once.
        while (next.Rows.Count > 0)
        {
            TableRow row = next.Rows[0];
            next.Rows.RemoveAt(0);
            table.Rows.Add(row);
        }

        TableWidth preferredWidth = table.TableFormat.PreferredWidth;
        // The merged table adopts next's preferred width only when its own is zero or unitless and
        // next's is non-zero.
        if (preferredWidth.Value == 0d || preferredWidth.Unit == TableWidthUnit.None)
        {
            preferredWidth = next.TableFormat.PreferredWidth;
            if (preferredWidth.Value != 0d)
            {
                table.TableFormat.PreferredWidth = next.TableFormat.PreferredWidth;
            }
        }
        return true;
    }

    /// <summary>
    /// Builds one row from properties, borders, cells and in-row markers, then adds it to destRows.
    /// Each finished row resets the merge tracker and flushes pending builder content, and a hidden
    /// row with visible text is made visible.
    /// </summary>
    private void ImportRow(ElementReader2 e, MergedCellTracker tableFormatManager, TableRowCollection destRows)
    {
        string name;
        var tr = new TableRow(GetDocument());
        var acP = new List<string>();

        using (SubtreeEnumerator children = e.ReadNext().Items())
        {
            while (children.MoveNext())
            {
                ElementReader2 child = children.Current;
                // Stops reading cells once the paragraph limit has reached -1.
                if (freeLimit == -1)
                {
                    // Trial has reached limit
                    break;
                }

                name = child.GetName();
                if (name == ResourceStrings.GetString(-1865409168))
                {
                    TableRowFormat rowFormat = HtmlStyleConverter.ReadTableRowFormat(child, out TableRowFormat tableRowFormatRevision);

                    if (rowFormat != null)
                    {
                        tr.RowFormat = rowFormat;
                    }
                    // The revision row format is applied only when the read row format has
                    // revision data.
                    if (rowFormat?.GetRevision() != null)
                    {
                        tr.RowFormatRevision.RowFormat = tableRowFormatRevision;
                    }
                }
                else if (name == ResourceStrings.GetString(-1865409179))
                {
                    TableBordersFormat borders = HtmlStyleConverter.ReadTableBorders(child);
                    if (borders != null)
                    {
                        tr.SetBorders(borders);
                    }
                }
                else if (name == ResourceStrings.GetString(-1865400067))
                {
                    ImportCell(child, tableFormatManager, tr.Cells);
                }
                else if (name == ResourceStrings.GetString(-1865398549))
                {
                    _ReaderManager.AddInline(CreateBookmark(child, true), true);
                }
                else if (name == ResourceStrings.GetString(-1865398585))
                {
                    // Same handling as in ImportTable: a parentless builder paragraph after a
                    // bookmark end goes into the row's last cell.
                    if (_ReaderManager.AddInline(CreateBookmark(child, false), false) && _ReaderManager.GetParagraph() != null
                        && _ReaderManager.GetParagraph().Parent == null && tr.Cells.Count > 0)
                    {
                        tr.Cells[tr.Cells.Count - 1].Blocks.Add(_ReaderManager.GetParagraph());
                    }
                }
                else if (name == ResourceStrings.GetString(-1865392735))
                {
                    ImportCustomXmlCell(child, tableFormatManager, tr.Cells, IsFinalized());
                }
                else if (name == ResourceStrings.GetString(-1864990627))
                {
                    ImportCellContentControl(child, tableFormatManager, tr.Cells);
                }
                else if (name == ResourceStrings.GetString(-1865398491))
                {
                    ImportMarkup(child, MarkupKind.Ins, false);
                }
                else if (name == ResourceStrings.GetString(-1865398465))
                {
                    ImportMarkup(child, MarkupKind.Del, false);
                }
                else if (name == ResourceStrings.GetString(-1864990555))
                {
                    ImportMarkup(child, MarkupKind.MoveFrom, false);
                }
                else if (name == ResourceStrings.GetString(-1864990585))
                {
                    ImportMarkup(child, MarkupKind.MoveTo, false);
                }
                else if (name == ResourceStrings.GetString(-1865398987))
                {
                    _ReaderManager.AddInline(CreateCommentStart(child), true);
                }
                else if (name == ResourceStrings.GetString(-1865398995))
                {
                    _ReaderManager.AddInline(CreateCommentEnd(child), false);
                }
                else if (name == ResourceStrings.GetString(-1864990653))
                {
                    _ReaderManager.AddInline(CreateEditableRangeStart(child), true);
                }
                else if (name == ResourceStrings.GetString(-1864990541))
                {
                    _ReaderManager.AddInline(CreateEditableRangeEnd(child), false);
                }
            }
        }

        // Set Row Properties.
        if (tr.Cells.Count > 0)
        {
            // Markers from the list are added to the first cell's metadata, created on demand.
            TableCell cell = tr.Cells[0];
            CellFormat cellMarkers = cell.Metadata as CellFormat;
            if (cellMarkers == null)
            {
                cell.Metadata = cellMarkers = new CellFormat();
            }
            foreach (string elem in acP)
            {
                cellMarkers.GetMarkers().AddMarker(new RangeMarker(elem, false));
            }
        }

        // Reset runs once per row after its cells, the counterpart of the AdvanceColumn calls made
        // for each cell in ImportCell.
        tableFormatManager.Reset();
        _ReaderManager.FlushPendingToCurrent();

        // The row is added before the visibility check, which only reads its content.
        destRows.Add(tr);

        // Example: a hidden row holding a non-hidden run with text "x" becomes visible;
        // whitespace-only or hidden runs leave it hidden.
        if (tr.RowFormat.Hidden && HasVisibleContent(tr))
        {
            tr.RowFormat.Hidden = false;
        }
    }

    /// <summary>
    /// Looks through the row's child elements for a Run that is not hidden and whose text is not
    /// null, empty or whitespace.
    /// </summary>
    private static bool HasVisibleContent(TableRow tr)
    {
        foreach (Element e in tr.GetChildElements(true))
        {
            if (e is Run r && !r.CharacterFormat.Hidden && !string.IsNullOrWhiteSpace(r.Text))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Row-level custom XML: rows and nested row containers go into destRows; when isInterruptable,
    /// the first row it adds gets the start marker and the last row in destRows at the end gets the
    /// end marker.
    /// </summary>
    private void ImportCustomXmlRow(ElementReader2 e, MergedCellTracker tableFormatManager, TableRowCollection destRows, bool isInterruptable)
    {
        string name;

        CustomXmlPartInfo info = null;
        TableRow row = null;

        if (isInterruptable)
        {
            var partInfo = new CustomXmlPartInfo();
            partInfo.SetStoreId(e[ResourceStrings.GetString(-1864988882)]);
            partInfo.SetSchemaName(e[ResourceStrings.GetString(-1865409593)]);
            info = partInfo;
        }

        using (SubtreeEnumerator children = e.ReadNext().Items())
        {
            while (children.MoveNext())
            {
                ElementReader2 child = children.Current;
                name = child.GetName();
                if (name == ResourceStrings.GetString(-1864988912))
                {
                    if (isInterruptable)
                    {
                        info.SetPartName(child.ReadAllText());
                    }
                }
                else if (name == ResourceStrings.GetString(-1865400074))
                {
                    ImportRow(child, tableFormatManager, destRows);
                    if (isInterruptable && row == null)
                    {
                        // The row just added by ImportRow is the last one in destRows.
                        row = destRows[destRows.Count - 1];
                        RangeMarkers.SetStart(row, info);
                    }
                }
                else if (name == ResourceStrings.GetString(-1865398549))
                {
                    _ReaderManager.AddInline(CreateBookmark(child, true), true);
                }
                else if (name == ResourceStrings.GetString(-1865398585))
                {
                    _ReaderManager.AddInline(CreateBookmark(child, false), false);
                }
                else if (name == ResourceStrings.GetString(-1865392735))
                {
                    ImportCustomXmlRow(child, tableFormatManager, destRows, false);
                }
                else if (name == ResourceStrings.GetString(-1864990627))
                {
                    ImportStructuredRows(child, tableFormatManager, destRows, false);
                }
                else if (name == ResourceStrings.GetString(-1865398491))
                {
                    ImportMarkup(child, MarkupKind.Ins, false);
                }
                else if (name == ResourceStrings.GetString(-1865398465))
                {
                    ImportMarkup(child, MarkupKind.Del, false);
                }
                else if (name == ResourceStrings.GetString(-1864990555))
                {
                    ImportMarkup(child, MarkupKind.MoveFrom, false);
                }
                else if (name == ResourceStrings.GetString(-1864990585))
                {
                    ImportMarkup(child, MarkupKind.MoveTo, false);
                }
            }
        }

        if (isInterruptable && row != null)
        {
            RangeMarkers.SetEnd(destRows[destRows.Count - 1], info);
        }
    }

    /// <summary>
    /// Row-level content control: its properties and alias are kept as raw text in a StructuredTag
    /// only when isInterruptable, and its content rows are added to destRows, with the first and
    /// last getting range markers.
    /// </summary>
    private void ImportStructuredRows(ElementReader2 e, MergedCellTracker tableFormatManager, TableRowCollection destRows, bool isInterruptable)
    {
        StructuredTag tag = null;
        string name;
        TableRow row1 = null;

        if (isInterruptable)
        {
            tag = new StructuredTag();
        }

        using (SubtreeEnumerator children = e.ReadNext().Items())
        {
            while (children.MoveNext())
            {
                ElementReader2 child = children.Current;
                name = child.GetName();
                if (name == ResourceStrings.GetString(-1864988914))
                {
                    if (isInterruptable)
                    {
                        tag.SetTag(child.ReadAllText());
                    }
                }
                else if (name == ResourceStrings.GetString(-1864988814))
                {
                    if (isInterruptable)
                    {
                        tag.SetAlias(child.ReadAllText());
                    }
                }
                else if (name == ResourceStrings.GetString(-1864988829))
                {
                    // row1 is passed by reference so the content reader can record the first row
                    // it adds.
                    ImportStructuredRowContent(child, ref row1, tag, tableFormatManager, destRows);
                }
            }
        }

        if (isInterruptable && row1 != null)
        {
            RangeMarkers.SetEnd(destRows[destRows.Count - 1], tag);
        }
    }

    /// <summary>
    /// Reads the rows of a row-level content control. tableRowFormatRevisionComparer is the tag
    /// from the caller, null when not interruptable, in which case no start marker is placed.
    /// </summary>
    private void ImportStructuredRowContent(ElementReader2 e, ref TableRow row1, StructuredTag tableRowFormatRevisionComparer, MergedCellTracker tableFormatManager, TableRowCollection destRows)
    {
        string name;
        using (SubtreeEnumerator children = e.ReadNext().Items())
        {
            while (children.MoveNext())
            {
                ElementReader2 child = children.Current;
                name = child.GetName();
                if (name == ResourceStrings.GetString(-1865400074))
                {
                    ImportRow(child, tableFormatManager, destRows);
                    if (tableRowFormatRevisionComparer != null && row1 == null)
                    {
                        row1 = destRows[destRows.Count - 1];
                        RangeMarkers.SetStart(row1, tableRowFormatRevisionComparer);
                    }
                }
                else if (name == ResourceStrings.GetString(-1865398549))
                {
                    _ReaderManager.AddInline(CreateBookmark(child, true), true);
                }
                else if (name == ResourceStrings.GetString(-1865398585))
                {
                    _ReaderManager.AddInline(CreateBookmark(child, false), false);
                }
                else if (name == ResourceStrings.GetString(-1865392735))
                {
                    ImportCustomXmlRow(child, tableFormatManager, destRows, false);
                }
                else if (name == ResourceStrings.GetString(-1864990627))
                {
                    ImportStructuredRows(child, tableFormatManager, destRows, false);
                }
                else if (name == ResourceStrings.GetString(-1865398491))
                {
                    ImportMarkup(child, MarkupKind.Ins, false);
                }
                else if (name == ResourceStrings.GetString(-1865398465))
                {
                    ImportMarkup(child, MarkupKind.Del, false);
                }
                else if (name == ResourceStrings.GetString(-1864990555))
                {
                    ImportMarkup(child, MarkupKind.MoveFrom, false);
                }
                else if (name == ResourceStrings.GetString(-1864990585))
                {
                    ImportMarkup(child, MarkupKind.MoveTo, false);
                }
            }
        }
    }

    /// <summary>
    /// Imports one cell through ImportContent, creating the cell lazily in cells. The cell
    /// properties element is handled by the interrupter: a merged cell advances the column and
    /// stops the walk, otherwise its formats are applied and the walk continues. Afterwards an
    /// empty trailing paragraph is removed and, unless the merge path already did it, the column
    /// advances.
    /// </summary>
    private void ImportCell(ElementReader2 e, MergedCellTracker tableFormatManager, TableCellCollection cells)
    {
        CellMergeInfo mergeInfo = default;
        TableCell currentCell = null;
        bool noCellFormat = true;

        ImportContent(e, () => HtmlStyleConverter.GetOrCreateTableCell(cells, ref currentCell).Blocks, ResourceStrings.GetString(-1865410416), child =>
        {
            TableCellFormat cellFormat = HtmlStyleConverter.ReadTableCellFormat(child, ThemeColors, out mergeInfo, out TableCellFormat revisionCellFormat);

            // When MergeCell reports a merge, the rest of this cell's content is not read, because
            // returning true stops ImportContent.
            if (tableFormatManager.MergeCell(mergeInfo, cellFormat, () => HtmlStyleConverter.GetOrCreateTableCell(cells, ref currentCell)))
            {
                tableFormatManager.AdvanceColumn(mergeInfo);
                noCellFormat = false;
                return true;
            }

            if (cellFormat != null)
            {
                // Applying a format creates the cell if needed, so currentCell is non-null on the
                // revision line below.
                HtmlStyleConverter.GetOrCreateTableCell(cells, ref currentCell).CellFormat = cellFormat;
            }

            if (cellFormat?.GetRevision() != null)
            {
                currentCell.CellFormatRevision.CellFormat = revisionCellFormat;
            }
            return false;
        });

        // Runs after content import, so only a trailing default-styled empty paragraph left by the
        // source is removed.
        RemoveTrailingEmptyParagraph(currentCell);

        // Covers cells with no properties element and cells whose properties did not merge, so
        // each cell advances the column once.
        if (noCellFormat)
        {
            tableFormatManager.AdvanceColumn(mergeInfo);
        }
    }

    /// <summary>
    /// Cell-level custom XML, same pattern as ImportCustomXmlRow: cells go into the row's
    /// collection and, when isInterruptable, the first cell added and the last cell at the end get
    /// range markers.
    /// </summary>
    private void ImportCustomXmlCell(ElementReader2 e, MergedCellTracker tableFormatManager, TableCellCollection cells, bool isInterruptable)
    {
        string name;

        CustomXmlPartInfo info = null;
        TableCell tc = null;

        if (isInterruptable)
        {
            var partInfo = new CustomXmlPartInfo();
            partInfo.SetStoreId(e[ResourceStrings.GetString(-1864988882)]);
            partInfo.SetSchemaName(e[ResourceStrings.GetString(-1865409593)]);
            info = partInfo;
        }

        using (SubtreeEnumerator children = e.ReadNext().Items())
        {
            while (children.MoveNext())
            {
                ElementReader2 child = children.Current;
                name = child.GetName();
                if (name == ResourceStrings.GetString(-1864988912))
                {
                    if (isInterruptable)
                    {
                        info.SetPartName(child.ReadAllText());
                    }
                }
                else if (name == ResourceStrings.GetString(-1865400067))
                {
                    ImportCell(child, tableFormatManager, cells);
                    if (isInterruptable && tc == null)
                    {
                        tc = cells[cells.Count - 1];
                        RangeMarkers.SetStart(tc, info);
                    }
                }
                else if (name == ResourceStrings.GetString(-1865398549))
                {
                    _ReaderManager.AddInline(CreateBookmark(child, true), true);
                }
                else if (name == ResourceStrings.GetString(-1865398585))
                {
                    _ReaderManager.AddInline(CreateBookmark(child, false), false);
                }
                else if (name == ResourceStrings.GetString(-1865392735))
                {
                    ImportCustomXmlCell(child, tableFormatManager, cells, false);
                }
                else if (name == ResourceStrings.GetString(-1864990627))
                {
                    ImportCellContentControl(child, tableFormatManager, cells);
                }
                else if (name == ResourceStrings.GetString(-1865398491))
                {
                    ImportMarkup(child, MarkupKind.Ins, false);
                }
                else if (name == ResourceStrings.GetString(-1865398465))
                {
                    ImportMarkup(child, MarkupKind.Del, false);
                }
                else if (name == ResourceStrings.GetString(-1864990555))
                {
                    ImportMarkup(child, MarkupKind.MoveFrom, false);
                }
                else if (name == ResourceStrings.GetString(-1864990585))
                {
                    ImportMarkup(child, MarkupKind.MoveTo, false);
                }
            }
        }

        if (isInterruptable && tc != null)
        {
            RangeMarkers.SetEnd(cells[cells.Count - 1], info);
        }
    }

    /// <summary>
    /// Cell-level content control: its cells are imported into the row's cell collection, and the
    /// blocks of the first cell it adds are moved into a new BlockContentControl that becomes that
    /// cell's only block. Later cells of the same control are not wrapped.
    /// </summary>
    private void ImportCellContentControl(ElementReader2 e, MergedCellTracker tableFormatManager, TableCellCollection cells)
    {
        BlockContentControl scc;

        TableCell targetCell = null;
        var val = new QueryParameters();
        scc = new BlockContentControl(GetDocument());

        string name;
        ContentControlType ccType = ContentControlType.RichText;
        Block child;

        using (SubtreeEnumerator children = e.ReadNext().Items())
        {
            while (children.MoveNext())
            {
                ElementReader2 ge = children.Current;
                name = ge.GetName();
                if (name == ResourceStrings.GetString(-1864988914))
                {
                    scc.SetProperties(new ContentControlProperties(scc));
                    ReadContentControlProperties(ge, scc.Properties, val, out ccType);
                }
                else if (name == ResourceStrings.GetString(-1864988814))
                {
                    val[ResourceStrings.GetString(-1864988814)] = ge.ReadAllText();
                }
                else if (name == ResourceStrings.GetString(-1864988829))
                {
                    ImportCellContentControlContent(ge, ref targetCell, tableFormatManager, cells);
                }
            }
        }

        scc.SetControlType(ccType);

        if (IsFinalized())
        {
            scc.SetCustomTag(val);
            foreach (KeyValuePair<string, string> attr in val.Entries)
            {
                // Null tag values are skipped before linking custom properties.
                if (attr.Value != null)
                {
                    ApplyCustomProperties(scc, attr.Value);
                }
            }
        }

        if (targetCell != null)
        {
            // Blocks move one at a time from the front, each removed before being added, keeping
            // their order.
            while (targetCell.Blocks.Count > 0)
            {
                child = targetCell.Blocks[0];
                targetCell.Blocks.RemoveAt(0);

                scc.Blocks.Add(child);
            }

            targetCell.Blocks.Add(scc);
        }
    }

    /// <summary>
    /// Imports the content of a cell-level content control. targetCell is set to the last cell
    /// after the first ImportCell, so it refers to the first cell this control added. cells must be
    /// owned by a TableRow for the cast to succeed.
    /// </summary>
    private void ImportCellContentControlContent(ElementReader2 e, ref TableCell targetCell, MergedCellTracker tableFormatManager, TableCellCollection cells)
    {
        TableRow destTableRow = (TableRow)cells.GetOwner();
        string name;
        var currentRowIds = new List<string>();
        using (SubtreeEnumerator children = e.ReadNext().Items())
        {
            while (children.MoveNext())
            {
                ElementReader2 child = children.Current;
                name = child.GetName();
                if (name == ResourceStrings.GetString(-1865400067))
                {
                    ImportCell(child, tableFormatManager, cells);
                    // Only the first cell sets targetCell; later cells of the same control leave
                    // it unchanged.
                    if (targetCell == null && cells.Count > 0)
                    {
                        targetCell = cells[cells.Count - 1];
                    }
                }
                else if (name == ResourceStrings.GetString(-1865398549))
                {
                    _ReaderManager.AddInline(CreateBookmark(child, true), true);
                }
                else if (name == ResourceStrings.GetString(-1865398585))
                {
                    _ReaderManager.AddInline(CreateBookmark(child, false), false);
                }
                else if (name == ResourceStrings.GetString(-1865392735))
                {
                    ImportCustomXmlCell(child, tableFormatManager, cells, false);
                }
                else if (name == ResourceStrings.GetString(-1864990627))
                {
                    ImportCellContentControl(child, tableFormatManager, cells);
                }
                else if (name == ResourceStrings.GetString(-1865398491))
                {
                    ImportMarkup(child, MarkupKind.Ins, false);
                }
                else if (name == ResourceStrings.GetString(-1865398465))
                {
                    ImportMarkup(child, MarkupKind.Del, false);
                }
                else if (name == ResourceStrings.GetString(-1864990555))
                {
                    ImportMarkup(child, MarkupKind.MoveFrom, false);
                }
                else if (name == ResourceStrings.GetString(-1864990585))
                {
                    ImportMarkup(child, MarkupKind.MoveTo, false);
                }
                else if (name == ResourceStrings.GetString(-1864990653))
                {
                    _ReaderManager.AddInline(CreateEditableRangeStart(child), true);
                }
                else if (name == ResourceStrings.GetString(-1864990541))
                {
                    _ReaderManager.AddInline(CreateEditableRangeEnd(child), false);
                }
            }
        }

        // When preserving unsupported content, every id in the row id list is added as a marker on
        // the target cell's metadata, created on demand.
        if (IsFinalized() && targetCell != null)
        {
            CellFormat ctrlTableCellProperties = targetCell.Metadata as CellFormat;
            if (ctrlTableCellProperties == null)
            {
                targetCell.Metadata = ctrlTableCellProperties = new CellFormat();
            }
            foreach (string currentInsertedRowId in currentRowIds)
            {
                ctrlTableCellProperties.GetMarkers().AddMarker(new RangeMarker(currentInsertedRowId, true));
            }
        }
    }

    /// <summary>
    /// Removes the cell's last paragraph when it is empty, uses only the default paragraph style,
    /// and is the only block or follows a non-paragraph block. Example: [Table, empty P] loses P,
    /// [P1, empty P2] keeps both, and a lone empty paragraph is removed, leaving no blocks.
    /// </summary>
    private void RemoveTrailingEmptyParagraph(TableCell tableCell)
    {
        if (tableCell == null || tableCell.Blocks.Count <= 0 || tableCell.Blocks[tableCell.Blocks.Count - 1].ElementType != ElementType.Paragraph)
        {
            return;
        }
        if (tableCell.Blocks.Count == 1 || tableCell.Blocks[tableCell.Blocks.Count - 2].ElementType != ElementType.Paragraph)
        {
            Paragraph p = tableCell.Blocks.Cast<Paragraph>(tableCell.Blocks.Count - 1);
            if (p.Inlines.Count == 0 && p.HasOnlyStyle(source.GetResourceStore().GetParagraphStyle(null)))
            {
                tableCell.Blocks.RemoveAt(tableCell.Blocks.Count - 1);
            }
        }
    }

    /// <summary>
    /// Loads content for the given text from the loader, resolving against the part list.
    /// </summary>
    public Content LoadContent(string blockText)
    {
        return source.GetContent(blockText, GetBlocks());
    }

    /// <summary>
    /// Loads an OLE entry by id into a memory stream plus storage name, both returned through the
    /// out parameters.
    /// </summary>
    public void ExportEntry(string oleObjectId, out MemoryStream memoryStreamResult, out string storageResult)
    {
        source.LoadStreamPart(oleObjectId, GetBlocks(), out memoryStreamResult, out storageResult);
    }

    /// <summary>
    /// Imports the first child with the content name into a new text box; the text box is created
    /// only when that child yields its first content element, so the result is null when there is
    /// no such child or it has no children.
    /// </summary>
    public TextBox ImportTextBox(ElementReader2 tid, TextBox textBox = null)
    {
        TextBox result = null;

        using (SubtreeEnumerator children = tid.ReadNext().Items())
        {
            while (children.MoveNext())
            {
                ElementReader2 child = children.Current;
                if (child.GetName() == ResourceStrings.GetString(-1865409037))
                {
                    // The lambda assigns result when ImportContent first calls it, and
                    // ImportContent enters and leaves the text box's blocks around the walk.
                    ImportContent(child, () => (result = new TextBox(GetDocument())).Blocks, null, null);
                    break;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Loads the part properties for the given id, resolved against the part list.
    /// </summary>
    public PropertyBag LoadProperties(string tagId)
    {
        return source.LoadPartProperties(tagId, GetBlocks());
    }

    /// <summary>
    /// Holds the character format, paragraph format, view options and write protection captured
    /// from the first embedded document; plain get and set pairs with no checks.
    /// </summary>
    internal sealed class DocumentDefaults
    {
        private CharacterFormat characterFormat;
        private ParagraphFormat paragraphFormat;
        private ViewOptions viewOptions;
        private WriteProtection writeProtection;

        public CharacterFormat GetCharacterFormat()
        {
            return characterFormat;
        }

        public void SetCharacterFormat(CharacterFormat value)
        {
            characterFormat = value;
        }

        public ParagraphFormat GetParagraphFormat()
        {
            return paragraphFormat;
        }

        public void SetParagraphFormat(ParagraphFormat value)
        {
            paragraphFormat = value;
        }

        public ViewOptions GetViewOptions()
        {
            return viewOptions;
        }

        public void SetViewOptions(ViewOptions value)
        {
            viewOptions = value;
        }

        public WriteProtection GetWriteProtection()
        {
            return writeProtection;
        }

        public void SetWriteProtection(WriteProtection value)
        {
            writeProtection = value;
        }
    }
}
