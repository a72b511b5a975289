/*
 * Groups a sequence of owned items into SectionLayoutEngine instances, after building a
 * PageSection for each item from the item's content. Text, path and image elements are mapped
 * through a vertical flip and sorted. Text runs are then grouped into bands, and thin paths into
 * collinear groups. Both feed LayoutEngine, and its layouts and leftover spans are added to the
 * section in marker order. When an engine refuses an item, the engine is flushed: it is laid out
 * once, the resulting area is applied to each of its sections, and boundary spans get pdp.
 */
using System;
using System.Collections.Generic;
using System.Numerics;

internal static class TextBlockBuilder
{
    public static NodeCollection<SectionLayoutEngine> BuildTextBlocks(OwnedItemCollection items)
    {
        NodeCollection<SectionLayoutEngine> engines = new NodeCollection<SectionLayoutEngine>();
        SectionLayoutEngine engine = new SectionLayoutEngine();
        foreach (OwnedItem item in items)
        {
            // The section is stored on the item through atxh before atxg is offered to the engine.
            item.atxh(BuildPageSection(item));
            // A refused item ends the current group; the item is then retried on a fresh engine so
            // it opens the next group.
            if (!engine.TryAdd(item.atxg()))
            {
                FlushEngine(engines, engine);
                engine = new SectionLayoutEngine();
                engine.TryAdd(item.atxg());
            }
        }
        // The last engine is still open after the loop, so it is flushed here; an engine with no
        // sections is dropped.
        FlushEngine(engines, engine);
        return engines;
    }
    private static PageSection BuildPageSection(OwnedItem item)
    {
        PageSection section = new PageSection(new Bounds(0d, 0d, item.atxa(), item.atxc()));
        System.Collections.Generic.List<TextRun5> runs = new System.Collections.Generic.List<TextRun5>();
        System.Collections.Generic.List<PathItem> paths = new System.Collections.Generic.List<PathItem>();
        System.Collections.Generic.List<ImageItem> images = new System.Collections.Generic.List<ImageItem>();
        // Only the elements from cpsl are visited, using atxc as the page height for the flip.
        CollectContent(item.atxe().cpsl(), (float)item.atxc(), runs, paths, images);
        System.Collections.Generic.List<ConfidenceBandSeries> bands = new System.Collections.Generic.List<ConfidenceBandSeries>(GroupIntoBands(runs));
        bands.ForEach(band => band.bmgb(band.cuhc()));
        System.Collections.Generic.List<CollinearLineGroup> lineGroups = new System.Collections.Generic.List<CollinearLineGroup>(GroupLines(paths));
        foreach (ITableItem tableItem in BuildTableItems(bands, section, lineGroups))
        {
            section.crsb().Add(tableItem);
        }
        return section;
    }
    private static void CollectContent(System.Collections.Generic.IEnumerable<ContentElement> elements, float pageHeight, System.Collections.Generic.List<TextRun5> runs, System.Collections.Generic.List<PathItem> paths, System.Collections.Generic.List<ImageItem> images)
    {
        // This matrix maps (x, y) to (x, pageHeight - y). With pageHeight 792, a point at y 100
        // lands at y 692.
        System.Numerics.Matrix3x2 flip = new System.Numerics.Matrix3x2(1f, 0f, 0f, -1f, 0f, pageHeight);
        foreach (ContentElement element in elements)
        {
            // Element kinds other than text, path and image are ignored.
            switch (element.__n32edf2982afd20328d692fef())
            {
                case ContentKind.Text:
                    runs.Add(((TextElement)element).GetTransformedBounds(flip));
                    break;
                case ContentKind.Path:
                    paths.AddRange(((PathStrokeBounds)element).EnumerateBounds(flip));
                    break;
                case ContentKind.Image:
                    images.Add(((ImageBrush)element).GetTransformedBounds(flip));
                    break;
            }
        }
        // Sorting fixes the order that GroupIntoBands and GroupLines walk, so grouping depends on
        // each type's own ordering.
        runs.Sort();
        paths.Sort();
        images.Sort();
    }
    private static System.Collections.Generic.IEnumerable<ConfidenceBandSeries> GroupIntoBands(System.Collections.Generic.IEnumerable<TextRun5> runs)
    {
        ConfidenceBandSeries band = new ConfidenceBandSeries();
        double baseline = 0d;
        System.Numerics.Matrix3x2 transform = System.Numerics.Matrix3x2.Identity;
        // Only consecutive runs can share a band. The baseline and transform kept for comparison
        // come from the band's first run and are not updated as runs join.
        foreach (TextRun5 run in runs)
        {
            if (band.crsb().Count == 0)
            {
                band.crsb().Add((OrderedItem)run);
                baseline = run.GetBaseline();
                transform = run.GetTransform();
                continue;
            }
            if (FloatCompare.yxy(run.GetBaseline(), baseline) && TransformsMatch(run.GetTransform(), transform))
            {
                band.crsb().Add((OrderedItem)run);
                continue;
            }
            yield return band;
            band = new ConfidenceBandSeries();
            band.crsb().Add((OrderedItem)run);
            baseline = run.GetBaseline();
            transform = run.GetTransform();
        }
        // An empty input yields no bands.
        if (band.crsb().Count > 0)
            yield return band;
    }
    private static bool TransformsMatch(System.Numerics.Matrix3x2 first, System.Numerics.Matrix3x2 second)
    {
        // Only the linear part is compared, passing 1E-06 to yxy. M31 and M32 are ignored, so runs
        // at different positions but with the same rotation and scale still match.
        return FloatCompare.yxy((double)first.M11, (double)second.M11, 1E-06d)
            && FloatCompare.yxy((double)first.M12, (double)second.M12, 1E-06d)
            && FloatCompare.yxy((double)first.M21, (double)second.M21, 1E-06d)
            && FloatCompare.yxy((double)first.M22, (double)second.M22, 1E-06d);
    }
    private static System.Collections.Generic.IEnumerable<ITableItem> BuildTableItems(System.Collections.Generic.List<ConfidenceBandSeries> bands, PageSection section, System.Collections.Generic.IEnumerable<CollinearLineGroup> lineGroups)
    {
        System.Collections.Generic.List<LineMarker> markers = new System.Collections.Generic.List<LineMarker>();
        // Building the list runs EnumerateLines to completion before markers is read below.
        System.Collections.Generic.List<Layout2> layouts = new System.Collections.Generic.List<Layout2>(LayoutEngine.EnumerateLines(bands, section, lineGroups, markers));
        int nextIndex = 0;
        foreach (Layout2 layout in layouts)
        {
            NodeCollection<LineMarker> layoutMarkers = layout.cduk();
            // Each layout is expected to carry at least one marker. Markers before its first index
            // that no layout covered are emitted as plain spans. For example, with 10 markers and
            // one layout over 3 to 5, the output is spans 0 to 2, the layout, then spans 6 to 9.
            int firstIndex = layoutMarkers[0].bmgc();
            if (firstIndex > nextIndex)
            {
                foreach (ItemSpan span in FieldIterators.FlattenChildRange(markers, nextIndex, firstIndex - 1))
                {
                    yield return span;
                }
            }
            nextIndex = layoutMarkers[layoutMarkers.Count - 1].bmgc() + 1;
            yield return LayoutEngine.FillLayout(layout, section, lineGroups, markers);
        }
        // Markers after the last layout are flushed as spans.
        if (markers.Count > nextIndex)
        {
            foreach (ItemSpan span in FieldIterators.FlattenChildRange(markers, nextIndex, markers.Count - 1))
            {
                yield return span;
            }
        }
    }
    private static System.Collections.Generic.IEnumerable<CollinearLineGroup> GroupLines(System.Collections.Generic.IEnumerable<PathItem> paths)
    {
        System.Collections.Generic.List<CollinearLineGroup> groups = new System.Collections.Generic.List<CollinearLineGroup>();
        foreach (PathItem path in paths)
        {
            Bounds bounds = path.__n6bd29240b28e685670d75ea6();
            double shortSide = System.Math.Min(bounds.bahy(), bounds.baia());
            bounds = path.__n6bd29240b28e685670d75ea6();
            // Shapes whose short side exceeds half the long side are skipped as not line-like. 100
            // by 2 gives 0.02 and is kept, while 10 by 8 gives 0.8 and is skipped. A 0 by 0 box
            // gives NaN, which fails the test and is kept.
            if (shortSide / System.Math.Max(bounds.bahy(), bounds.baia()) > 0.5)
                continue;
            bool merged = false;
            // A path joins the first group that accepts it. Groups are never merged with each
            // other later.
            foreach (CollinearLineGroup group in groups)
            {
                if (group.TryMerge(path))
                {
                    merged = true;
                    break;
                }
            }
            if (!merged)
            {
                groups.Add(new CollinearLineGroup(path));
            }
        }
        foreach (CollinearLineGroup group in groups)
            yield return group;
    }
    private static void FlushEngine(NodeCollection<SectionLayoutEngine> engines, SectionLayoutEngine engine)
    {
        if (engine.crsb().Count <= 0)
        {
            return;
        }
        engines.Add(engine);
        // One layout call yields a single area that every section in the engine receives.
        Bounds area = engine.Layout(new AnchorLayer(72d, 72d, 72d, 72d));
        for (int index = 0; index < engine.crsb().Count; index++)
        {
            PageSection section = engine.crsb()[index];
            section.crsd(area);
            section.brjr();
            if (index > 0)
            {
                ItemSpan previousLast = engine.crsb()[index - 1].crsb().GetLast() as ItemSpan;
                ItemSpan currentFirst = section.crsb().GetFirst() as ItemSpan;
                // Where two sections meet, pdp is called on the previous section's last span only
                // when both boundary items are spans and its pdk value is below the next span's
                // value.
                if (previousLast != null && currentFirst != null && previousLast.pdk() < currentFirst.__n0c24f2f17130cee3a50b8cd3())
                {
                    previousLast.pdp();
                }
            }
        }
        // The final span of the engine's last section always gets pdp when it is a span.
        if (engine.crsb().GetLast().crsb().GetLast() is ItemSpan lastSpan)
        {
            lastSpan.pdp();
        }
    }
}
