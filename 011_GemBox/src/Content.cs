using System;
using System.Collections.Generic;
using System.Linq;
using GemBox.Presentation;

/// <summary>
/// Flattens a tree of binding sources into the leaf snapshots it holds.
/// </summary>
internal static class ShapeExtensions {
    /// <summary>
    /// Walks the tree depth-first and lazily: an enabled item is yielded as it is, and any other
    /// item is treated as a group whose items are flattened in its place. For example, [A enabled,
    /// G not enabled holding B and C] yields A, B, C. An item that fails its cast throws
    /// InvalidCastException only when the caller reaches it during iteration.
    /// </summary>
    internal static IEnumerable<FieldSnapshot> FlattenShapes(EnumerableView<IBindingSource> items) {
        // The using block disposes the enumerator when iteration ends, including when the caller
        // stops early.
        using (EnumerableView<IBindingSource>.ShapeNodeEnumerator enumerator = items.GetShapeEnumerator()) {
            while (enumerator.MoveNext()) {
                IBindingSource item = enumerator.Current;
                if (item.IsEnabled()) {
                    yield return (FieldSnapshot) item;
                } else {
                    // The recursion has no depth limit, so each nesting level adds a nested
                    // iterator; a deeply nested group costs one iterator per level for every item
                    // yielded through it.
                    foreach (FieldSnapshot child in FlattenShapes(((ParentGroup) item).GetItems()))
                        yield return child;
                }
            }
        }
    }
}

internal sealed partial class PresentationReader : ReaderBase {
    /// <summary>
    /// The entry index exists only when ShouldPreserve() is true, and ReadElement checks the same
    /// condition before touching it, so the two checks must stay in step or entryIndex is null when
    /// used.
    /// </summary>
    public PresentationReader(PresentationWriter writer, NodeItem element) :
        base(writer, element) {
        if (ShouldPreserve())
            entryIndex = new EntryIndex();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override object GetPresentation() {
        return GetDocument();
    }

    /// <summary>
    /// Reads every child first, because reading the children is what fills entryIndex; only then
    /// can it tell whether the index has anything worth keeping.
    /// </summary>
    protected override void ReadElement(
        XmlElementNode element) {
        ReadChildren(element);
        // An empty index is not handed to the writer, so the extra properties gain an entry only
        // when something was recorded.
        if (ShouldPreserve() && entryIndex.HasEntries())
            GetWriter().GetExtraProperties().Add(entryIndex);
    }

    /// <summary>
    /// Only children whose prefix and local name both match the expected table strings are read;
    /// all other children are skipped silently, and matches are handled in document order.
    /// </summary>
    void ReadMasterSlides(XmlElementNode element) {
        using (XmlNodeEnumerator children = element.GetChildren()) {
            while (children.MoveNext()) {
                XmlElementNode child = children.Current;
                if (child.GetQualifiedName().GetPrefix() ==
                    StringTable.GetString(-1060680484))
                    if (child.GetQualifiedName().GetName() ==
                        StringTable.GetString(-1060858660))
                        ReadMasterSlide(child);
            }
        }
    }

    /// <summary>
    /// Resolves the child's relationship id through this part's relationships to a target node,
    /// gets or creates the master slide for it, and appends it to the document's master slides in
    /// element order.
    /// </summary>
    void ReadMasterSlide(XmlElementNode element) {
        string relationshipId;
        PartReference reference;
        relationshipId =
            element[StringTable.GetString(-1060862773), StringTable.GetString(
                -1060855845)];
        reference = GetPart().GetRelationships()[relationshipId];
        NodeItem node;
        MasterSlide masterSlide;
        node = reference.GetTarget();
        masterSlide = GetWriter().GetOrAddMasterSlide(node, true);
        // The id attribute is parsed as an unsigned integer with the invariant culture, so a
        // missing, negative, non-numeric or too-large value throws instead of being skipped.
        masterSlide.SetId(uint.Parse(element[StringTable.GetString(-1060862773)
                ],
            System.Globalization.CultureInfo.
            InvariantCulture));
        GetDocument().MasterSlides.Add(masterSlide);
    }

    void ReadNotesMasters(XmlElementNode element) {
        using (XmlNodeEnumerator children = element.GetChildren()) {
            while (children.MoveNext()) {
                XmlElementNode child = children.Current;
                if (child.GetQualifiedName().GetPrefix() ==
                    StringTable.GetString(-1060680484))
                    if (child.GetQualifiedName().GetName() ==
                        StringTable.GetString(-1060858827))
                        ReadNotesMaster(child);
            }
        }
    }

    /// <summary>
    /// Unlike ReadMasterSlide, no numeric id is read or set here; the resolved master is only added
    /// to the notes master list.
    /// </summary>
    void ReadNotesMaster(XmlElementNode element) {
        string relationshipId;
        PartReference reference;
        relationshipId =
            element[StringTable.GetString(-1060862773), StringTable.GetString(
                -1060855845)];
        reference = GetPart().GetRelationships()[relationshipId];
        GetDocument().GetNotesMasterSlides().Add(
            GetWriter().GetOrAddMasterNotesSlide(reference.GetTarget(), true));
    }

    void ReadSlides(XmlElementNode element) {
        using (XmlNodeEnumerator children = element.GetChildren()) {
            while (children.MoveNext()) {
                XmlElementNode child = children.Current;
                if (child.GetQualifiedName().GetPrefix() ==
                    StringTable.GetString(-1060680484))
                    if (child.GetQualifiedName().GetName() ==
                        StringTable.GetString(-1060858653))
                        ReadSlide(child);
            }
        }
    }

    /// <summary>
    /// Reads the slide id text before resolving the relationship, then gets or creates the slide
    /// for the target node.
    /// </summary>
    void ReadSlide(XmlElementNode element) {
        string relationshipId;
        PartReference reference;
        string slideId;
        relationshipId =
            element[StringTable.GetString(-1060862773), StringTable.GetString(
                -1060855845)];
        slideId = element[StringTable.GetString(-1060862773)];
        reference = GetPart().GetRelationships()[relationshipId];
        NodeItem node;
        Slide slide;
        node = reference.GetTarget();
        slide = GetWriter().GetOrAddSlide(node, true);
        // When the writer returns no slide, the entry is dropped entirely: it gets no id and no
        // layout, and it is not added to Slides.
        if (slide != null) {
            slide.SetId(uint.Parse(slideId,
                System.Globalization.
                    CultureInfo.InvariantCulture));
            // The layout is found through the slide part's own relationships, by the relationship
            // type held in PresetStyle6, so every slide part read here needs a relationship of
            // that type.
            slide.SetLayout(GetWriter().GetOrAddLayoutSlide(node.GetRelationships().
                    GetByType(PresetStyleCatalog.PresetStyle6.GetValue()).GetTarget(),
                true));
            // Slides are appended in document order; ReadSection and ReadSections later depend on
            // this order and on the ids set above.
            GetDocument().Slides.Add(slide);
        }
    }

    /// <summary>
    /// Each matching child produces exactly one EdgeSet, appended to the document's list in
    /// document order.
    /// </summary>
    void ReadEdgeSets(XmlElementNode element) {
        IList<EdgeSet> edgeSets;
        edgeSets = GetDocument().GetEdgeSets();
        using (XmlNodeEnumerator children = element.GetChildren()) {
            while (children.MoveNext()) {
                XmlElementNode child = children.Current;
                if (child.GetQualifiedName().GetPrefix() ==
                    StringTable.GetString(-1060680484))
                    if (child.GetQualifiedName().GetName() ==
                        StringTable.GetString(-1061155133))
                        edgeSets.Add(ReadEdgeSet(child));
            }
        }
    }

    /// <summary>
    /// Collects up to five parts from the child elements, one font set and four node groups, each
    /// chosen by the child's local name.
    /// </summary>
    EdgeSet ReadEdgeSet(XmlElementNode element) {
        FontSet fontSet;
        ElementGroup2 firstGroup;
        ElementGroup2 secondGroup;
        ElementGroup2 thirdGroup;
        ElementGroup2 fourthGroup;
        // Any part whose child is missing stays at its default or null and is passed to EdgeSet
        // that way. If a child name repeats, the later child overwrites the earlier one.
        fontSet = default(FontSet);
        firstGroup = null;
        secondGroup = null;
        thirdGroup = null;
        fourthGroup = null;
        using (XmlNodeEnumerator children = element.GetChildren()) {
            while (children.MoveNext()) {
                XmlElementNode child = children.Current;
                if (child.GetQualifiedName().GetPrefix() ==
                    StringTable.GetString(-1060680484))
                    switch (child.GetQualifiedName().GetName()) {
                        case var name when name == StringTable.GetString(-1060880537):
                            fontSet = HeaderFooterReader.Read(child);
                            break;
                        case var name when name == StringTable.GetString(-1061155282):
                            // The four group cases resolve a node in the same way, through the
                            // child's relationship id to its target node, and differ only in which
                            // slot they fill.
                            firstGroup = GetWriter().GetNode(GetPart().GetRelationships()[
                                child[StringTable.GetString(-1060862773),
                                    StringTable.GetString(-1060855845)]].GetTarget());
                            break;
                        case var name when name == StringTable.GetString(-1061015545):
                            secondGroup = GetWriter().GetNode(GetPart().GetRelationships()[
                                child[StringTable.GetString(-1060862773),
                                    StringTable.GetString(-1060855845)]].GetTarget());
                            break;
                        case var name when name == StringTable.GetString(-1061012032):
                            thirdGroup = GetWriter().GetNode(GetPart().GetRelationships()[
                                child[StringTable.GetString(-1060862773),
                                    StringTable.GetString(-1060855845)]].GetTarget());
                            break;
                        case var name when name == StringTable.GetString(-1061155268):
                            fourthGroup = GetWriter().GetNode(GetPart().GetRelationships()[
                                child[StringTable.GetString(-1060862773),
                                    StringTable.GetString(-1060855845)]].GetTarget());
                            break;
                    }
            }
        }

        return new EdgeSet(fontSet, firstGroup, secondGroup, thirdGroup,
            fourthGroup);
    }

    void ReadCustomShows(XmlElementNode element) {
        using (XmlNodeEnumerator children = element.GetChildren()) {
            while (children.MoveNext()) {
                XmlElementNode child = children.Current;
                if (child.GetQualifiedName().GetPrefix() ==
                    StringTable.GetString(-1060680484))
                    if (child.GetQualifiedName().GetName() ==
                        StringTable.GetString(-1061155315))
                        ReadCustomShow(child);
            }
        }
    }

    /// <summary>
    /// Resolves each matching child to a slide and appends it to the custom show in document order.
    /// </summary>
    void ReadCustomShowSlides(XmlElementNode element,
        GemBox.Presentation.CustomSlideShow
            customShow) {
        using (XmlNodeEnumerator children = element.GetChildren()) {
            while (children.MoveNext()) {
                XmlElementNode child = children.Current;
                if (child.GetQualifiedName().GetPrefix() ==
                    StringTable.GetString(-1060680484))
                    if (child.GetQualifiedName().GetName() ==
                        StringTable.GetString(-1060872163)) {
                        // Passes false where ReadSlide passes true, so the slide is looked up
                        // under different writer behaviour than during the main slide read.
                        Slide slide = GetWriter()
                            .GetOrAddSlide(GetTargetNode(child),
                                false);
                        // Children that resolve to no slide are skipped, so a show can hold fewer
                        // slides than it has child entries.
                        if (slide != null)
                            customShow.Slides.
                                Add(slide);
                    }
            }
        }
    }

    /// <summary>
    /// Performs the same relationship-id lookup that the other readers write out inline; an unknown
    /// id fails in the relationships indexer.
    /// </summary>
    NodeItem GetTargetNode(XmlElementNode element) {
        PartReference reference;
        reference = GetPart().GetRelationships()[element[StringTable.GetString(
            -1060862773), StringTable.GetString(
            -1060855845)]];
        return reference.GetTarget();
    }

    /// <summary>
    /// Fills the document's existing protection object in place; the algorithm comes from an
    /// attribute and the hash from ReadPasswordHash.
    /// </summary>
    void ReadModifyProtection(XmlElementNode element) {
        ModifyProtection protection;
        protection = GetDocument().ModifyProtection;
        protection.SetHashAlgorithm(element[StringTable.GetString(-1061155311)]);
        protection.SetHash(ReadPasswordHash(element, false));
    }

    /// <summary>
    /// Descends two levels: outer children with the first prefix and name are opened, and inside
    /// them only children with the second prefix and name are passed to ReadSections.
    /// </summary>
    void ReadExtensions(XmlElementNode element) {
        using (XmlNodeEnumerator children = element.GetChildren()) {
            while (children.MoveNext()) {
                XmlElementNode extension = children.Current;
                if (extension.GetQualifiedName().GetPrefix() ==
                    StringTable.GetString(-1060680484)) {
                    // More than one matching extension means ReadSections runs more than once, and
                    // each run adds its sections to the same document list.
                    if (extension.GetQualifiedName().GetName() ==
                        StringTable.GetString(-1060858503))
                        using (XmlNodeEnumerator extensionChildren =
                               extension.GetChildren()) {
                            while (extensionChildren.MoveNext()) {
                                XmlElementNode sectionList = extensionChildren.Current;
                                if (sectionList.GetQualifiedName().GetPrefix() ==
                                    StringTable.GetString(-1061145939)) {
                                    if (sectionList.GetQualifiedName().GetName() ==
                                        StringTable.GetString(-1061155232))
                                        ReadSections(sectionList);
                                }
                            }
                        }
                }
            }
        }
    }

    /// <summary>
    /// Builds every section first, then places them in two passes so that sections end up in slide
    /// order.
    /// </summary>
    void ReadSections(XmlElementNode element) {
        List<GemBox.Presentation.Section> sections =
            new List<GemBox.Presentation.
                Section>();
        using (XmlNodeEnumerator children = element.GetChildren()) {
            while (children.MoveNext()) {
                XmlElementNode child = children.Current;
                if (child.GetQualifiedName().GetPrefix() ==
                    StringTable.GetString(-1061145939)) {
                    if (child.GetQualifiedName().GetName() ==
                        StringTable.GetString(-1060729437))
                        sections.Add(ReadSection(child));
                }
            }
        }

        // First pass: sections that have a first slide are added, sorted by that slide's position
        // in Slides. OrderBy is stable, so two sections starting on the same slide keep their
        // document order.
        foreach (GemBox.Presentation.Section
                 section in sections.Where(
                         item => item.FirstSlide != null).
                     OrderBy(item =>
                         GetDocument().Slides.IndexOf(item.FirstSlide))) {
            GetDocument().Sections.AddInternal(section);
        }

        // Second pass: each section without a first slide is inserted just before the nearest
        // later section, in document order, that is already in the list, or appended if there is
        // none.
        for (int i = 0; i < sections.Count;
             i++) {
            GemBox.Presentation.Section
                section;
            section = sections[i];
            if (section.FirstSlide == null) {
                int nextIndex = -1;
                // The scan starts at i but examines sections[j + 1], so only sections after the
                // current one are checked. Example: [S0 empty, S1 empty, S2 starting a slide]. The
                // first pass gives [S2]. For S0, S1 is not yet listed and S2 is at 0, so S0 is
                // inserted at 0. For S1, S2 is now at 1, so S1 is inserted at 1, giving S0, S1,
                // S2.
                for (int j = i;
                     j < sections.Count - 1; j++) {
                    nextIndex = GetDocument().Sections
                        .IndexOf(
                            sections[j + 1]);
                    if (nextIndex >= 0)
                        break;
                }

                if (nextIndex < 0)
                    GetDocument().Sections.AddInternal(section);
                else
                    GetDocument().Sections.InsertInternal(
                        nextIndex, section);
            }
        }
    }

    /// <summary>
    /// Reads the section name and the set of slide ids it lists, then picks the section's first
    /// slide from the already loaded Slides.
    /// </summary>
    GemBox.Presentation.Section ReadSection(XmlElementNode element) {
        string name;
        HashSet<string> slideIds;
        name = element[StringTable.GetString(-1060723753)];
        // A HashSet is used, so an id listed twice counts once and only membership matters.
        slideIds = new
            HashSet<string>();
        using (XmlNodeEnumerator children = element.GetChildren()) {
            while (children.MoveNext()) {
                XmlElementNode child = children.Current;
                if (child.GetQualifiedName().GetPrefix() ==
                    StringTable.GetString(-1061145939)) {
                    // Only slide entries under a child with the matching prefix and name are
                    // collected; other children of the section are ignored.
                    if (child.GetQualifiedName().GetName() ==
                        StringTable.GetString(-1060858644))
                        using (XmlNodeEnumerator slideEntries = child.GetChildren()) {
                            while (slideEntries.MoveNext()) {
                                XmlElementNode slideEntry = slideEntries.Current;
                                if (slideEntry.GetQualifiedName().GetPrefix() ==
                                    StringTable.GetString(-1061145939)) {
                                    if (slideEntry.GetQualifiedName().GetName() ==
                                        StringTable.GetString(-1060858653))
                                        slideIds.Add(
                                            slideEntry[StringTable.GetString(-1060862773)]);
                                }
                            }
                        }
                }
            }
        }

        Slide firstSlide;
        // Chooses the earliest slide in Slides whose id, printed with the invariant culture, is in
        // the set. Matching is done on the text, so an entry of "0256" does not match id 256. With
        // no match, or no entries, firstSlide is null, and ReadSections then places the section by
        // its neighbours. Slides must be read before this runs.
        firstSlide = GetDocument().Slides
            .Where(
                slide => slideIds.Contains(
                    slide.SlideId.ToString(
                        System
                            .Globalization
                            .CultureInfo
                            .InvariantCulture))
            )
            .OrderBy(slide => GetDocument().Slides
                .IndexOf(slide)).FirstOrDefault
                ();
        // The section is given the document's Sections collection, the name and the first slide;
        // ReadSections decides where it goes in that collection.
        return new GemBox.Presentation.
            Section(GetDocument().Sections,
                name, firstSlide);
    }
}
