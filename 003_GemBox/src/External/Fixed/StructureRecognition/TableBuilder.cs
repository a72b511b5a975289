using System;
using System.Collections.Generic;
using External.Fixed.Structure;

namespace External.Fixed.StructureRecognition {
    /// <summary>
    /// This static class is used for building tables by using visual fragments
    /// which represent borders (horizontal and vertical lines) and contents.
    /// </summary>
    internal static class TableBuilder {
        /// <summary>
        /// Recognizes tables on a page.
        /// </summary>
        /// <param name="lines">Visual lines.</param>
        /// <param name="pageVisual">Page visual.</param>
        /// <param name="borders">Borders.</param>
        /// <param name="segmentLines">Segment lines that are filled from visual lines.</param>
        /// <returns>Visual tables.</returns>
        public static IEnumerable<TableVisual> RecognizeTables(IEnumerable<LineVisual> lines, PageVisual pageVisual, IEnumerable<BorderLineVisual> borders, List<SegmentLineVisual> segmentLines) {
            // The method is an iterator, so segmentLines is filled only when enumeration starts,
            // not when the method is called. Callers must enumerate before they read the list.
            TableBuilder.BuildSegmentLines(lines, borders, segmentLines);

            TableVisual tableVisual = null;
            SegmentLineVisual segmentLine = null;
            double distance = 0;
            double sumOfDistances = 0;

            for (int i = 0; i < segmentLines.Count; i++) {
                segmentLine = segmentLines[i];

                // A line that is much further from the previous line than
                // the lines of the table are on average ends the table.
                if (tableVisual != null && tableVisual.Lines.Count > 0) {
                    // Index i - 1 always exists here, because a table with lines can only have
                    // been started by an earlier line.
                    Rectangle previousBounds = segmentLines[i - 1].Bounds;
                    // This is the distance between line middles: the vertical gap (never negative)
                    // plus half of each line height. For example, a previous line with bottom 100
                    // and height 10, followed by a line with top 104 and height 10, gives 4 + 5 +
                    // 5 = 14.
                    distance = Math.Max(segmentLine.Bounds.Top - previousBounds.Bottom, 0) + previousBounds.Height / 2 + segmentLine.Bounds.Height / 2;
                    sumOfDistances += distance;
                    if (tableVisual.Lines.Count >= 2) {
                        // The average leaves out the distance just added. A table of n lines has n
                        // - 1 earlier distances. For example, earlier distances 14 and 16 average
                        // to 15, so a new distance above 30 ends the table.
                        double averageDistance = (sumOfDistances - distance) / (tableVisual.Lines.Count - 1);
                        // The negated form also ends the table when the ratio is NaN or infinite,
                        // which happens when the earlier distances sum to zero.
                        if (!(distance / averageDistance <= 2)) {
                            yield return tableVisual;
                            tableVisual = null;
                            // The current line is still checked below after the table is yielded,
                            // so it can start the next table.
                            sumOfDistances = 0;
                        }
                    }
                }

                // The last line ends the table when it is empty or when it reaches a side of the page.
                if (i == segmentLines.Count - 1) {
                    // This check runs before the current line is classified. If the last line has
                    // several segments, it still starts a new single-line table, which is yielded
                    // after the loop.
                    VisualCollection<SegmentVisual> segments = segmentLine.Children;
                    // Distances are in points. An empty last line, or one whose first or last
                    // segment lies within this distance of the page side, ends the table.
                    if (segments.Count == 0 ||
                        Math.Abs(segments[0].Bounds.Left - pageVisual.Bounds.Left) < 31.496062992125985 ||
                        Math.Abs(segments[segments.Count - 1].Bounds.Right - pageVisual.Bounds.Right) < 31.496062992125985) {
                        if (tableVisual != null && tableVisual.Lines.Count > 0)
                            yield return tableVisual;
                        tableVisual = null;
                        sumOfDistances = 0;
                    }
                }

                // Segments come from BuildSegmentLines, sorted by left side, so Children[0] is the
                // leftmost segment.
                if (segmentLine.Children.Count > 1) {
                    // A line with more segments starts or continues a table.
                    if (tableVisual == null)
                        tableVisual = new TableVisual();
                    // Lines are shared with segmentLines, not copied. Their Index still refers to
                    // the position in that list.
                    tableVisual.Lines.Add(segmentLine);
                }
                else if (segmentLine.Children.Count == 1 && segmentLine.Children[0].Bounds.Width < pageVisual.Bounds.Width / 3) {
                    // A narrow single segment only continues a started table.
                    if (tableVisual != null && tableVisual.Lines.Count > 0) {
                        tableVisual.Lines.Add(segmentLine);
                    }
                    else {
                        // A narrow single segment with no table in progress resets state, so it
                        // never starts a table.
                        tableVisual = null;
                        sumOfDistances = 0;
                    }
                }
                else {
                    // Any other line ends the table.
                    if (tableVisual != null && tableVisual.Lines.Count > 0)
                        yield return tableVisual;
                    tableVisual = null;
                    sumOfDistances = 0;
                }
            }

            // This yields a table that is still open when the lines run out.
            if (tableVisual != null && tableVisual.Lines.Count > 0)
                yield return tableVisual;
        }

        /// <summary>
        /// Builds table by using given visual fragments.
        /// </summary>
        /// <param name="tableVisual">Table to build.</param>
        /// <param name="pageVisual">Page visual.</param>
        /// <param name="borders">Borders.</param>
        /// <param name="segmentLines">Segment lines.</param>
        /// <returns>Visual table.</returns>
        public static TableVisual BuildTable(TableVisual tableVisual, PageVisual pageVisual, IEnumerable<BorderLineVisual> borders, List<SegmentLineVisual> segmentLines) {
            // Set table bounds.
            tableVisual.Bounds = Rectangle.Union(VisualHelper.SelectBounds(tableVisual.Lines));

            // Build columns from the segments of the table lines.
            foreach (TableColumnVisual column in TableBuilder.BuildColumns(pageVisual, tableVisual, borders)) {
                // Columns must exist before rows are built. GetRows and BuildCells index row
                // blocks by column, and ExtendRows stretches the columns vertically.
                tableVisual.Columns.Add(column);
            }

            // Build rows.
            foreach (TableRowVisual row in TableBuilder.BuildRows(pageVisual, tableVisual, borders, segmentLines)) {
                // BuildRows also fills tableVisual.Blocks and resets the column and table bounds,
                // so BuildCells has to run after it.
                tableVisual.Children.Add(row);
            }

            TableBuilder.BuildCells(tableVisual, borders);
            
            // Table borders are matched against the final table bounds, after ExtendRows has
            // changed them.
            SetBorder(tableVisual.Borders, tableVisual.Bounds, borders);
            
            return tableVisual;
        }

        /// <summary>
        /// Builds segment lines from visual lines.
        /// </summary>
        private static void BuildSegmentLines(IEnumerable<LineVisual> lines, IEnumerable<BorderLineVisual> borders, List<SegmentLineVisual> segmentLines) {
            SegmentLineVisual segmentLine = null;
            foreach (LineVisual line in lines) {
                // The same borders are passed to every line, so a vertical border can split
                // contents on any line it spans.
                List<SegmentVisual> segments = new List<SegmentVisual>(TableBuilder.GetSegments(line.Children, borders));
                // Segments on left are placed ahead of those on right.
                segments.Sort((a, b) => DoubleComparer.Compare(a.Bounds.Left, b.Bounds.Left));
                segmentLine = new SegmentLineVisual();
                foreach (SegmentVisual segment in segments) {
                    segmentLine.Children.Add(segment);
                }
                // Index equals the position in segmentLines. ExtendRows uses it to look up
                // neighbouring lines, so the list must not be reordered afterwards.
                segmentLine.Index = segmentLines.Count;
                segmentLines.Add(segmentLine);
            }
            // Bounds are set only after all lines are added, from the children of each line. A
            // line with no segments gets whatever ChildrenBounds returns for no children.
            segmentLines.ForEach(delegate(SegmentLineVisual visual) { visual.Bounds = visual.ChildrenBounds; });
        }

        /// <summary>
        /// Groups contents of a line into segments by clustering them by their distance.
        /// Contents separated by a vertical border never belong to the same segment.
        /// </summary>
        private static IEnumerable<SegmentVisual> GetSegments(IEnumerable<ContentVisual> contents, IEnumerable<BorderLineVisual> borders) {
            List<ContentVisual> visibleContents = new List<ContentVisual>();
            foreach (ContentVisual content in contents) {
                // Contents with zero width or height are dropped, so they never join or split a
                // segment.
                if (content.Bounds.Width > 0 && content.Bounds.Height > 0)
                    visibleContents.Add(content);
            }

            int currIndex = 0;
            // Index is reassigned to the position among visible contents. The distance lookup in
            // the clustering delegate depends on this numbering.
            visibleContents.ForEach(delegate(ContentVisual content) { content.Index = currIndex++; });

            // If there is only one content, just use it as segment.
            if (visibleContents.Count == 1) {
                SegmentVisual result = new SegmentVisual();
                result.Children.Add(visibleContents[0]);
                result.Bounds = result.ChildrenBounds;
                yield return result;
                // A single content skips clustering, because there is no pair to measure.
                yield break;
            }
            else if (visibleContents.Count == 0) {
                yield break;
            }

            // 5 mm in points.
            double maxDistance = 14.173228346456694;

            // Only pairs with j < l are filled. The clustering delegate reads them through Index,
            // so each pair is looked up by its index order.
            DistanceMatrix contentDistance = new DistanceMatrix(visibleContents.Count);
            for (int j = 0; j < visibleContents.Count - 1; j++) {
                for (int l = j + 1; l < visibleContents.Count; l++) {
                    // An infinite distance keeps contents on opposite sides of a vertical border
                    // out of any common cluster below the root.
                    contentDistance[j, l] = TableBuilder.AreVerticalBordersBetween(visibleContents[j], visibleContents[l], borders) ?
                        double.PositiveInfinity :
                        VisualHelper.GetDistance(visibleContents[j].Bounds, visibleContents[l].Bounds, true);
                }
            }
            ClusterVisual root = ClusteringAlgorithm<ContentVisual>.Action(delegate(ContentVisual source0, ContentVisual source1) {return contentDistance[source0.Index, source1.Index];}, visibleContents);

            Queue<ClusterVisual> processQueue = new Queue<ClusterVisual>();
            processQueue.Enqueue(root);
            double sumOfLevels = 0;
            int numberOfLevels = 0;
            ClusterVisual forest;
            while (processQueue.Count > 0) {
                forest = processQueue.Dequeue();
                double level = forest.Level;
                // Split the cluster when its contents are too far apart, either absolutely
                // or compared to the clusters that were already split.
                if (level > maxDistance || (numberOfLevels > 0 && level > sumOfLevels / numberOfLevels / 3)) {
                    // Infinite levels come only from border separation. They are kept out of the
                    // mean so they do not inflate it.
                    if (level < double.PositiveInfinity) {
                        sumOfLevels += level;
                        numberOfLevels++;
                    }
                    else {
                        // Each split at a border raises the absolute limit by 25 percent. Two such
                        // splits turn 14.17 into about 22.1.
                        maxDistance *= 1.25;
                    }
                    // Children are queued, so segments are produced breadth-first, which is not in
                    // left-to-right order.
                    foreach (ClusterVisual child in forest.Children) {
                        processQueue.Enqueue(child);
                    }
                    continue;
                }
                // A cluster that is not split becomes one segment holding all its contents.
                SegmentVisual segmentVisual = new SegmentVisual();
                foreach (ContentVisual content in forest.GetItems<ContentVisual>()) {
                    segmentVisual.Children.Add(content);
                }
                segmentVisual.Bounds = segmentVisual.ChildrenBounds;
                yield return segmentVisual;
            }
        }

        /// <summary>
        /// Gets whether there is a vertical border between two visuals that spans both of them.
        /// </summary>
        private static bool AreVerticalBordersBetween(Visual firstVisual, Visual secondVisual, IEnumerable<BorderLineVisual> borders) {
            // The border must cover the full vertical extent of both visuals: from the higher top
            // to the lower bottom.
            double top = Math.Min(firstVisual.Bounds.Top, secondVisual.Bounds.Top);
            double bottom = Math.Max(firstVisual.Bounds.Bottom, secondVisual.Bounds.Bottom);
            // The gap runs from the smaller right edge to the larger left edge. If the visuals
            // overlap horizontally, gapLeft is greater than gapRight, no border can fit, and the
            // result is false.
            double gapLeft = Math.Min(firstVisual.Bounds.Right, secondVisual.Bounds.Right);
            double gapRight = Math.Max(firstVisual.Bounds.Left, secondVisual.Bounds.Left);

            foreach (BorderLineVisual border in borders) {
                // Both edges of the border must lie inside the gap. A border that only touches one
                // of the visuals does not count.
                if (border.IsVertical &&
                    DoubleComparer.Compare(border.Bounds.Top, top) <= 0 &&
                    DoubleComparer.Compare(border.Bounds.Bottom, bottom) >= 0 &&
                    DoubleComparer.Compare(border.Bounds.Left, gapLeft) >= 0 &&
                    DoubleComparer.Compare(border.Bounds.Left, gapRight) <= 0 &&
                    DoubleComparer.Compare(border.Bounds.Right, gapLeft) >= 0 &&
                    DoubleComparer.Compare(border.Bounds.Right, gapRight) <= 0)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Gets whether there is a horizontal border between two visuals that spans both of them.
        /// </summary>
        private static bool AreHorizontalBordersBetween(Visual firstVisual, Visual secondVisual, IEnumerable<BorderLineVisual> borders) {
            // This mirrors AreVerticalBordersBetween. If the visuals overlap vertically the gap is
            // inverted and the result is false. The border must also span the full horizontal
            // union of the two visuals.
            double gapTop = Math.Min(firstVisual.Bounds.Bottom, secondVisual.Bounds.Bottom);
            double gapBottom = Math.Max(firstVisual.Bounds.Top, secondVisual.Bounds.Top);
            double left = Math.Min(firstVisual.Bounds.Left, secondVisual.Bounds.Left);
            double right = Math.Max(firstVisual.Bounds.Right, secondVisual.Bounds.Right);

            foreach (BorderLineVisual border in borders) {
                if (!border.IsVertical &&
                    DoubleComparer.Compare(border.Bounds.Top, gapTop) >= 0 &&
                    DoubleComparer.Compare(border.Bounds.Top, gapBottom) <= 0 &&
                    DoubleComparer.Compare(border.Bounds.Bottom, gapTop) >= 0 &&
                    DoubleComparer.Compare(border.Bounds.Bottom, gapBottom) <= 0 &&
                    DoubleComparer.Compare(border.Bounds.Left, left) <= 0 &&
                    DoubleComparer.Compare(border.Bounds.Right, right) >= 0)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Builds horizontal segments from segment vertical lines.
        /// </summary>
        private static void GetColumns(TableVisual tableVisual, List<TableColumnVisual> columns, IList<SegmentVisual> segments, IDictionary<SegmentVisual, int> segmentLineBySegment) {
            SegmentVisual segment;
            TableColumnVisual column = null;
            segment = null;
            Rectangle tableBounds = tableVisual.Bounds;
            double tableTop = tableBounds.Top;
            double tableBottom = tableBounds.Bottom;
            List<SegmentVisual> overlappedSegments = new List<SegmentVisual>();
            // Segments arrive sorted narrowest first, so narrow segments create columns before
            // wide ones can join them.
            for (int j = 0; j < segments.Count; j++) {
                segment = segments[j];
                List<SegmentVisual> alreadyCheckedSegments = new List<SegmentVisual>();
                bool foundConflictingOverlap = false;
                SegmentVisual checkedSegment = null;
                for (int l = 0; l < segments.Count && !foundConflictingOverlap; l++) {
                    if (l != j) {
                        checkedSegment = segments[l];
                        // A segment is in conflict when two of the segments it overlaps
                        // horizontally do not overlap each other. This marks a segment that spans
                        // several columns.
                        if (VisualHelper.GetOverlappingRatio(segment.Bounds, checkedSegment.Bounds, false) > 0) {
                            foreach (SegmentVisual alreadyCheckedSegment in alreadyCheckedSegments) {
                                // The first overlapping segment is only recorded. Conflicts are
                                // detected from the second one on.
                                if (!(VisualHelper.GetOverlappingRatio(checkedSegment.Bounds, alreadyCheckedSegment.Bounds, false) > 0)) {
                                    foundConflictingOverlap = true;
                                    break;
                                }
                            }
                            alreadyCheckedSegments.Add(checkedSegment);
                        }
                    }
                }
                // Spanning segments are deferred until all columns exist, and then added to every
                // column they overlap.
                if (foundConflictingOverlap) {
                    overlappedSegments.Add(segment);
                    continue;
                }

                int numberOfOverlaps = 0;
                foreach (TableColumnVisual visual in columns) {
                    if (VisualHelper.GetOverlappingRatio(visual.Bounds, segment.Bounds, false) > 0) {
                        numberOfOverlaps++;
                        column = visual;
                    }
                }

                // The switch uses the last overlapping column found. This only matters for case 1,
                // where there is exactly one.
                switch (numberOfOverlaps) {
                case 1:
                    // Only the horizontal extent grows. Top and bottom stay at the table bounds
                    // set when the column was created.
                    column.Bounds = new Rectangle(Math.Min(column.Bounds.Left, segment.Bounds.Left), column.Bounds.Top, Math.Max(column.Bounds.Right, segment.Bounds.Right), column.Bounds.Bottom);
                    // A segment is filed under the index of its table line, so column lines stay
                    // aligned with tableVisual.Lines.
                    column.Lines[segmentLineBySegment[segment]].Children.Add(segment);
                    break;
                case 0:
                    // A column holds one SegmentLineVisual per table line, so every column can be
                    // indexed by any table line index.
                    columns.Add(column = new TableColumnVisual(new Rectangle(segment.Bounds.Left, tableTop, segment.Bounds.Right, tableBottom), tableVisual.Lines.Count));
                    for (int index = 0; index < column.Lines.Count; index++) {
                        column.Lines[index] = new SegmentLineVisual();
                    }
                    column.Lines[segmentLineBySegment[segment]].Children.Add(segment);
                    break;
                // A segment that overlaps two or more columns without a conflict among the
                // segments is not added to any column.
                default:
                    break;
                }
            }
            // Deferred segments may be added to several columns. The same segment object then
            // appears in more than one column line.
            foreach (SegmentVisual segment2 in overlappedSegments) {
                foreach (TableColumnVisual visual in columns)
                    if (VisualHelper.GetOverlappingRatio(visual.Bounds, segment2.Bounds, false) > 0)
                        visual.Lines[segmentLineBySegment[segment2]].Children.Add(segment2);
            }
        }

        /// <summary>
        /// Merges thin columns that overlap with given column and columns between merged columns.
        /// </summary>
        private static void MergeColumns(TableVisual tableVisual, IList<TableColumnVisual> columns) {
            int indexOfColumnBetween;
            int numberOfThinLinesInPreviousColumn = 0;
            int numberOfThinLinesInCurrentColumn = 0;
            List<TableColumnVisual> columnsCopy = null;

            bool repeatCycle = true;

            // First merge thin columns.
            while (repeatCycle) {
                // Create sorted list of columns.
                repeatCycle = false;                
                // Columns are visited in ascending order of the number of lines they occupy, so
                // the sparsest columns are considered first.
                columnsCopy = new List<TableColumnVisual>(columns);
                columnsCopy.Sort(delegate(TableColumnVisual a, TableColumnVisual b) {
                    // The comparer reads counts from the live list through IndexOf. It stays
                    // consistent because columns is not changed while sorting.
                    return TableBuilder.GetNumberOfRowChanges(columns, columns.IndexOf(a)).CompareTo(TableBuilder.GetNumberOfRowChanges(columns, columns.IndexOf(b)));
                });
                
                for (int j = 0; j < columnsCopy.Count; j++) {

                    // If a column has more than the half of lines as table, do not merge it.
                    if (((double)TableBuilder.GetNumberOfRowChanges(columns, columns.IndexOf(columnsCopy[j]))) / tableVisual.Lines.Count > 0.5)
                        break;

                    indexOfColumnBetween = columns.IndexOf(columnsCopy[j]);

                    // A missing neighbour counts as filling every table line. Despite its name,
                    // the second count belongs to the right neighbour, not to the current column.
                    numberOfThinLinesInPreviousColumn = indexOfColumnBetween > 0 ? TableBuilder.GetNumberOfRowChanges(columns, indexOfColumnBetween - 1) : tableVisual.Lines.Count;
                    numberOfThinLinesInCurrentColumn = indexOfColumnBetween < columns.Count - 1 ? TableBuilder.GetNumberOfRowChanges(columns, indexOfColumnBetween + 1) : tableVisual.Lines.Count;

                    // The column is merged into its left neighbour when only the left one accepts
                    // it, or when the left neighbour fills more than twice as many lines as the
                    // right one. If the right count is zero, the ratio is infinite and also
                    // passes.
                    if (TableBuilder.ShouldMergeColumns(tableVisual, columns, indexOfColumnBetween - 1, indexOfColumnBetween) &&
                        (!TableBuilder.ShouldMergeColumns(tableVisual, columns, indexOfColumnBetween + 1, indexOfColumnBetween) ||
                        !((((double)numberOfThinLinesInPreviousColumn) / numberOfThinLinesInCurrentColumn) <= 2))) {
                        // Removing a column shifts indexes and invalidates columnsCopy, so the
                        // scan restarts from the beginning.
                        TableBuilder.MergeColumns(columns, indexOfColumnBetween - 1, indexOfColumnBetween);
                        // Set flag to start again, even though already done for all columns.
                        // This is done because there is a chance that there are columns that can be merged,
                        // but were ignored before since there were no columns that would be between them.
                        repeatCycle = true;
                        break;
                    }
                    else if (TableBuilder.ShouldMergeColumns(tableVisual, columns, indexOfColumnBetween + 1, indexOfColumnBetween) &&
                        (!TableBuilder.ShouldMergeColumns(tableVisual, columns, indexOfColumnBetween - 1, indexOfColumnBetween) ||
                        !((((double)numberOfThinLinesInCurrentColumn) / numberOfThinLinesInPreviousColumn) <= 2))) {
                        TableBuilder.MergeColumns(columns, indexOfColumnBetween, indexOfColumnBetween + 1);
                        // Set flag to start again, even though already done for all columns.
                        // This is done because there is a chance that there are columns that can be merged,
                        // but were ignored before since there were no columns that would be between them.
                        repeatCycle = true;
                        break;
                    }
                }
            }

            repeatCycle = true;

            // Merge the missed columns in between.
            while (repeatCycle) {
                // Create sorted list of columns.
                repeatCycle = false;
                columnsCopy = new List<TableColumnVisual>(columns);
                columnsCopy.Sort(delegate(TableColumnVisual a, TableColumnVisual b) {
                    return TableBuilder.GetNumberOfRowChanges(columns, columns.IndexOf(a)).CompareTo(TableBuilder.GetNumberOfRowChanges(columns, columns.IndexOf(b)));
                });

                for (int j = 0; j < columnsCopy.Count; j++) {
                    
                    // If a column has more than the half of lines as table, do not merge it.
                    if (((double)TableBuilder.GetNumberOfRowChanges(columns, columns.IndexOf(columnsCopy[j]))) / tableVisual.Lines.Count > 0.5)
                        break;

                    indexOfColumnBetween = columns.IndexOf(columnsCopy[j]);

                    // A column that both neighbours accept is a spanning part. Its segments are
                    // copied into both neighbours and the column is removed.
                    if (TableBuilder.ShouldMergeColumns(tableVisual, columns, indexOfColumnBetween - 1, indexOfColumnBetween) &&
                        TableBuilder.ShouldMergeColumns(tableVisual, columns, indexOfColumnBetween + 1, indexOfColumnBetween)) {
                        // The neighbours' bounds are left unchanged. ExtendColumns later closes
                        // the gap the removed column leaves.
                        TableBuilder.MergeColumns(columns, indexOfColumnBetween - 1, indexOfColumnBetween, indexOfColumnBetween + 1);
                        // Set flag to start again, even though already done for all columns.
                        // This is done because there is a chance that there are columns that can be merged,
                        // but were ignored before since there were no columns that would be between them.
                        repeatCycle = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Extends columns by using borders.
        /// </summary>
        private static void ExtendColumns(PageVisual pageVisual, TableVisual tableVisual, IList<TableColumnVisual> columns, IEnumerable<BorderLineVisual> borders) {
            TableColumnVisual firstColumn = null;
            TableColumnVisual secondColumn = null;
            // Columns are expected sorted by left side, so the neighbours j and j + 1 are adjacent
            // on the page.
            double distance;
            Rectangle tableBounds = tableVisual.Bounds;
            double pageContentAreaLeft = tableBounds.Left;
            // These start at the table sides. A single column skips the loop and keeps its own
            // bounds.
            double pageContentAreaRight = tableBounds.Right;

            // Extend columns so that each column ends where the next one starts.
            for (int j = 0; j < columns.Count - 1; j++) {
                firstColumn = columns[j];
                secondColumn = columns[j + 1];

                distance = 0;

                // Columns are divided at the longest vertical border between them,
                // or halfway between them when there is no such border.
                if (TableBuilder.GetNearestVerticalBorders(tableVisual, firstColumn.Bounds.Right, secondColumn.Bounds.Left, borders, out distance) <= 0) {
                    // Halfway between two columns.
                    distance = (secondColumn.Bounds.Left + firstColumn.Bounds.Right) / 2;
                }

                // The first column starts at a vertical border between the page side and the column,
                // or at the column side.
                if (j == 0) {
                    // This looks for a border between the page's left side and the first column.
                    // Without one, the column starts at its own left side, but never left of the
                    // page.
                    if (TableBuilder.GetNearestVerticalBorders(tableVisual, pageVisual.Bounds.Left, firstColumn.Bounds.Left, borders, out pageContentAreaLeft) <= 0) {
                        pageContentAreaLeft = Math.Max(firstColumn.Bounds.Left, pageVisual.Bounds.Left);
                    }
                }

                // The last column ends at a vertical border between the column and the page side,
                // or at the column side.
                if (j == columns.Count - 2) {
                    // With a single pair (two columns), this runs in the same pass as the
                    // first-column branch.
                    if (TableBuilder.GetNearestVerticalBorders(tableVisual, secondColumn.Bounds.Right, pageVisual.Bounds.Right, borders, out pageContentAreaRight) <= 0) {
                        pageContentAreaRight = Math.Min(secondColumn.Bounds.Right, pageVisual.Bounds.Right);
                    }
                }

                // Extend the first column to the dividing line.
                firstColumn.Bounds = new Rectangle(j == 0 ? pageContentAreaLeft : firstColumn.Bounds.Left,
                    firstColumn.Bounds.Top, distance,
                    firstColumn.Bounds.Bottom);
                // Extend the second column from the dividing line.
                secondColumn.Bounds = new Rectangle(distance,
                    secondColumn.Bounds.Top,
                    j == columns.Count - 2 ? pageContentAreaRight : secondColumn.Bounds.Right,
                    secondColumn.Bounds.Bottom);
            }
            
            // The table now spans from the first column's new left side to the last column's new
            // right side. Top and bottom are still the earlier values.
            tableVisual.Bounds = Rectangle.Union(VisualHelper.SelectBounds(columns));
        }
        
        /// <summary>
        /// Gets the most valued vertical borders and returns its center X.
        /// </summary>
        /// <returns>Number of borders.</returns>
        private static int GetNearestVerticalBorders(TableVisual tableVisual, double left, double right, IEnumerable<BorderLineVisual> borders, out double nearestCenterX) {
            nearestCenterX = 0;
            int borderCount = 0;
            // The tallest border wins. Ties keep the first border found.
            double maximumBorderHeight = double.MinValue;

            foreach (BorderLineVisual border in borders) {
                if (!border.IsVertical)
                    continue;
                // The border must overlap the table vertically. Touching it at an edge is not
                // enough.
                if (DoubleComparer.Compare(border.Bounds.Top, tableVisual.Bounds.Bottom) >= 0 ||
                    DoubleComparer.Compare(border.Bounds.Bottom, tableVisual.Bounds.Top) <= 0)
                    continue;
                // The whole width of the border must lie inside [left, right]. An inverted range
                // accepts nothing.
                if (DoubleComparer.Compare(border.Bounds.Left, left) >= 0 &&
                    DoubleComparer.Compare(border.Bounds.Left, right) <= 0 &&
                    DoubleComparer.Compare(border.Bounds.Right, left) >= 0 &&
                    DoubleComparer.Compare(border.Bounds.Right, right) <= 0) {
                    if (border.Bounds.Height > maximumBorderHeight) {
                        maximumBorderHeight = border.Bounds.Height;
                        nearestCenterX = border.Bounds.CenterX;
                    }
                    borderCount++;
                }
            }

            // When the count is 0, nearestCenterX stays 0. Callers must check the count before
            // using it.
            return borderCount;
        }

        /// <summary>
        /// Gets number of segment lines in which column is contained at least once.
        /// </summary>
        private static int GetNumberOfRowChanges(IList<TableColumnVisual> columns, int columnIndex) {
            int i, numberOfLines = 0;
            TableColumnVisual currentColumn = columns[columnIndex];
            SegmentLineVisual lineOfCurrentColumn, lineOfPreviousColumn;
            lineOfCurrentColumn = null;
            lineOfPreviousColumn = null;

            // It iterates through all lines of the table,
            // where line of the table contains segments that are in the same row.
            for (i = 0; i < currentColumn.Lines.Count; i++) {
                lineOfCurrentColumn = currentColumn.Lines[i];
                lineOfPreviousColumn = columnIndex > 0 ? columns[columnIndex - 1].Lines[i] : null;

                // If line of current column contains some segments,
                // it is checked wheter a segment in line of previous column is the same.
                // If they are not, then number of row counts is increased.
                if (lineOfCurrentColumn != null && lineOfCurrentColumn.Children.Count > 0) {
                    // A line whose first segment is the same object as the left neighbour's first
                    // segment belongs to a segment spanning both columns, so it is not counted.
                    if (lineOfPreviousColumn == null || lineOfPreviousColumn.Children.Count == 0 || lineOfPreviousColumn.Children[0] != lineOfCurrentColumn.Children[0])
                        numberOfLines++;
                }
            }
            return numberOfLines;
        }
        
        /// <summary>
        /// Gets whether two columns should be merged.
        /// Columns must not contain different segments in the same line. Columns whose lines
        /// do not interleave are merged, otherwise the gaps between lines of both columns
        /// must not vary much more than the gaps between lines of the first column.
        /// </summary>
        /// <returns>Whether columns should be merged.</returns>
        private static bool ShouldMergeColumns(TableVisual tableVisual, IList<TableColumnVisual> columns, int indexOfFirstColumn, int indexOfSecondColumn) {
            // Out-of-range indexes return false, so callers can pass index - 1 or index + 1
            // without checking.
            if (indexOfFirstColumn < 0 || indexOfFirstColumn >= columns.Count)
                return false;
            if (indexOfSecondColumn < 0 || indexOfSecondColumn >= columns.Count)
                return false;
            int i;
            SegmentLineVisual lineOfTable, lineOfFirstColumn, lineOfFirstColumnPrev, lineOfSecondColumn, lineOfBothColumnsPrev;
            TableColumnVisual firstColumn = columns[indexOfFirstColumn];
            TableColumnVisual secondColumn = columns[indexOfSecondColumn];
            int numberOfLinesOfFirstColumn = firstColumn.Lines.Count;
            int numberOfLinesOfSecondColumn = secondColumn.Lines.Count;
            // Columns built in GetColumns always have as many lines as the table. This guard only
            // protects other callers.
            if (numberOfLinesOfFirstColumn != numberOfLinesOfSecondColumn)
                return false;
            lineOfTable = null;
            lineOfFirstColumn = null;
            lineOfSecondColumn = null;
            lineOfFirstColumnPrev = null;
            lineOfBothColumnsPrev = null;
            bool isFirstColumnLineNotEmpty = false;
            bool isSecondColumnLineNotEmpty = false;
            List<double> firstColumnGapHeights = new List<double>();
            List<double> bothColumnsGapHeights = new List<double>();
            // The first line of the first column starts at the line count as a sentinel, and the
            // last line of the second column starts at -1. An empty first column therefore always
            // leads to a merge.
            int numberOfFirstLineOfTableFromWhichToCheck = numberOfLinesOfFirstColumn;
            // Last line of the table of the second column.
            int numberOfLastLineOfTableFromWhichToCheck = -1;
            for (i = 0; i < firstColumn.Lines.Count; i++) {
                lineOfTable = tableVisual.Lines[i];
                lineOfFirstColumn = firstColumn.Lines[i];
                isFirstColumnLineNotEmpty = lineOfFirstColumn != null && lineOfFirstColumn.Children.Count > 0;
                lineOfSecondColumn = secondColumn.Lines[i];
                isSecondColumnLineNotEmpty = lineOfSecondColumn != null && lineOfSecondColumn.Children.Count > 0;

                // Different segments in the same line mean the two columns hold separate cells
                // side by side, so they are never merged.
                if (isFirstColumnLineNotEmpty && isSecondColumnLineNotEmpty && lineOfFirstColumn.Children[0] != lineOfSecondColumn.Children[0])
                    return false;

                if (isFirstColumnLineNotEmpty || isSecondColumnLineNotEmpty) {
                    if (isFirstColumnLineNotEmpty) {
                        if (i < numberOfFirstLineOfTableFromWhichToCheck)
                            numberOfFirstLineOfTableFromWhichToCheck = i;
                        
                        if (lineOfFirstColumnPrev != null)
                            firstColumnGapHeights.Add(lineOfTable.Bounds.Top > lineOfFirstColumnPrev.Bounds.Bottom ? (lineOfTable.Bounds.Top - lineOfFirstColumnPrev.Bounds.Bottom) : 0);
                        lineOfFirstColumnPrev = lineOfTable;
                    }

                    if (isSecondColumnLineNotEmpty && i > numberOfLastLineOfTableFromWhichToCheck)
                        numberOfLastLineOfTableFromWhichToCheck = i;

                    if (lineOfBothColumnsPrev != null) {
                        // Gaps for both columns are taken over lines where either column has
                        // content.
                        bothColumnsGapHeights.Add(lineOfTable.Bounds.Top > lineOfBothColumnsPrev.Bounds.Bottom ? (lineOfTable.Bounds.Top - lineOfBothColumnsPrev.Bounds.Bottom) : 0);
                    }
                    lineOfBothColumnsPrev = lineOfTable;
                }
            }

            // Merge when all lines of the second column are above the lines of the first column.
            if (numberOfLastLineOfTableFromWhichToCheck < numberOfFirstLineOfTableFromWhichToCheck)
                return true;
            
            // With fewer than two non-empty lines in the first column, its gap list is empty and
            // the deviation is NaN. All comparisons below then fail, and the method returns false.
            double standardDeviationWithinFirstColumn = TableBuilder.GetStandardDeviation(firstColumnGapHeights);
            double standardDeviationWithinBothColumns = TableBuilder.GetStandardDeviation(bothColumnsGapHeights);

            // 1 mm in points.
            double tolerance = 2.834645669291339;
            // If the first column's spacing is nearly regular, the combined spacing must be too.
            if (standardDeviationWithinFirstColumn < tolerance)
                return standardDeviationWithinBothColumns < tolerance;

            // Otherwise the combined spacing may vary at most 1.5 times as much. For example,
            // deviations of 4 and 5.5 give a ratio of about 1.38, which merges.
            return standardDeviationWithinBothColumns / standardDeviationWithinFirstColumn < 1.5;
        }

        /// <summary>
        /// Merges the column between into the first column.
        /// </summary>
        private static void MergeColumns(IList<TableColumnVisual> columns, int firstColumn, int columnBetween) {
            TableColumnVisual firstVisual = columns[firstColumn];
            TableColumnVisual visualBetween = columns[columnBetween];

            // Both columns have one line per table line, so line i of each refers to the same
            // table line.
            for (int i = 0; i < firstVisual.Lines.Count; i++) {
                foreach (SegmentVisual segment in visualBetween.Lines[i].Children)
                    firstVisual.Lines[i].Children.Add(segment);
            }
            // The merged column takes the horizontal union of both columns. The vertical extent
            // stays that of the first column.
            firstVisual.Bounds = new Rectangle(
                Math.Min(firstVisual.Bounds.Left, visualBetween.Bounds.Left),
                firstVisual.Bounds.Top,
                Math.Max(firstVisual.Bounds.Right, visualBetween.Bounds.Right),
                firstVisual.Bounds.Bottom);
            // The removal shifts every later index down by one. Callers must not reuse indexes
            // taken before the call.
            columns.RemoveAt(columnBetween);
        }

        /// <summary>
        /// Merges the column between into both the first and the second column.
        /// </summary>
        private static void MergeColumns(IList<TableColumnVisual> columns, int firstColumn, int columnBetween, int secondColumn) {
            TableColumnVisual visualFirst = columns[firstColumn];
            TableColumnVisual visualBetween = columns[columnBetween];
            TableColumnVisual visualSecond = columns[secondColumn];

            for (int i = 0; i < visualFirst.Lines.Count; i++) {
                foreach (SegmentVisual segment in visualBetween.Lines[i].Children) {
                    // The same segment objects are added to both neighbours. GetNumberOfRowChanges
                    // and ShouldMergeColumns then treat those lines as shared.
                    visualFirst.Lines[i].Children.Add(segment);
                    visualSecond.Lines[i].Children.Add(segment);
                }
            }
            // Only the middle column is removed. Since it sits between the other two, only
            // secondColumn's index shifts.
            columns.RemoveAt(columnBetween);
        }

        /// <summary>
        /// Builds segment blocks from segment lines.
        /// </summary>
        private static IEnumerable<SegmentBlockVisual> BuildBlocks(TableVisual tableVisual, IEnumerable<BorderLineVisual> borders) {
            List<SegmentVisual> segments = new List<SegmentVisual>();
            // The dictionary of segment visuals as keys and segment lines as values that is used
            // for determining whether two segments belong to the same segment line.
            Dictionary<SegmentVisual, SegmentLineVisual> segmentLineBySegment = new Dictionary<SegmentVisual, SegmentLineVisual>();

            // Create the dictionary.
            int currIndex = 0;
            foreach (SegmentLineVisual segmentLine in tableVisual.Lines) {
                foreach (SegmentVisual segment in segmentLine.Children) {
                    segments.Add(segment);
                    // A segment must not appear twice across table lines, or Add throws.
                    segmentLineBySegment.Add(segment, segmentLine);
                    // Index is renumbered across the whole table for the distance matrix lookup.
                    // The numbering set in GetSegments is overwritten.
                    segment.Index = currIndex++;
                }
            }

            int segmentsCount = segments.Count;

            // If there is only one segment, just use it as segment block.
            if (segmentsCount == 1) {
                SegmentBlockVisual result = new SegmentBlockVisual();
                result.Children.Add(segments[0]);
                result.Bounds = result.ChildrenBounds;
                yield return result;
                yield break;
            }
            else if (segmentsCount == 0) {
                yield break;
            }

            // The clustering cut-off comes from the line spacing, so segments join a block only
            // across small vertical gaps.
            double maxDistance = TableBuilder.GetMinimalLineDistance(tableVisual.Lines);
            
            // Create distance matrix, separated segments have infinite distance.
            DistanceMatrix segmentDistance = new DistanceMatrix(segments.Count);
            for (int j = 0; j < segments.Count - 1; j++) {
                for (int l = j + 1; l < segments.Count; l++) {
                    // Only j < l is filled, matching the order used in GetSegments.
                    segmentDistance[j, l] = TableBuilder.GetSegmentDistance(segments[j], segments[l], segmentLineBySegment, borders);
                }
            }
            ClusterVisual root = ClusteringAlgorithm<SegmentVisual>.Action(delegate(SegmentVisual source0, SegmentVisual source1) {return segmentDistance[source0.Index, source1.Index];}, segments);

            Queue<ClusterVisual> processQueue = new Queue<ClusterVisual>();
            processQueue.Enqueue(root);
            ClusterVisual forest;
            while (processQueue.Count > 0) {
                forest = processQueue.Dequeue();
                // Blocks are produced breadth-first. BuildRows sorts them again before use.
                if (forest.Level > maxDistance) {
                    foreach (ClusterVisual child in forest.Children) {
                        processQueue.Enqueue(child);
                    }
                    continue;
                }
                SegmentBlockVisual blockVisual = new SegmentBlockVisual();
                foreach (SegmentVisual segment in forest.GetItems<SegmentVisual>()) {
                    blockVisual.Children.Add(segment);
                }
                blockVisual.Bounds = blockVisual.ChildrenBounds;
                yield return blockVisual;
            }
        }

        /// <summary>
        /// Builds columns by using visual line segments.
        /// </summary>
        private static IEnumerable<TableColumnVisual> BuildColumns(PageVisual pageVisual, TableVisual tableVisual, IEnumerable<BorderLineVisual> borders) {
            List<SegmentVisual> segments = new List<SegmentVisual>();
            // The dictionary of segment visuals as keys and indexes of segment lines as values that is used
            // for determining whether two segments belong to the same segment line.
            Dictionary<SegmentVisual, int> lineBySegment = new Dictionary<SegmentVisual, int>();
            SegmentLineVisual line = null;
            SegmentVisual visual = null;

            // Create the dictionary.
            for (int i = 0; i < tableVisual.Lines.Count; i++) {
                line = tableVisual.Lines[i];
                for (int j = 0; j < line.Children.Count; j++) {
                    // Segments are listed with the index of their table line. Column lines are
                    // filed under this index.
                    segments.Add(visual = line.Children[j]);
                    lineBySegment.Add(visual, i);
                }
            }

            // Sort segments by width and then by left side.
            segments.Sort((a, b) => {
                int result = 0;
                if ((result = DoubleComparer.Compare(a.Bounds.Width, b.Bounds.Width)) == 0)
                    return DoubleComparer.Compare(a.Bounds.Left, b.Bounds.Left);
                return result;
            });
            List<TableColumnVisual> result2 = new List<TableColumnVisual>();

            TableBuilder.GetColumns(tableVisual, result2, segments, lineBySegment);

            // MergeColumns and ExtendColumns rely on the columns being in left-to-right order.
            result2.Sort((a, b) => DoubleComparer.Compare(a.Bounds.Left, b.Bounds.Left));

            TableBuilder.MergeColumns(tableVisual, result2);
            
            TableBuilder.ExtendColumns(pageVisual, tableVisual, result2, borders);
            
            foreach (TableColumnVisual column in result2)
                yield return column;
        }

        /// <summary>
        /// Builds rows by using visual segment blocks.
        /// </summary>
        private static IEnumerable<TableRowVisual> BuildRows(PageVisual pageVisual, TableVisual tableVisual,
            IEnumerable<BorderLineVisual> borders, IList<SegmentLineVisual> segmentLines) {

            // Build blocks of the table.
            foreach (SegmentBlockVisual block in TableBuilder.BuildBlocks(tableVisual, borders)) {
                // Blocks are appended to tableVisual.Blocks. GetRows and BuildCells read them from
                // there.
                if (block != null)
                    tableVisual.Blocks.Add(block);
            }

            List<TableRowVisual> result = new List<TableRowVisual>();
            
            // Sort blocks by height and by top side if their height are equal.
            List<SegmentBlockVisual> blocks = new List<SegmentBlockVisual>(tableVisual.Blocks);
            // Shortest blocks come first, so single-line blocks define the rows and taller blocks
            // join them. Ties go top to bottom.
            blocks.Sort((a, b) => {
                int result2 = 0;
                if ((result2 = DoubleComparer.Compare(a.Bounds.Height, b.Bounds.Height)) == 0)
                    return DoubleComparer.Compare(a.Bounds.Top, b.Bounds.Top);
                return result2;
            });

            TableBuilder.GetRows(tableVisual, result, blocks);

            // Sort rows by top side.
            result.Sort((a, b) => DoubleComparer.Compare(a.Bounds.Top, b.Bounds.Top));

            // FixRows compares neighbouring rows, so it needs rows sorted by top.
            TableBuilder.FixRows(tableVisual, result);

            // ExtendRows also sets the final column and table bounds.
            TableBuilder.ExtendRows(pageVisual, tableVisual, result, borders, segmentLines);
            
            foreach (TableRowVisual row in result) {
                yield return row;
            }
        }

        /// <summary>
        /// Builds rows from segment blocks.
        /// </summary>
        private static void GetRows(TableVisual tableVisual, List<TableRowVisual> rows, IList<SegmentBlockVisual> blocks) {
            SegmentBlockVisual block;
            TableRowVisual row = null;
            block = null;
            Rectangle tableBounds = tableVisual.Bounds;
            double rowLeft = tableBounds.Left;
            double rowRight = tableBounds.Right;
            Dictionary<SegmentBlockVisual, List<int>> columnsWithWhichBlockOverlaps = new Dictionary<SegmentBlockVisual, List<int>>();
            List<SegmentBlockVisual> overlappedSegmentBlocks = new List<SegmentBlockVisual>();

            for (int blockIndex = 0; blockIndex < blocks.Count; blockIndex++) {
                block = blocks[blockIndex];
                columnsWithWhichBlockOverlaps.Add(block, new List<int>());
                for (int j = 0; j < tableVisual.Columns.Count; j++) {
                    // A block is placed in every column that covers more than 20 percent of it
                    // horizontally.
                    if (VisualHelper.GetOverlappingRatio(block.Bounds, tableVisual.Columns[j].Bounds, false) > 0.2)
                        columnsWithWhichBlockOverlaps[block].Add(j);
                }

                // Blocks that vertically overlap the block.
                List<SegmentBlockVisual> overlappingSegmentBlocks = new List<SegmentBlockVisual>();
                for (int k = 0; k < blocks.Count; k++) {
                    // Vertical overlap above 10 percent counts as sharing a row.
                    if (k != blockIndex && VisualHelper.GetOverlappingRatio(block.Bounds, blocks[k].Bounds, true) > 0.1)
                        overlappingSegmentBlocks.Add(blocks[k]);
                }

                // The block is in conflict when two blocks that overlap it do not overlap each other.
                bool foundConflictingOverlap = false;
                SegmentBlockVisual checkedSegmentBlock = null;
                for (int k = 0; k < blocks.Count; k++) {
                    if (k != blockIndex) {
                        checkedSegmentBlock = blocks[k];
                        // This repeats the vertical overlap test on purpose. A conflict means two
                        // blocks overlapping this block do not overlap each other, so the block
                        // spans several rows.
                        if (VisualHelper.GetOverlappingRatio(block.Bounds, checkedSegmentBlock.Bounds, true) > 0.1) {
                            foreach (SegmentBlockVisual overlappingSegmentBlock in overlappingSegmentBlocks) {
                                if (!(VisualHelper.GetOverlappingRatio(checkedSegmentBlock.Bounds, overlappingSegmentBlock.Bounds, true) > 0.1)) {
                                    foundConflictingOverlap = true;
                                    break;
                                }
                            }
                            if (foundConflictingOverlap) {
                                break;
                            }
                        }
                    }
                }
                // Spanning blocks are deferred and later added to every row they overlap.
                if (foundConflictingOverlap) {
                    overlappedSegmentBlocks.Add(block);
                    continue;
                }
                
                int numberOfOverlaps = 0;
                foreach (TableRowVisual visual in rows) {
                    if (VisualHelper.GetOverlappingRatio(visual.Bounds, block.Bounds, true) > 0.1) {
                        numberOfOverlaps++;
                        row = visual;
                    }
                }
                
                switch (numberOfOverlaps) {
                case 1:
                    // Only the vertical extent grows. The horizontal extent stays at the table
                    // sides.
                    row.Bounds = new Rectangle(row.Bounds.Left, Math.Min(row.Bounds.Top, block.Bounds.Top),
                        row.Bounds.Right, Math.Max(row.Bounds.Bottom, block.Bounds.Bottom));
                    foreach (int columnIndex in columnsWithWhichBlockOverlaps[block]) {
                        // A later block in the same column overwrites an earlier one in this row.
                        row.Blocks[columnIndex] = block;
                    }
                    break;
                case 0:
                    // The row holds one slot per column. Slots with no block stay null.
                    rows.Add(row = new TableRowVisual(new Rectangle(rowLeft, block.Bounds.Top, rowRight, block.Bounds.Bottom), tableVisual.Columns.Count));
                    foreach (int columnIndex in columnsWithWhichBlockOverlaps[block]) {
                        row.Blocks[columnIndex] = block;
                    }
                    break;
                // A block overlapping two or more rows without a conflict is not added to any row.
                default:
                    break;
                }
            }
            foreach (SegmentBlockVisual block2 in overlappedSegmentBlocks) {
                foreach (TableRowVisual visual in rows) {
                    if (VisualHelper.GetOverlappingRatio(visual.Bounds, block2.Bounds, true) > 0.1) {
                        foreach (int columnIndex in columnsWithWhichBlockOverlaps[block2]) {
                            // A deferred block may occupy slots in several rows, and it overwrites
                            // whatever those slots held.
                            visual.Blocks[columnIndex] = block2;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Merges sparse rows into their neighbouring rows when those are similar.
        /// </summary>
        private static void FixRows(TableVisual tableVisual, IList<TableRowVisual> rows) {
            int numberOfBlocksInPreviousRow = 0;
            int numberOfBlocksInNextRow = 0;
            // Rows are sorted by top, so i - 1 and i + 1 are the vertical neighbours.
            for (int i = 0; i < rows.Count; i++) {
                // Merge only a row with blocks in less than the half of columns,
                // whose blocks agree with blocks of the previous and next rows.
                if (((double)GetNumberOfBlocksInRow(rows[i])) / tableVisual.Columns.Count < 0.5 &&
                    TableBuilder.AreRowsConsideredWhileMerging(rows, i - 1, i) && TableBuilder.AreRowsConsideredWhileMerging(rows, i, i + 1)) {
                    // Both neighbours exist here, because the range checks above passed.
                    numberOfBlocksInPreviousRow = GetNumberOfBlocksInRow(rows[i - 1]);
                    numberOfBlocksInNextRow = GetNumberOfBlocksInRow(rows[i + 1]);

                    // Previous and next rows must have blocks in at least the half of columns.
                    if (((double)numberOfBlocksInPreviousRow) / tableVisual.Columns.Count >= 0.5 &&
                        ((double)numberOfBlocksInNextRow) / tableVisual.Columns.Count >= 0.5) {
                        // Number of blocks in previous and next rows must be similar.
                        double numberOfBlocksInPreviousRowComparedToInNext = ((double)numberOfBlocksInPreviousRow) / numberOfBlocksInNextRow;
                        // The ratio must lie strictly between 3/4 and 4/3. For example, 3 blocks
                        // against 4 gives exactly 0.75 and does not merge.
                        if (numberOfBlocksInPreviousRowComparedToInNext > 0.75 && numberOfBlocksInPreviousRowComparedToInNext < 1.3333333333333333) { // = 4/3
                            // Number of distinct blocks in previous and next rows must be similar.
                            double distinctBlocksOfPreviousRowComparedToNext = ((double)GetNumberOfDistinctBlocksInRow(rows[i - 1])) / GetNumberOfDistinctBlocksInRow(rows[i + 1]);
                            if (distinctBlocksOfPreviousRowComparedToNext > 0.75 && distinctBlocksOfPreviousRowComparedToNext < 1.3333333333333333) { // = 4/3
                                TableBuilder.MergeRows(rows, i - 1, i, i + 1);
                                // MergeRows removes row i, so the former next row moves to i. The
                                // decrement makes the loop check index i again.
                                i--;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Extends rows by using borders and other rows.
        /// </summary>
        private static void ExtendRows(PageVisual pageVisual, TableVisual tableVisual,
            IList<TableRowVisual> rows, IEnumerable<BorderLineVisual> borders, IList<SegmentLineVisual> segmentLines) {
            TableRowVisual firstRow = null;
            TableRowVisual secondRow = null;
            Rectangle tableBounds = tableVisual.Bounds;
            double tableTop = tableBounds.Top, tableBottom = tableBounds.Bottom;
            // If there is a segment line above the first line of the table, the table may start halfway
            // between that segment line and the table. Else, it may start at the top of the page.
            int tableFirstLineIndex = tableVisual.Lines[0].Index;
            int tableLastLineIndex = tableVisual.Lines[tableVisual.Lines.Count - 1].Index;
            // The table may extend up to halfway to the previous page line, or to the page top
            // when there is none. For example, a table starting at 200 after a line ending at 180
            // may grow up to 190.
            double gapTop = tableFirstLineIndex > 0 ? (segmentLines[tableFirstLineIndex].Bounds.Top + segmentLines[tableFirstLineIndex - 1].Bounds.Bottom) / 2 : pageVisual.Bounds.Top;
            double gapBottom = tableLastLineIndex < segmentLines.Count - 1 ? (segmentLines[tableLastLineIndex].Bounds.Bottom + segmentLines[tableLastLineIndex + 1].Bounds.Top) / 2 : pageVisual.Bounds.Bottom;
            double distance;
            // With a single row the loop does not run. tableTop and tableBottom then keep the
            // table bounds, and the row keeps its bounds.
            for (int i = 0; i < rows.Count - 1; i++) {
                firstRow = rows[i];
                secondRow = rows[i + 1];

                distance = 0;

                // Rows are divided at the longest horizontal border between them,
                // or halfway between them when there is no such border.
                if (TableBuilder.GetNearestHorizontalBorders(tableVisual, firstRow.Bounds.Bottom, secondRow.Bounds.Top, borders, out distance) <= 0) {
                    // Halfway between two rows.
                    distance = (secondRow.Bounds.Top + firstRow.Bounds.Bottom) / 2;
                }

                // The first row starts at a horizontal border above it,
                // or at the row top.
                if (i == 0) {
                    // The first row starts at a border between gapTop and its top. Without one, it
                    // starts at its own top, but never above gapTop.
                    if (TableBuilder.GetNearestHorizontalBorders(tableVisual, gapTop, firstRow.Bounds.Top, borders, out tableTop) <= 0)
                        tableTop = Math.Max(firstRow.Bounds.Top, gapTop);
                }

                // The last row ends at a horizontal border below it,
                // or at the row bottom.
                if (i == rows.Count - 2) {
                    if (TableBuilder.GetNearestHorizontalBorders(tableVisual, secondRow.Bounds.Bottom, gapBottom, borders, out tableBottom) <= 0)
                        tableBottom = Math.Min(secondRow.Bounds.Bottom, gapBottom);
                }

                // Extend the first row to the dividing line.
                firstRow.Bounds = new Rectangle(firstRow.Bounds.Left,
                    i == 0 ? tableTop : firstRow.Bounds.Top,
                    firstRow.Bounds.Right, distance);
                // Extend the second row from the dividing line.
                secondRow.Bounds = new Rectangle(secondRow.Bounds.Left,
                    distance,
                    secondRow.Bounds.Right,
                    i == rows.Count - 2 ? tableBottom : secondRow.Bounds.Bottom);
            }
            
            // Finally extend columns by using rows.
            foreach (TableColumnVisual column in tableVisual.Columns)
                column.Bounds = new Rectangle(column.Bounds.Left, tableTop,
                    column.Bounds.Right, tableBottom);

            // Column bounds now decide the final table bounds, which replace the ones set in
            // ExtendColumns.
            tableVisual.Bounds = Rectangle.Union(VisualHelper.SelectBounds(tableVisual.Columns));
        }

        /// <summary>
        /// Gets the most valued horizontal borders and returns its center Y.
        /// </summary>
        /// <returns>Number of borders.</returns>
        private static int GetNearestHorizontalBorders(TableVisual tableVisual, double top, double bottom, IEnumerable<BorderLineVisual> borders, out double nearestCenterY) {
            nearestCenterY = 0;
            int borderCount = 0;
            // The widest border wins. Ties keep the first border found.
            double maximumBorderWidth = double.MinValue;

            foreach (BorderLineVisual border in borders) {
                if (border.IsVertical)
                    continue;
                // The border must overlap the table horizontally. Touching it at an edge is not
                // enough.
                if (DoubleComparer.Compare(border.Bounds.Left, tableVisual.Bounds.Right) >= 0 ||
                    DoubleComparer.Compare(border.Bounds.Right, tableVisual.Bounds.Left) <= 0)
                    continue;
                if (DoubleComparer.Compare(border.Bounds.Top, top) >= 0 &&
                    DoubleComparer.Compare(border.Bounds.Top, bottom) <= 0 &&
                    DoubleComparer.Compare(border.Bounds.Bottom, top) >= 0 &&
                    DoubleComparer.Compare(border.Bounds.Bottom, bottom) <= 0) {
                    if (border.Bounds.Width > maximumBorderWidth) {
                        maximumBorderWidth = border.Bounds.Width;
                        nearestCenterY = border.Bounds.CenterY;
                    }
                    borderCount++;
                }
            }

            // When the count is 0, nearestCenterY stays 0. Callers must check the count before
            // using it.
            return borderCount;
        }
        
        /// <summary>
        /// Gets number of columns in row that have a block.
        /// </summary>
        private static int GetNumberOfBlocksInRow(TableRowVisual tableRowVisual) {
            int result = 0;
            for (int i = 0; i < tableRowVisual.Blocks.Count; i++) {
                // A block spanning several columns is counted once per column here.
                if (tableRowVisual.Blocks[i] != null)
                    result++;
            }
            return result;
        }

        /// <summary>
        /// Gets number of distinct blocks in row.
        /// </summary>
        private static int GetNumberOfDistinctBlocksInRow(TableRowVisual tableRowVisual) {
            List<SegmentBlockVisual> blocksConsideredInTheSum = new List<SegmentBlockVisual>();
            foreach (SegmentBlockVisual block in tableRowVisual.Blocks) {
                // Blocks are compared by reference, so a spanning block counts once.
                if (block != null && !blocksConsideredInTheSum.Contains(block)) {
                    blocksConsideredInTheSum.Add(block);
                }
            }
            return blocksConsideredInTheSum.Count;
        }

        /// <summary>
        /// Gets whether two rows can be merged, that is whether both rows exist,
        /// have the same number of columns and do not hold different blocks in the same column.
        /// </summary>
        /// <returns>Whether rows can be merged.</returns>
        private static bool AreRowsConsideredWhileMerging(IList<TableRowVisual> rows, int indexOfFirstRow, int indexOfSecondRow) {
            if (indexOfFirstRow < 0 || indexOfFirstRow >= rows.Count)
                return false;
            if (indexOfSecondRow < 0 || indexOfSecondRow >= rows.Count)
                return false;
            TableRowVisual firstRow = rows[indexOfFirstRow];
            TableRowVisual secondRow = rows[indexOfSecondRow];
            if (firstRow.Blocks.Count != secondRow.Blocks.Count)
                return false;
            for (int i = 0; i < firstRow.Blocks.Count; i++) {
                // A null slot fits any block. Only different blocks in the same column prevent a
                // merge.
                if (firstRow.Blocks[i] != null && secondRow.Blocks[i] != null && firstRow.Blocks[i] != secondRow.Blocks[i])
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Merges the blocks of the row between into the first and the second row.
        /// </summary>
        private static void MergeRows(IList<TableRowVisual> rows, int firstRow, int rowBetween, int secondRow) {
            TableRowVisual firstRow2 = rows[firstRow];
            TableRowVisual rowBetween2 = rows[rowBetween];
            TableRowVisual secondRow2 = rows[secondRow];

            // Only non-null blocks of the middle row are copied, so the neighbours keep their own
            // blocks in the other columns.
            for (int i = 0; i < firstRow2.Blocks.Count; i++) {
                SegmentBlockVisual block;
                if ((block = rowBetween2.Blocks[i]) != null) {
                    firstRow2.Blocks[i] = block;
                    secondRow2.Blocks[i] = block;
                }
            }
            // The neighbours' bounds are left unchanged. ExtendRows later closes the gap the
            // removed row leaves.
            rows.RemoveAt(rowBetween);
        }

        /// <summary>
        /// Builds cells.
        /// </summary>
        private static void BuildCells(TableVisual tableVisual, IEnumerable<BorderLineVisual> borders) {
            // Sort blocks by top side and by left side if their tops are equal.
            List<SegmentBlockVisual> blocks = new List<SegmentBlockVisual>(tableVisual.Blocks);
            // This order only fixes the order of blocks within each row list before it is sorted
            // by left side below.
            blocks.Sort((a, b) => {
                int result = 0;
                if ((result = DoubleComparer.Compare(a.Bounds.Top, b.Bounds.Top)) == 0)
                    return DoubleComparer.Compare(a.Bounds.Left, b.Bounds.Left);
                return result;
            });
            
            List<List<SegmentBlockVisual>> blocksOrganizedInRows = new List<List<SegmentBlockVisual>>();
            int rowToFillStartsFrom, rowToFillEndsAt, columnToFillStartsFrom, columnToFillEndsAt;
            // Add the same number of list of blocks as there are rows.
            for (int i = 0; i < tableVisual.Children.Count; i++)
            {
                blocksOrganizedInRows.Add(new List<SegmentBlockVisual>());
            }
            // Dictionary containing all blocks together with their
            // row start and end indexes, and column start and end indexes.
            Dictionary<SegmentBlockVisual, TableBuilderBlock> blockWithRowAndColumnSpanInfos = new Dictionary<SegmentBlockVisual, TableBuilderBlock>();
            foreach (SegmentBlockVisual block in blocks) {
                // Both helpers always return true. A block that overlaps no row or column still
                // gets clamped indexes below.
                if (GetRowIndex(tableVisual, block, out rowToFillStartsFrom, out rowToFillEndsAt) && GetColumnIndex(tableVisual, block, out columnToFillStartsFrom, out columnToFillEndsAt)) {
                    // Normalize ranges of rows and columns.
                    rowToFillStartsFrom = NormalizeIndex(rowToFillStartsFrom, 0, tableVisual.Children.Count - 1, "rowToFillStartsFrom");
                    // The end is clamped with the start as its lower bound, so the span is always
                    // at least 1.
                    rowToFillEndsAt = NormalizeIndex(rowToFillEndsAt, rowToFillStartsFrom, tableVisual.Children.Count - 1, "rowToFillEndsAt");
                    columnToFillStartsFrom = NormalizeIndex(columnToFillStartsFrom, 0, tableVisual.Columns.Count - 1, "columnToFillStartsFrom");
                    columnToFillEndsAt = NormalizeIndex(columnToFillEndsAt, columnToFillStartsFrom, tableVisual.Columns.Count - 1, "columnToFillEndsAt");

                    // Group blocks by the row in which they start.
                    blocksOrganizedInRows[rowToFillStartsFrom].Add(block);
                    // A block appears only once in tableVisual.Blocks. A duplicate would make Add
                    // throw.
                    blockWithRowAndColumnSpanInfos.Add(block, new TableBuilderBlock(rowToFillStartsFrom, rowToFillEndsAt, columnToFillStartsFrom, columnToFillEndsAt));
                }
            }
            // Number of rows per column that are still covered by a cell spanning from a row above.
            int[] remainingRowSpans = new int[tableVisual.Columns.Count];
            int currCellWithBlockBeforeIndex;
            TableRowVisual tableRowVisual = null;
            SegmentBlockVisual currBlock;
            for (int i = 0; i < blocksOrganizedInRows.Count; i++) {
                // Cells are added left to right within a row, which the column gap filling below
                // depends on.
                blocksOrganizedInRows[i].Sort(delegate(SegmentBlockVisual a, SegmentBlockVisual b) {
                    int result = 0;
                    if ((result = DoubleComparer.Compare(a.Bounds.Left, b.Bounds.Left)) == 0)
                        return DoubleComparer.Compare(a.Bounds.Top, b.Bounds.Top);
                    return result;
                });
                currCellWithBlockBeforeIndex = 0;
                tableRowVisual = tableVisual.Children[i];
                currBlock = null;
                for (int j = 0; j < blocksOrganizedInRows[i].Count; j++) {
                    currBlock = blocksOrganizedInRows[i][j];
                    TableBuilderBlock blockInformation = blockWithRowAndColumnSpanInfos[currBlock];
                    // Cells are added to the row where the block starts, which is row i.
                    tableRowVisual = tableVisual.Children[blockInformation.RowStart];
                    int columnSpan = blockInformation.ColumnEnd - blockInformation.ColumnStart + 1;
                    int rowSpan = blockInformation.RowEnd - blockInformation.RowStart + 1;
                    if (blockInformation.ColumnStart > currCellWithBlockBeforeIndex) {
                        for (int k = currCellWithBlockBeforeIndex; k < blockInformation.ColumnStart; k++) {
                            // A value above 1 means a cell from an earlier row still covers this
                            // column, so no empty cell is added. For example, a block with row
                            // span 3 in row 0 sets 3, which becomes 2 in row 1 and 1 in row 2, and
                            // row 3 gets an empty cell again.
                            if (remainingRowSpans[k] > 1) {
                                // The column is covered by a cell from a row above.
                                remainingRowSpans[k]--;
                            }
                            else {
                                // TableCellVisual added before TableCellVisual
                                // with a block must contain no block.
                                tableRowVisual.Children.Add(BuildCell(new Rectangle(tableVisual.Columns[k].Bounds.Left, tableRowVisual.Bounds.Top, tableVisual.Columns[k].Bounds.Right, tableRowVisual.Bounds.Bottom), 1, 1, null, borders));
                            }
                        }
                    }
                    // The cell rectangle runs from the start column's left side and start row's
                    // top to the end column's right side and end row's bottom.
                    tableRowVisual.Children.Add(BuildCell(new Rectangle(tableVisual.Columns[blockInformation.ColumnStart].Bounds.Left, tableVisual.Children[blockInformation.RowStart].Bounds.Top, tableVisual.Columns[blockInformation.ColumnEnd].Bounds.Right, tableVisual.Children[blockInformation.RowEnd].Bounds.Bottom), columnSpan, rowSpan, currBlock, borders));

                    // Remember the rows covered by the cell in each of its columns.
                    if (rowSpan > 1) {
                        for (int k = 0; k < columnSpan; k++) {
                            // Columns covered by a spanning cell are decremented only in rows
                            // where no block starts over them.
                            remainingRowSpans[blockInformation.ColumnStart + k] = rowSpan;
                        }
                    }

                    // Blocks that start inside an earlier block's span in the same row do not move
                    // this index back.
                    currCellWithBlockBeforeIndex = blockInformation.ColumnEnd + 1;
                }
                // Columns to the right of the last block are filled with empty cells, unless a
                // cell from above still covers them.
                if (currCellWithBlockBeforeIndex < tableVisual.Columns.Count) {
                    for (int k = currCellWithBlockBeforeIndex; k < tableVisual.Columns.Count; k++) {
                        if (remainingRowSpans[k] > 1) {
                            remainingRowSpans[k]--;
                        }
                        else {
                            // TableCellVisual added after TableCellVisual
                            // with a block must contain no block.
                            tableRowVisual.Children.Add(BuildCell(new Rectangle(tableVisual.Columns[k].Bounds.Left, tableRowVisual.Bounds.Top, tableVisual.Columns[k].Bounds.Right, tableRowVisual.Bounds.Bottom), 1, 1, null, borders));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clamps index to the given range.
        /// </summary>
        private static int NormalizeIndex(int potentiallyOutOfRangeIndex, int lowerRange, int upperRange, string nameForDebuggingPurposes) {
            // nameForDebuggingPurposes is not used in the body.
            if (potentiallyOutOfRangeIndex < lowerRange)
                return lowerRange;
            if (potentiallyOutOfRangeIndex > upperRange)
                return upperRange;
            return potentiallyOutOfRangeIndex;
        }

        /// <summary>
        /// Builds table cell visual with given parameters.
        /// </summary>
        /// <param name="rectangle">Cell bounds.</param>
        /// <param name="columnSpan">Column span.</param>
        /// <param name="rowSpan">Row span.</param>
        /// <param name="segmentBlockVisual">Block visual.</param>
        /// <param name="borders">Visual borders.</param>
        /// <returns>Table cell visual.</returns>
        private static TableCellVisual BuildCell(Rectangle rectangle, int columnSpan, int rowSpan, SegmentBlockVisual segmentBlockVisual, IEnumerable<BorderLineVisual> borders) {
            TableCellVisual result = new TableCellVisual(rectangle);
            if (segmentBlockVisual != null) {
                List<LineVisual> lines = new List<LineVisual>();
                foreach (SegmentVisual segment in segmentBlockVisual.Children) {
                    // Each segment of the block becomes one line for paragraph building, keeping
                    // its contents in their stored order.
                    LineVisual line = new LineVisual();
                    foreach (ContentVisual content in segment.Children) {
                        line.Children.Add(content);
                    }
                    lines.Add(line);
                }
                foreach (ParagraphVisual paragraph in ParagraphBuilder.ConvertLinesToParagraphs(lines)) {
                    result.TryAdd(paragraph);
                }
            }

            Rectangle block = result.SetContentBounds(new Rectangle(0, 0, 0, 0));
            result.SetBlockSpaceIndent(block);
            result.ColumnSpan = columnSpan;
            result.RowSpan = rowSpan;
            result.SetCellFormatting();

            // Cell borders are matched against the cell rectangle, so the cell spans decide which
            // borders can apply.
            SetBorder(result.Borders, result.Bounds, borders);

            return result;
        }

        /// <summary>
        /// Sets borders that lie on the sides of given bounds.
        /// </summary>
        /// <param name="multipleBordersVisual">Multiple borders visual that will contain border info.</param>
        /// <param name="bounds">Bounds.</param>
        /// <param name="borders">Borders.</param>
        private static void SetBorder(MultipleBordersVisual multipleBordersVisual, Rectangle bounds, IEnumerable<BorderLineVisual> borders) {
            int numberOfBordersToBeSet = 0;

            List<Structure.SingleBorderType> supportedBorderTypes = new List<Structure.SingleBorderType>(multipleBordersVisual.SupportedBorderTypes);
            bool hasLeft = supportedBorderTypes.Contains(Structure.SingleBorderType.Left);
            bool hasRight = supportedBorderTypes.Contains(Structure.SingleBorderType.Right);
            bool hasTop = supportedBorderTypes.Contains(Structure.SingleBorderType.Top);
            bool hasBottom = supportedBorderTypes.Contains(Structure.SingleBorderType.Bottom);

            // Iterate through all borders, not table borders only.
            foreach (BorderLineVisual border in borders) {
                // Return when there are no more borders to be set.
                if (numberOfBordersToBeSet >= supportedBorderTypes.Count)
                    break;

                if (border.IsVertical) {
                    if (hasLeft &&
                        multipleBordersVisual[Structure.SingleBorderType.Left] == null &&
                        DoubleComparer.Compare(border.Position, bounds.Left) == 0 &&
                        DoubleComparer.Compare(border.Bounds.Top, bounds.Top) <= 0 &&
                        DoubleComparer.Compare(border.Bounds.Bottom, bounds.Bottom) >= 0) {

                        multipleBordersVisual[Structure.SingleBorderType.Left] = new SingleBorderVisual(border);
                        numberOfBordersToBeSet++;
                        // Continue stops one border from filling both the left and right sides,
                        // for example when the bounds have zero width.
                        continue;
                    } 
                    if (hasRight &&
                        multipleBordersVisual[Structure.SingleBorderType.Right] == null &&
                        DoubleComparer.Compare(border.Position, bounds.Right) == 0 &&
                        DoubleComparer.Compare(border.Bounds.Top, bounds.Top) <= 0 &&
                        DoubleComparer.Compare(border.Bounds.Bottom, bounds.Bottom) >= 0) {

                        multipleBordersVisual[Structure.SingleBorderType.Right] = new SingleBorderVisual(border);
                        numberOfBordersToBeSet++;
                    }
                } 
                else {
                    if (hasTop &&
                        multipleBordersVisual[Structure.SingleBorderType.Top] == null &&
                        DoubleComparer.Compare(border.Position, bounds.Top) == 0 &&
                        DoubleComparer.Compare(border.Bounds.Left, bounds.Left) <= 0 &&
                        DoubleComparer.Compare(border.Bounds.Right, bounds.Right) >= 0) {

                        multipleBordersVisual[Structure.SingleBorderType.Top] = new SingleBorderVisual(border);
                        numberOfBordersToBeSet++;
                        // The same rule applies to horizontal borders: one border fills at most
                        // one of top and bottom.
                        continue;
                    }
                    if (hasBottom &&
                        multipleBordersVisual[Structure.SingleBorderType.Bottom] == null &&
                        DoubleComparer.Compare(border.Position, bounds.Bottom) == 0 &&
                        DoubleComparer.Compare(border.Bounds.Left, bounds.Left) <= 0 &&
                        DoubleComparer.Compare(border.Bounds.Right, bounds.Right) >= 0) {

                        multipleBordersVisual[Structure.SingleBorderType.Bottom] = new SingleBorderVisual(border);
                        numberOfBordersToBeSet++;
                    }
                }
            }
        }
        
        /// <summary>
        /// Gets row index range which is covered with the block.
        /// </summary>
        private static bool GetRowIndex(TableVisual tableVisual, SegmentBlockVisual blockVisual, out int rowToFillStartsFrom, out int rowToFillEndsAt) {
            // The sentinels Count and -1 remain when no row overlaps the block by more than 20
            // percent. BuildCells clamps them.
            rowToFillStartsFrom = tableVisual.Children.Count;
            rowToFillEndsAt = -1;
            // Skip the row if it does not overlap with the block.
            for (int i = 0; i < tableVisual.Children.Count; i++) {
                // The overlap ratio is measured vertically, and it must be above 20 percent.
                if (VisualHelper.GetOverlappingRatio(tableVisual.Children[i].Bounds, blockVisual.Bounds, true) <= 0.2)
                    continue;
                if (i < rowToFillStartsFrom)
                    rowToFillStartsFrom = i;
                if (i > rowToFillEndsAt)
                    rowToFillEndsAt = i;
            }
            
            // This always returns true, so callers cannot detect blocks that overlap no row.
            return true;
        }

        /// <summary>
        /// Gets column index range which is covered with the block.
        /// </summary>
        private static bool GetColumnIndex(TableVisual tableVisual, SegmentBlockVisual blockVisual, out int columnToFillStartsFrom, out int columnToFillEndsAt) {
            // The sentinels Count and -1 remain when no column overlaps the block by more than 20
            // percent. BuildCells clamps them.
            columnToFillStartsFrom = tableVisual.Columns.Count;
            columnToFillEndsAt = -1;
            // Skip the column if it does not overlap with the block.
            for (int i = 0; i < tableVisual.Columns.Count; i++) {
                if (VisualHelper.GetOverlappingRatio(tableVisual.Columns[i].Bounds, blockVisual.Bounds, false) <= 0.2)
                    continue;
                if (i < columnToFillStartsFrom)
                    columnToFillStartsFrom = i;
                if (i > columnToFillEndsAt)
                    columnToFillEndsAt = i;
            }

            // This always returns true, like GetRowIndex.
            return true;
        }

        /// <summary>
        /// Gets distance between two segments for building blocks.
        /// The distance is infinite when a horizontal border separates the segments,
        /// when they do not overlap horizontally, or when another segment of the line
        /// of either of them overlaps the other one horizontally.
        /// </summary>
        private static double GetSegmentDistance(SegmentVisual firstSegment, SegmentVisual secondSegment, Dictionary<SegmentVisual, SegmentLineVisual> segmentLineBySegment, IEnumerable<BorderLineVisual> borders) {
            // When there is a border between segments, segments are not connected.
            if (TableBuilder.AreHorizontalBordersBetween(firstSegment, secondSegment, borders))
                return double.PositiveInfinity;

            // Only segments stacked over each other can join a block. Segments with no horizontal
            // overlap stay apart.
            if (VisualHelper.GetOverlappingRatio(firstSegment.Bounds, secondSegment.Bounds, false) > 0) {
                foreach (SegmentVisual segment in segmentLineBySegment[firstSegment].Children) {
                    if (segment == firstSegment)
                        continue;
                    // If another segment of the first segment's line also overlaps the second, the
                    // second segment spans several cells, so it is kept out of the block.
                    if (VisualHelper.GetOverlappingRatio(segment.Bounds, secondSegment.Bounds, false) > 0)
                        return double.PositiveInfinity;
                }
                foreach (SegmentVisual segment in segmentLineBySegment[secondSegment].Children) {
                    if (segment == secondSegment)
                        continue;
                    if (VisualHelper.GetOverlappingRatio(firstSegment.Bounds, segment.Bounds, false) > 0)
                        return double.PositiveInfinity;
                }
                // The distance is measured vertically, in the same units as the limit from
                // GetMinimalLineDistance.
                return VisualHelper.GetDistance(firstSegment.Bounds, secondSegment.Bounds, false);
            }

            return double.PositiveInfinity;
        }
        
        /// <summary>
        /// Gets largest distance that segments can have to be considered as part of the same block.
        /// </summary>
        /// <param name="segmentLines">Segment lines.</param>
        /// <returns>Largest distance.</returns>
        private static double GetMinimalLineDistance(IEnumerable<SegmentLineVisual> segmentLines) {
            List<SegmentLineVisual> segmentLinesSorted = new List<SegmentLineVisual>(segmentLines);
            
            // Sort lines from top to bottom.
            segmentLinesSorted.Sort(delegate(SegmentLineVisual a, SegmentLineVisual b) {
                // Lines are sorted by top, so gaps are measured between vertical neighbours.
                return DoubleComparer.Compare(a.Bounds.Top, b.Bounds.Top);
            });

            double meanHeightDistance = 0;
            double meanOfElements = 0;

            List<double> heightDistance = new List<double>();
            for (int j = 0; j < segmentLinesSorted.Count - 1; j++) {
                // Overlapping lines give a gap of 0.
                heightDistance.Add(segmentLinesSorted[j].Bounds.Bottom < segmentLinesSorted[j + 1].Bounds.Top ?
                    segmentLinesSorted[j + 1].Bounds.Top - segmentLinesSorted[j].Bounds.Bottom : 0);
            }

            meanOfElements = 0;
            // A single line gives an empty gap list, so the mean is NaN and the returned limit is
            // NaN. No cluster level is greater than NaN, so no cluster is split.
            double standardDeviation = TableBuilder.GetStandardDeviation(heightDistance, out meanOfElements);
            
            // When the gaps between lines vary, use their mean, otherwise half of it.
            meanHeightDistance = (standardDeviation / meanOfElements) > 0.2 ? meanOfElements : meanOfElements / 2;

            // Average height of lines.
            double averageHeight = 0;
            segmentLinesSorted.ForEach(delegate(SegmentLineVisual visual) { averageHeight += visual.Bounds.Height; });
            averageHeight /= segmentLinesSorted.Count;

            // The limit never exceeds half the average line height. For example, a mean gap of 8
            // with lines 10 high gives min(8, 5) = 5.
            return Math.Min(meanHeightDistance, averageHeight / 2);
        }

        /// <summary>
        /// Gets standard deviation of given values.
        /// </summary>
        /// <param name="enumerableList">Values.</param>
        /// <returns>Standard deviation of given values.</returns>
        private static double GetStandardDeviation(IEnumerable<double> enumerableList) {
            double mean = 0;
            return TableBuilder.GetStandardDeviation(enumerableList, out mean);
        }        

        /// <summary>
        /// Gets standard deviation and mean of given values.
        /// </summary>
        /// <param name="enumerableList">Values.</param>
        /// <param name="mean">Mean of given values.</param>
        /// <returns>Standard deviation of given values.</returns>
        private static double GetStandardDeviation(IEnumerable<double> enumerableList, out double mean) {
            List<double> list = new List<double>(enumerableList);
            double sum = 0;
            list.ForEach(delegate(double distance) { sum += distance; });
            // An empty list gives 0 / 0, so both the mean and the result are NaN.
            double average = sum / list.Count;
            double result = 0;
            list.ForEach(delegate(double distance) { result += Math.Pow(distance - average, 2); });
            mean = average;
            // This is the population deviation, dividing by n rather than n - 1. For example,
            // values 2 and 4 give a mean of 3 and a deviation of 1.
            return Math.Sqrt(result / list.Count);
        }

        /// <summary>
        /// Row and column index ranges covered by a block.
        /// </summary>
        private struct TableBuilderBlock {
            /// <summary>
            /// Chaining to this() lets the auto-properties be assigned in the struct constructor.
            /// </summary>
            public TableBuilderBlock(int rowStart, int rowEnd, int columnStart, int columnEnd) : this() {
                RowStart = rowStart;
                RowEnd = rowEnd;
                ColumnStart = columnStart;
                ColumnEnd = columnEnd;
            }

            public int RowStart { get; private set; }

            public int RowEnd { get; private set; }

            public int ColumnStart { get; private set; }

            public int ColumnEnd { get; private set; }
        }
    }
}
