internal sealed partial class PresentationWriter2 : PartWriterBase {
    /// <summary>
    /// Looks up a direct child part of the given root by combining the part name from PresetStyle3
    /// with the caller's name; the result comes straight from Find, so any not-found result is
    /// whatever Find returns.
    /// </summary>
    private static NodeItem FindPresentationPart(SourceNode root, string name) {
        return root.GetChildren().Find(PresetStyleCatalog.PresetStyle3.GetPartName(), name, true, true, false);
    }
    /// <summary>
    /// Hands back the presentation object being written, so the base writer and other part writers
    /// can reach it.
    /// </summary>
    public override object GetDocument() {
        return document;
    }
    /// <summary>
    /// The order of steps matters. The context learns the presentation part first, because writers
    /// called later use it. Custom XML parts are registered before the main XML is written.
    /// Embedded parts are written only after WritePresentation has finished.
    /// </summary>
    protected override void WriteContent(XmlWriter2 writer) {
        // The part node is stored on the shared context and linked from the package root, so the
        // root's relationship list points at this part before anything else refers to it.
        GetContext().SetPresentationPart(GetPartNode());
        GetContext().GetRoot().GetEntries().Add(PresetStyleCatalog.PresetStyle3.GetRelationshipType(), GetPartNode());
        if (document.Thumbnail != null) {
            // The thumbnail goes into the context's image store, and the relationship to it hangs
            // off this part, not the package root.
            GetPartNode().GetEntries().Add(PresetStyleCatalog.PresetStyle1.GetRelationshipType(), GetContext().AddImage(document.Thumbnail));
        }
        PartContent content;
        // Each null-conditional step gives null when there is no source document or no loaded
        // presentation part, and the loop below is then skipped.
        System.Collections.Generic.IDictionary<string, EmbeddedPart> preservedParts = GetContext().GetSource()?.GetPresentationPart()?.GetPreservedParts();
        if (preservedParts != null) {
            foreach (EmbeddedPart preservedPart in preservedParts.Values) {
                // Parts kept from the loaded file are re-linked with their original relationship
                // types, and ResolveNode maps each stored target to a node in the new package.
                GetPartNode().GetEntries().Add(preservedPart.GetRelationshipType(), GetContext().ResolveNode(preservedPart.GetTarget()));
            }
        }
        foreach (GemBox.Presentation.CustomXmlPart customXmlPart in document.CustomXmlParts) {
            // For each custom XML part: link it from the presentation, record its node in the
            // context map so other writers can find it, write it, then link its properties part
            // from the custom XML part itself, not from the presentation.
            content = new PartContent(GetContext(), customXmlPart);
            GetPartNode().GetEntries().Add(ImageRelationshipTypes.CustomXml.GetRelationshipType(), content.GetPartNode());
            GetContext().GetCustomXmlPartNodes()[customXmlPart] = content.GetPartNode();
            content.Write();
            CustomXmlContentWriter propertiesWriter = new CustomXmlContentWriter(GetContext(), customXmlPart.GetProperties());
            content.GetPartNode().GetEntries().Add(ImageRelationshipTypes.CustomXmlProperties.GetRelationshipType(), propertiesWriter.GetPartNode());
            propertiesWriter.Write();
        }
        WritePresentation(writer);
        // Embedded parts are collected lazily from slide drawings and written after the
        // presentation XML is closed.
        foreach (EmbeddedPart embeddedPart in GetEmbeddedParts(document)) {
            WriteEmbeddedPart(embeddedPart);
        }
    }
    /// <summary>
    /// Walks every slide and every drawing on it. Drawings without customer data are skipped, and
    /// each remaining one yields whatever embedded part its customer data holds.
    /// </summary>
    private static System.Collections.Generic.IEnumerable<EmbeddedPart> GetEmbeddedParts(GemBox.Presentation.PresentationDocument presentation) {
        foreach (GemBox.Presentation.SlideObject slide in presentation.GetAllSlides()) {
            foreach (GemBox.Presentation.VisualDrawing drawing in slide.GetAllDrawings()) {
                if (drawing.GetCustomerData() == null) {
                    continue;
                }
                foreach (EmbeddedPart part in GetEmbeddedParts(drawing.GetCustomerData())) {
                    yield return part;
                }
            }
        }
    }
    private static System.Collections.Generic.IEnumerable<EmbeddedPart> GetEmbeddedParts(GemBox.Presentation.CustomerDataCollectionData customerData) {
        // Yields at most one part, and only when the tag object is actually an EmbeddedPart; any
        // other tag type, or null, yields nothing.
        EmbeddedPart part = customerData.Tags as EmbeddedPart;
        if (part != null) {
            yield return part;
        }
    }
    private void WritePresentation(XmlWriter2 writer) {
        // Everything inside this scope is written as children of the root element, and the calls
        // keep a fixed sequence, so reordering them changes the element order in the output.
        using (XmlWriter2.WriteScope scope = writer.BeginElement(PresetStyleCatalog.PresetStyle3.GetNamespace(), StringTable.Get(-1060853868), StringTable.Get(-1060680484))) {
            writer.WriteNamespace(StringTable.Get(-1060724552), StringTable.Get(-1060855845));
            writer.WriteNamespace(StringTable.Get(-1060729986), StringTable.Get(-1060680867));
            // The first-slide-number attribute is written only when numbering does not start at 1.
            // For example, a value of 3 produces the attribute and a value of 1 leaves it out.
            int firstSlideNumber = document.SlideSize.NumberSlidesFrom;
            if (firstSlideNumber != 1) {
                writer.WriteAttribute<int>(StringTable.Get(-1061155489), firstSlideNumber);
            }
            // The flag attribute is written only when it is true; false is left out, not written
            // explicitly.
            if (document.GetSpecialFlag()) {
                writer.WriteAttribute<bool>(StringTable.Get(-1061155157), true);
            }
            // The master list must be written before the slide list and custom shows, because
            // these calls fill the context maps and relationship ids that later steps and later
            // part writers read.
            WriteMasterSlideList(writer);
            WriteNotesMasterList(writer);
            WriteSlideList(writer);
            WriteSlideSize(writer);
            WriteNotesSize(writer);
            WriteEdgeSets(writer);
            WriteCustomShowList(writer);
            WriteExtensions(writer, document.GetExtensions());
            ShapeXmlWriter.WriteParagraphs(writer, document.DefaultTextStyle, StringTable.Get(-1060859013), StringTable.Get(-1060680484), this);
            WriteModifyProtection(writer);
            WriteExtensionListSections(writer);
        }
    }
    private void WriteMasterSlideList(XmlWriter2 writer) {
        using (XmlWriter2.WriteScope scope = writer.BeginElement(StringTable.Get(-1060858633), StringTable.Get(-1060680484))) {
            foreach (GemBox.Presentation.MasterSlide masterSlide in document.MasterSlides) {
                // The assignment expression creates the master's node, stores it in the context
                // map keyed by the master, and passes the same node on, so the map and the written
                // reference always agree.
                WriteMasterSlideId(writer, GetContext().GetMasterSlideNodes()[masterSlide] = MasterSlideWriter.CreateNode(GetContext().GetRoot()), masterSlide.SlideId);
            }
        }
    }
    private void WriteMasterSlideId(XmlWriter2 writer, NodeItem node, long slideId) {
        using (XmlWriter2.WriteScope scope = writer.BeginElement(StringTable.Get(-1060858660), StringTable.Get(-1060680484))) {
            // The relationship is added first because its generated id is needed for the reference
            // attribute below.
            string relationshipId = GetPartNode().GetEntries().Add(PresetStyleCatalog.PresetStyle5.GetRelationshipType(), node).GetId();
            writer.WriteAttribute<long>(StringTable.Get(-1060862773), slideId);
            // The same attribute-name string is written twice: once unqualified with the numeric
            // slide id, and once with the string that the root element declares as a namespace,
            // holding the relationship id.
            writer.WriteAttribute<string>(StringTable.Get(-1060862773), StringTable.Get(-1060855845), relationshipId);
        }
    }
    private void WriteNotesMasterList(XmlWriter2 writer) {
        // With no notes master, both the list element and the context's notes-master node are left
        // unset.
        if (document.MasterNotes == null) {
            return;
        }
        using (XmlWriter2.WriteScope scope = writer.BeginElement(StringTable.Get(-1060858834), StringTable.Get(-1060680484))) {
            NodeItem node = NotesMasterWriter.CreateNode(GetContext().GetRoot());
            // The node is stored on the context so that whatever writes the notes master part
            // later finds the same node this relationship points to.
            GetContext().SetNotesMasterNode(node);
            WriteNotesMasterId(writer, node);
        }
    }
    private void WriteNotesMasterId(XmlWriter2 writer, NodeItem node) {
        using (XmlWriter2.WriteScope scope = writer.BeginElement(StringTable.Get(-1060858827), StringTable.Get(-1060680484))) {
            writer.WriteAttribute<string>(StringTable.Get(-1060862773), StringTable.Get(-1060855845), GetPartNode().GetEntries().Add(PresetStyleCatalog.PresetStyle8.GetRelationshipType(), node).GetId());
        }
    }
    private void WriteSlideList(XmlWriter2 writer) {
        using (XmlWriter2.WriteScope scope = writer.BeginElement(StringTable.Get(-1060858644), StringTable.Get(-1060680484))) {
            foreach (GemBox.Presentation.Slide slide in document.Slides) {
                // Before each slide is registered, the number of slides already written is checked
                // against thresholds computed from the document's license values. If a threshold
                // is hit, the callback decides the outcome: Stop ends the list early and leaves
                // the remaining slides out, ContinueAsTrial switches the context to trial mode and
                // carries on, and any other answer throws.
                if (GetContext().GetSlideNodes().Count == document.LicenseValue1 - document.LicenseValue2 - 145 || document.LicenseValue3 != document.LicenseValue1 * 47 + document.LicenseValue2 * 59 && GetContext().GetSlideNodes().Count == 5) {
                    switch (GemBox.Presentation.ComponentInfo.OnFreeLimitReached(document)) {
                    case GemBox.Presentation.FreeLimitReachedAction.Stop:
                        return;
                    case GemBox.Presentation.FreeLimitReachedAction.ContinueAsTrial:
                        GetContext().SetTrialMode(true);
                        break;
                    default:
                        throw new GemBox.Presentation.FreeLimitReachedException(StringTable.Get(-1061155414));
                    }
                }
                NodeItem node = SlideWriter.CreateDefaultStyle(GetContext().GetRoot());
                // Mapping the slide to its node lets the slide part writer find its output node
                // later. Slides cut off by the limit above never get an entry.
                GetContext().GetSlideNodes()[slide] = node;
                WriteSlideId(writer, node, slide);
            }
        }
    }
    private void WriteSlideId(XmlWriter2 writer, NodeItem node, GemBox.Presentation.Slide slide) {
        using (XmlWriter2.WriteScope scope = writer.BeginElement(StringTable.Get(-1060858653), StringTable.Get(-1060680484))) {
            string relationshipId = GetPartNode().GetEntries().Add(PresetStyleCatalog.PresetStyle7.GetRelationshipType(), node).GetId();
            writer.WriteAttribute<long>(StringTable.Get(-1060862773), slide.SlideId);
            writer.WriteAttribute<string>(StringTable.Get(-1060862773), StringTable.Get(-1060855845), relationshipId);
            // The relationship id is kept per slide so that custom shows, written later, can refer
            // to the same slide by the same id.
            slideRelationshipIds[slide] = relationshipId;
        }
    }
    private void WriteSlideSize(XmlWriter2 writer) {
        GemBox.Presentation.SlideSize slideSize;
        GemBox.Presentation.SlideSizeType sizeType;
        using (XmlWriter2.WriteScope scope = writer.BeginElement(StringTable.Get(-1060858728), StringTable.Get(-1060680484))) {
            slideSize = document.SlideSize;
            sizeType = slideSize.SizedFor;
            // Custom and widescreen sizes write the document's own width and height, then return.
            // Leaving the using block still closes the element. Every other size type writes
            // preset dimensions from SlideSizeHelper, plus the size type attribute.
            if (sizeType == GemBox.Presentation.SlideSizeType.Custom || sizeType == GemBox.Presentation.SlideSizeType.Widescreen) {
                writer.WriteAttribute<string>(StringTable.Get(-1060858738), ShapeXmlWriter.FormatLength(slideSize.Width));
                writer.WriteAttribute<string>(StringTable.Get(-1060858745), ShapeXmlWriter.FormatLength(slideSize.Height));
                return;
            }
            long width, height;
            SlideSizeHelper.GetDimensions(slideSize.SizedFor, slideSize.Orientation, out width, out height);
            writer.WriteAttribute<long>(StringTable.Get(-1060858738), width);
            writer.WriteAttribute<long>(StringTable.Get(-1060858745), height);
            writer.WriteAttribute<GemBox.Presentation.SlideSizeType>(StringTable.Get(-1060680897), slideSize.SizedFor);
        }
    }
    private void WriteNotesSize(XmlWriter2 writer) {
        GemBox.Presentation.SlideSize slideSize = document.SlideSize;
        using (XmlWriter2.WriteScope scope = writer.BeginElement(StringTable.Get(-1060858696), StringTable.Get(-1060680484))) {
            // The notes dimensions are cast to long, so any fractional part is dropped.
            writer.WriteAttribute<long>(StringTable.Get(-1060858738), (long)slideSize.GetNotesWidth());
            writer.WriteAttribute<long>(StringTable.Get(-1060858745), (long)slideSize.GetNotesHeight());
        }
    }
    private void WriteEdgeSets(XmlWriter2 writer) {
        System.Collections.Generic.IList<EdgeSet> edgeSets = document.GetEdgeSets();
        // A null or empty list writes no element at all, not an empty container.
        if (edgeSets == null || edgeSets.Count == 0) {
            return;
        }
        using (XmlWriter2.WriteScope scope = writer.BeginElement(StringTable.Get(-1061155175), StringTable.Get(-1060680484))) {
            for (int index = 0; index < edgeSets.Count; index++) {
                WriteEdgeSet(writer, edgeSets[index]);
            }
        }
    }
    private void WriteEdgeSet(XmlWriter2 writer, EdgeSet edgeSet) {
        // Each edge set writes its root font set inside a wrapper element, then up to four edge
        // references; any edge whose group is null is skipped.
        using (XmlWriter2.WriteScope scope = writer.BeginElement(StringTable.Get(-1061155133), StringTable.Get(-1060680484))) {
            using (XmlWriter2.WriteScope innerScope = writer.BeginElement(StringTable.Get(-1060880537), StringTable.Get(-1060680484))) {
                ShapeXmlWriter.WriteFontSet(writer, edgeSet.Root());
            }
            WriteEdgeReference(writer, StringTable.Get(-1061155282), edgeSet.LeftEdge());
            WriteEdgeReference(writer, StringTable.Get(-1061015545), edgeSet.TopEdge());
            WriteEdgeReference(writer, StringTable.Get(-1061012032), edgeSet.RightEdge());
            WriteEdgeReference(writer, StringTable.Get(-1061155268), edgeSet.BottomEdge());
        }
    }
    private void WriteEdgeReference(XmlWriter2 writer, string elementName, ElementGroup2 group) {
        if (group != null) {
            using (XmlWriter2.WriteScope scope = writer.BeginElement(elementName, StringTable.Get(-1060680484))) {
                // The edge group is resolved to a package node and linked from this part, and only
                // the relationship id is written into the element.
                writer.WriteAttribute<string>(StringTable.Get(-1060862773), StringTable.Get(-1060855845), GetPartNode().GetEntries().Add(PresetStyleCatalog.PresetStyle21.GetRelationshipType(), GetContext().ResolveNode(group)).GetId());
            }
        }
    }
    private void WriteCustomShowList(XmlWriter2 writer) {
        GemBox.Presentation.CustomSlideShowCollection customShows = document.SlideShow.CustomShows;
        // The list element is always written, even when there are no custom shows. Each show's
        // position in the collection is used as its numeric id, so the first show gets 0.
        using (XmlWriter2.WriteScope scope = writer.BeginElement(StringTable.Get(-1061155097), StringTable.Get(-1060680484))) {
            for (int index = 0; index < customShows.Count; index++) {
                WriteCustomShow(writer, customShows[index], index);
            }
        }
    }
    private void WriteCustomShow(XmlWriter2 writer, GemBox.Presentation.CustomSlideShow customShow, int index) {
        using (XmlWriter2.WriteScope scope = writer.BeginElement(StringTable.Get(-1061155315), StringTable.Get(-1060680484))) {
            writer.WriteAttribute<string>(StringTable.Get(-1060723753), customShow.Name);
            writer.WriteAttribute<int>(StringTable.Get(-1060862773), index);
            WriteCustomShowSlides(writer, customShow);
        }
    }
    private void WriteCustomShowSlides(XmlWriter2 writer, GemBox.Presentation.CustomSlideShow customShow) {
        using (XmlWriter2.WriteScope scope = writer.BeginElement(StringTable.Get(-1061155300), StringTable.Get(-1060680484))) {
            foreach (GemBox.Presentation.Slide slide in customShow.Slides) {
                WriteCustomShowSlide(writer, slide);
            }
        }
    }
    private void WriteCustomShowSlide(XmlWriter2 writer, GemBox.Presentation.Slide slide) {
        string relationshipId;
        // A slide with no recorded relationship id is left out silently. This happens when the
        // slide list was cut short by the limit check, or when the slide is not in the document's
        // slide collection.
        if (slideRelationshipIds.TryGetValue(slide, out relationshipId)) {
            using (XmlWriter2.WriteScope scope = writer.BeginElement(StringTable.Get(-1060872163), StringTable.Get(-1060680484))) {
                writer.WriteAttribute<string>(StringTable.Get(-1060862773), StringTable.Get(-1060855845), relationshipId);
            }
        }
    }
    private void WriteModifyProtection(XmlWriter2 writer) {
        GemBox.Presentation.ModifyProtection protection = document.ModifyProtection;
        // Protection data kept from the loaded file wins: it is written back as it was, and no new
        // password element is built.
        GraphicFrameData preservedData = protection.GetPreservedData() as GraphicFrameData;
        if (preservedData != null) {
            WritePreservedElement(writer, preservedData);
            return;
        }
        // Without a password nothing is written. With one, the element carries fixed algorithm
        // strings, the shared spin count, and the stored hash and salt.
        if (protection.HasPassword) {
            using (XmlWriter2.WriteScope scope = writer.BeginElement(StringTable.Get(-1061155188), StringTable.Get(-1060680484))) {
                writer.WriteAttribute<string>(StringTable.Get(-1061155215), StringTable.Get(-1061155239));
                writer.WriteAttribute<string>(StringTable.Get(-1061154897), StringTable.Get(-1061154895));
                writer.WriteAttribute<string>(StringTable.Get(-1061154940), StringTable.Get(-1061154835));
                writer.WriteAttribute<string>(StringTable.Get(-1061154845), StringTable.Get(-1060862050));
                writer.WriteAttribute<int>(StringTable.Get(-1060948955), GemBox.Presentation.ModifyProtection.GetSpinCount());
                writer.WriteAttribute<string>(StringTable.Get(-1061154869), protection.GetHash());
                writer.WriteAttribute<string>(StringTable.Get(-1061155311), protection.GetSalt());
            }
        }
    }
    private void WriteExtensionListSections(XmlWriter2 writer) {
        // With no sections, the extension list element is not opened at all, so an empty list
        // never appears.
        if (document.Sections.Count == 0) {
            return;
        }
        using (XmlWriter2.WriteScope scope = writer.BeginElement(StringTable.Get(-1060935485), StringTable.Get(-1060680484))) {
            WriteSectionExtension(writer);
        }
    }
    private void WriteSectionExtension(XmlWriter2 writer) {
        if (document.Sections.Count == 0) {
            return;
        }
        using (XmlWriter2.WriteScope scope = writer.BeginElement(StringTable.Get(-1060858503), StringTable.Get(-1060680484))) {
            writer.WriteAttribute<string>(StringTable.Get(-1060858317), StringTable.Get(-1061154854));
            WriteSectionList(writer);
        }
    }
    private void WriteSectionList(XmlWriter2 writer) {
        // Section elements use a namespace string different from the one used for the rest of this
        // part.
        using (XmlWriter2.WriteScope scope = writer.BeginElement(StringTable.Get(-1061155232), StringTable.Get(-1061145939))) {
            foreach (GemBox.Presentation.Section section in document.Sections) {
                WriteSection(writer, section);
            }
        }
    }
    private static void WriteSection(XmlWriter2 writer, GemBox.Presentation.Section section) {
        using (XmlWriter2.WriteScope scope = writer.BeginElement(StringTable.Get(-1060729437), StringTable.Get(-1061145939))) {
            writer.WriteAttribute<string>(StringTable.Get(-1060723753), section.Name);
            // The id is built from a new GUID on every write, so the same section gets a different
            // id each time the document is saved.
            writer.WriteAttribute<string>(StringTable.Get(-1060862773), string.Concat(StringTable.Get(-1060878737), System.Guid.NewGuid().ToString(), StringTable.Get(-1060649552)));
            using (XmlWriter2.WriteScope listScope = writer.BeginElement(StringTable.Get(-1060858644), StringTable.Get(-1061145939))) {
                foreach (GemBox.Presentation.Slide slide in section.Slides) {
                    using (XmlWriter2.WriteScope slideScope = writer.BeginElement(StringTable.Get(-1060858653), StringTable.Get(-1061145939))) {
                        // Section entries point at slides by their numeric SlideId, not by the
                        // relationship id used in the slide list.
                        writer.WriteAttribute<long>(StringTable.Get(-1060862773), slide.SlideId);
                    }
                }
            }
        }
    }
}
