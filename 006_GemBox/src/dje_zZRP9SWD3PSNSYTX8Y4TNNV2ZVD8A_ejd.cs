/*
 * Converts a GemBox table into the layout grid (gog) that the paginator measures. The public cwpd
 * first puts a styled placeholder paragraph into every empty cell, or into an empty content
 * control that is a cell's only block, so those cells still get content. It then calls the private
 * cwpd with a callback that lays out each cell's blocks. That method fills the grid row by row,
 * placing filler cells, real cells and merged spans into the next free slots. It then trims unused
 * trailing columns, resets the borders of empty slots and finishes each row. The placeholders are
 * cleared afterwards, and the result is null when gog.cqmu() reports true.
 */
using System.Linq;

internal static partial class dje_zZRP9SWD3PSNSYTX8Y4TNNV2ZVD8A_ejd
{
    public static gog cwpd(GemBox.Document.Tables.Table a, eim b)
    {
        // Span trimming changes the table itself before any cell is read, so later loops see the
        // trimmed spans.
        if (b.audr.TrimExcessTableCellSpans)
        {
            a.cljo();
        }

        System.Collections.Generic.List<GemBox.Document.BlockCollection> bds = new System.Collections.Generic.List<GemBox.Document.BlockCollection>();
        foreach (GemBox.Document.Tables.TableRow row in a.Rows)
        {
            foreach (GemBox.Document.Tables.TableCell cell in row.Cells)
            {
                GemBox.Document.BlockCollection blocks = null;
                // An empty cell gets a placeholder paragraph so it still has a line height in the
                // layout; a cell whose only block is an empty content control gets it inside that
                // control instead.
                if (cell.Blocks.Count == 0)
                {
                    blocks = cell.Blocks;
                }
                else if (cell.Blocks.Count == 1 && cell.Blocks[0].ElementType == GemBox.Document.ElementType.BlockContentControl && ((GemBox.Document.CustomMarkups.BlockContentControl)cell.Blocks[0]).Blocks.Count == 0)
                {
                    blocks = ((GemBox.Document.CustomMarkups.BlockContentControl)cell.Blocks[0]).Blocks;
                }

                if (blocks != null)
                {
                    blocks.Add(new GemBox.Document.Paragraph(a.Document) { ParagraphFormat = { Style = b.auei() } });
                    // Remembered so the placeholder can be removed once layout is done; cells with
                    // content are not touched.
                    bds.Add(blocks);
                }
            }
        }

        {
            // Builds one cell's content. It lays out the blocks into a new ihb through b.aufg, and
            // skips that step for a null or empty collection.
            System.Func<gog, GemBox.Document.BlockCollection, ihb> buildContent = (c, blocks) =>
            {
                ihb ihb = new ihb(c);
                if (blocks != null && blocks.Count > 0)
                {
                    b.aufg(blocks, ihb);
                }

                // When the entry before the last one is a table grid and the last entry (cxkn) is
                // a bl holding no elements, ihb.bkfs() is applied before the content is returned.
                if (ihb.Count >= 2 && ihb[ihb.Count - 2] is dje_zE9MQET552V4QKNHS54QW4LUZT6FQ_ejd && (ihb.cxkn as bl)?.Elements.biyl() <= 0)
                {
                    ihb.bkfs();
                }

                return ihb;
            };

            gog layout = cwpd(a, buildContent, b);
            // Clears every collection that received a placeholder, restoring the table's empty
            // cells after the layout is built.
            foreach (GemBox.Document.BlockCollection blocks in bds)
            {
                blocks.Clear();
            }

            return layout;
        }
    }

    /// <summary>
    /// Lays out a throwaway one-cell table containing one empty paragraph, and returns lvr() of its
    /// first laid-out element, which must be a bl or the cast throws.
    /// </summary>
    private static gbv cwpe(gog a, GemBox.Document.DocumentModel b, eim c)
    {
        ihb ihb = new ihb(a);
        c.aufg(new GemBox.Document.Tables.Table(b, new GemBox.Document.Tables.TableRow(b, new GemBox.Document.Tables.TableCell(b, new GemBox.Document.Paragraph(b)))).Rows[0].Cells[0].Blocks, ihb);
        return ((bl)ihb.cxkl).lvr();
    }

    private static gog cwpd(GemBox.Document.Tables.Table a, System.Func<gog, GemBox.Document.BlockCollection, ihb> b, eim c)
    {
        GemBox.Document.PaginatorOptions options = c.audr;
        GemBox.Document.Tables.Table table = a;
        // Private overload: takes the per-cell content builder as b, so this method only builds
        // the grid and never touches placeholders.
        gog gog = new gog(tc.pvf);
        gog.arcz(table);
        gog.__n005cad8513440e77d8d1bd7e(cwpr(table.TableFormat));
        // The write-back callback is set only when at least one Update option is on; otherwise
        // null is passed. It receives the computed column widths in points.
        gog.bjgt(options.UpdateTableCellWidths || options.UpdateTableColumnWidths || options.UpdateTableWidth ? new System.Action<double[]>(widths =>
        {
            double num = 0;
            if (options.UpdateTableColumnWidths)
            {
                // Columns are replaced, not adjusted: the old column list is discarded and one
                // column per computed width is added, with the sum kept in num.
                table.Columns.Clear();
                foreach (double width in widths)
                {
                    table.Columns.Add(new GemBox.Document.Tables.TableColumn(width));
                    num += width;
                }
            }

            if (options.UpdateTableCellWidths)
            {
                foreach (GemBox.Document.Tables.TableRow row in table.Rows)
                {
                    foreach (GemBox.Document.Tables.TableCell cell in row.Cells)
                    {
                        double preferredWidth = 0;
                        // A cell's width is the sum of the widths of the columns it spans,
                        // starting at clkj(). With widths 50, 70, 30, a cell at index 1 spanning 2
                        // gets 70 + 30 = 100 points.
                        for (int i = 0; i < cell.ColumnSpan; i++)
                        {
                            preferredWidth += widths[cell.clkj() + i];
                        }

                        cell.CellFormat.PreferredWidth = new GemBox.Document.Tables.TableWidth(preferredWidth, GemBox.Document.Tables.TableWidthUnit.Point);
                    }
                }
            }

            if (options.UpdateTableWidth)
            {
                // num is still 0 when column updates are off, so the total is summed here; widths
                // 50, 70, 30 give a table width of 150 points.
                if (num == 0)
                {
                    foreach (double width in widths)
                    {
                        num += width;
                    }
                }

                table.TableFormat.PreferredWidth = new GemBox.Document.Tables.TableWidth(num, GemBox.Document.Tables.TableWidthUnit.Point);
            }
        }) : null);
        // The dummy layout in cwpe runs while the object from c.auep() is paused, and the object
        // is resumed right after it.
        c.auep()?.Pause();
        gog.bjgr(cwpe(gog, table.Document, c));
        c.auep()?.Resume();
        // Each grid column starts from the table column's preferred width in points.
        for (int i = 0; i < table.Columns.Count; i++)
        {
            dxd columnFormat = new dxd();
            columnFormat.aqyk(new idt(table.Columns[i].PreferredWidth, eao.Point));
            gog.cqnd(i).lhk(columnFormat);
        }

        for (int i = 0; i < table.Rows.Count; i++)
        {
            GemBox.Document.Tables.TableRow row = table.Rows[i];
            GemBox.Document.Tables.TableRowFormat rowFormat = row.RowFormat;
            // Hidden rows are never laid out, and deleted-revision rows are laid out only when
            // cmcn() is true for the document's revision options.
            if (!rowFormat.Hidden && (table.Document.RevisionOptions.cmcn() || row.Revision?.RevisionType != GemBox.Document.Tracking.RevisionType.Delete))
            {
                // Rows whose cells hold only paragraphs that pass ctck are skipped. All() is true
                // on empty collections, so a row with no cells, or whose cells have no blocks, is
                // skipped too.
                if (row.Cells.All(rowCell => rowCell.Blocks.All(block => block is GemBox.Document.Paragraph paragraph && dje_zQ6N4NDM8DE76ELZEMEZ82JLG3C8A_ejd.ctck(paragraph))))
                {
                    continue;
                }

                gdx layoutRow = gog.cqne(i);
                // Header repetition is allowed only when cwpf finds the table directly under a
                // section, possibly through content controls.
                layoutRow.bgcq(cwpv(rowFormat, cwpf(table)));
                layoutRow.bgcs(cwps(row.clri()));
                layoutRow.bgcw(row);
                int cellIndex = 0;
                int columnIndex = 0;
                // Filler cells from clsf() and clsj() are placed before the row's real cells, and
                // columnIndex moves past them.
                cwpg(i, ref columnIndex, rowFormat.clsf(), rowFormat.clsj(), gog);
                layoutRow.bgcp().amgw(rowFormat.clsf());
                for (; cellIndex < row.Cells.Count; cellIndex++)
                {
                    xd layoutCell = cwph(gog, i, columnIndex);
                    GemBox.Document.Tables.TableCell tableCell = row.Cells[cellIndex];
                    layoutCell.qxy(cwpt(tableCell.CellFormat, row.Revision));
                    layoutCell.qxr(tableCell);
                    // Only the very first cell of the table is built with aueo set to true, and
                    // the flag is reset right after that cell's content is built.
                    bool isFirstCell = i == 0 && cellIndex == 0;
                    if (isFirstCell)
                    {
                        c.aueo(true);
                    }

                    layoutCell.qxw(new byw(b(gog, tableCell.Blocks)));
                    if (isFirstCell)
                    {
                        c.aueo(false);
                    }

                    if (tableCell.ColumnSpan > 1 || tableCell.RowSpan > 1)
                    {
                        // Spans are passed as extra counts, so a 2x3 merge becomes 1 extra row and
                        // 2 extra columns.
                        cwpj(layoutCell, tableCell.ColumnSpan - 1, tableCell.RowSpan - 1);
                    }

                    // qxs() is the cell's extra column span here, so a cell merged over three
                    // columns moves the index forward by 3.
                    columnIndex += layoutCell.qxs() + 1;
                }

                // Trailing filler cells from clsh() and clsl() close the row after its real cells.
                cwpg(i, ref columnIndex, rowFormat.clsh(), rowFormat.clsl(), gog);
                layoutRow.bgcp().amgy(rowFormat.clsh());
            }
        }

        // Order matters: columns are trimmed first, so cwpm and the per-row pass only see the
        // columns that remain.
        cwpl(gog);
        cwpm(gog);
        foreach (gdx layoutRow in gog.cqmk())
        {
            cwpn(layoutRow);
        }

        if (gog.cqmu())
        {
            return null;
        }
        else
        {
            return gog;
        }
    }

    private static bool cwpf(GemBox.Document.Tables.Table a)
    {
        // Walks up through enclosing block content controls only. A table in a control in a
        // section gives true; a table nested in a cell gives false, because the walk stops at the
        // first parent that is not a control.
        for (GemBox.Document.Element element = a; element != null; element = element.Parent as GemBox.Document.CustomMarkups.BlockContentControl)
        {
            if (element.Parent is GemBox.Document.Section)
            {
                return true;
            }
        }

        return false;
    }

    private static void cwpg(int a, ref int b, int c, GemBox.Document.Tables.TableWidth d, gog e)
    {
        // Places c filler cells, merged into one slot, with no background, no borders and width d.
        // When c is 0 or less, nothing is placed and b is unchanged.
        if (c > 0)
        {
            GemBox.Document.Tables.TableCellFormat tableCellFormat = new GemBox.Document.Tables.TableCellFormat();
            tableCellFormat.BackgroundColor = GemBox.Document.Color.Empty;
            tableCellFormat.Borders.SetBorders(GemBox.Document.MultipleBorderTypes.All, GemBox.Document.BorderStyle.None, GemBox.Document.Color.Empty, 0);
            tableCellFormat.PreferredWidth = d;
            xd cell = cwph(e, a, b);
            cell.qxy(cwpt(tableCellFormat, null));
            if (c > 1)
            {
                cwpj(cell, c - 1, 0);
            }

            b += cell.qxs() + 1;
        }
    }

    private static xd cwph(dje_zE9MQET552V4QKNHS54QW4LUZT6FQ_ejd a, int b, int c)
    {
        xd cell;
        // Scans right from column c in row b until a free slot is found, jumping over each
        // occupied cell together with the columns it spans.
        while (!cwpk(cell = a.cqnf(b, c)))
        {
            c += (cell.qxs() > 0 ? cell.qxs() : 0) + 1;
        }

        return cell;
    }

    private static int cwpi(xd a, int b)
    {
        // Counts how many of the b columns to the right of a are free, stopping at the first
        // occupied one. With b = 3 and column +2 occupied, it returns 1.
        for (int i = 1; i <= b; i++)
        {
            if (!cwpk(a.qyt().cqnf(a.qxm().bgcl(), a.qxo().lhf() + i)))
            {
                return i - 1;
            }
        }

        return b;
    }

    private static void cwpj(xd a, int b, int c)
    {
        // The requested column span is shrunk so the merge never covers a slot that is already
        // used; the row span is not checked.
        b = cwpi(a, b);
        a.qyt().cqno(a, b, c);
        for (int i = 0; i <= c; i++)
        {
            for (int j = 0; j <= b; j++)
            {
                // Every covered slot except the origin takes the origin's bottom border and bnnb()
                // value. Left, right and top borders come from the origin only on the merge's
                // first column, last column and first row; elsewhere jjv.cdnu is used.
                if (i != 0 || j != 0)
                {
                    xd cell = a.qyt()[a.qxm().bgcl() + i, a.qxo().lhf() + j];
                    cell.qxy(cell.qxx().bnnj(j == 0 ? a.qxx().bnni(dgo.Left) : jjv.cdnu, j == b ? a.qxx().bnni(dgo.Right) : jjv.cdnu, i == 0 ? a.qxx().bnni(dgo.Top) : jjv.cdnu, a.qxx().bnni(dgo.Bottom)).bnnl(a.qxx().bnnb()));
                }
            }
        }
    }

    private static bool cwpk(xd a)
    {
        // A slot counts as free when qxv() reports so and qyp() is false. Placement, span
        // clamping, trimming and border resets all use this test.
        return a.qxv().__n621518140c906d7964f29d87() && !a.qyp();
    }

    private static void cwpl(dje_zE9MQET552V4QKNHS54QW4LUZT6FQ_ejd a)
    {
        // Finds the right-most column that has a used slot in any row, then calls cqnh once for
        // each column beyond it. With 6 columns and column 3 the last used, 2 columns go; with no
        // used slot, num stays -1 and every column goes.
        int num = -1;
        for (int i = 0; i < a.cqmk().Count; i++)
        {
            for (int j = 0; j < a.cqmm().Count; j++)
            {
                if (!cwpk(a[i, j]) && j > num)
                {
                    num = j;
                }
            }
        }

        for (int j = a.cqmm().Count - 1; j > num; j--)
        {
            a.cqnh();
        }
    }

    private static void cwpm(dje_zE9MQET552V4QKNHS54QW4LUZT6FQ_ejd a)
    {
        for (int i = 0; i < a.cqmk().Count; i++)
        {
            for (int j = 0; j < a.cqmm().Count; j++)
            {
                xd cell = a[i, j];
                // Free slots have all four borders reset to jjv.cdnv, so empty slots draw no
                // inherited edges.
                if (cwpk(cell))
                {
                    cell.qxy(cell.qxx().bnnj(jjv.cdnv, jjv.cdnv, jjv.cdnv, jjv.cdnv));
                }
            }
        }
    }

    [System.Runtime.CompilerServices.IteratorStateMachine(typeof(lff<>))]
    private static System.Collections.Generic.IEnumerable<T> cwpq<T>(ihb a) where T : dje_zBFZDYEHNZNMYQEN9LZ2GPQKBRYVQ_ejd
    {
        // Returns a lazy sequence over a. The state starts at -2, which marks it as not yet
        // enumerated.
        return new lff<T>(-2) { cwqi = a };
    }

    private static hbx cwpt(GemBox.Document.Tables.TableCellFormat a, GemBox.Document.Tracking.Revision b)
    {
        GemBox.Document.MultipleBorders borders = a.Borders;
        // Maps the six borders in the order left, right, top, bottom, diagonal down, diagonal up,
        // then padding, width, alignment, direction, shading and three flags, into hbx's
        // positional arguments.
        return new hbx(jws.cgog(borders.ckkd(GemBox.Document.SingleBorderType.Left)), jws.cgog(borders.ckkd(GemBox.Document.SingleBorderType.Right)), jws.cgog(borders.ckkd(GemBox.Document.SingleBorderType.Top)), jws.cgog(borders.ckkd(GemBox.Document.SingleBorderType.Bottom)), jws.cgog(borders.ckkd(GemBox.Document.SingleBorderType.DiagonalDown)), jws.cgog(borders.ckkd(GemBox.Document.SingleBorderType.DiagonalUp)), jws.cgoj(a.Padding), cwpy(a.PreferredWidth), jws.cgok(a.VerticalAlignment), cwqa(a.TextDirection), cwpu(a.cllm(), b), a.WrapText, a.FitText, a.cllo());
    }

    private static jey cwpu(fhy? a, GemBox.Document.Tracking.Revision b)
    {
        // Inserted cells get the inserted-cells color when cmcm() is true, and deleted cells get
        // the deleted-cells color when cmcn() is true. With no revision, or no owning document,
        // the cell's own shading from a is used.
        if (b?.cmbe()?.Document is GemBox.Document.DocumentModel documentModel)
        {
            GemBox.Document.Tracking.RevisionOptions revisionOptions = documentModel.RevisionOptions;
            if (b.RevisionType == GemBox.Document.Tracking.RevisionType.Insert && revisionOptions.cmcm())
            {
                return jws.cgog(GemBox.Document.Tracking.RevisionOptions.cmcu(revisionOptions.InsertedCellsColor));
            }
            else if (b.RevisionType == GemBox.Document.Tracking.RevisionType.Delete && revisionOptions.cmcn())
            {
                return jws.cgog(GemBox.Document.Tracking.RevisionOptions.cmcu(revisionOptions.DeletedCellsColor));
            }
        }

        return jws.cgoq(a);
    }

    private static dff cwpv(GemBox.Document.Tables.TableRowFormat a, bool b)
    {
        dff dff = new dff();
        dff.amgm(cwpw(a.Height));
        dff.amgq(a.AllowBreakAcrossPages);
        // Repeat-on-each-page stays on only when the row asks for it and the table is directly
        // under a section.
        dff.amgo(a.RepeatOnEachPage && b);
        return dff;
    }

    private static huj cwpw(GemBox.Document.Tables.TableRowHeight a)
    {
        return new huj(a.Value, cwpx(a.Rule));
    }

    private static ags cwpx(GemBox.Document.Tables.TableRowHeightRule a)
    {
        switch (a)
        {
            case GemBox.Document.Tables.TableRowHeightRule.Auto:
                return ags.Auto;
            case GemBox.Document.Tables.TableRowHeightRule.AtLeast:
                return ags.AtLeast;
            case GemBox.Document.Tables.TableRowHeightRule.Exact:
                return ags.Exact;
            default:
                // Any value outside the three known rules throws instead of choosing a default.
                throw new System.NotSupportedException();
        }
    }

    private static idt cwpy(GemBox.Document.Tables.TableWidth a)
    {
        // Percent values are scaled to fractions, so 50% becomes 0.5 with the Percent unit; point
        // and auto values pass through unchanged.
        return new idt(a.Unit == GemBox.Document.Tables.TableWidthUnit.Percentage ? a.Value / 100 : a.Value, cwpz(a.Unit));
    }

    private static eao cwpz(GemBox.Document.Tables.TableWidthUnit a)
    {
        switch (a)
        {
            case GemBox.Document.Tables.TableWidthUnit.Auto:
                return eao.Auto;
            case GemBox.Document.Tables.TableWidthUnit.Point:
                return eao.Point;
            case GemBox.Document.Tables.TableWidthUnit.Percentage:
                return eao.Percent;
            default:
                throw new System.NotSupportedException();
        }
    }

    private static aab cwqa(GemBox.Document.Tables.TableCellTextDirection a)
    {
        switch (a)
        {
            case GemBox.Document.Tables.TableCellTextDirection.LeftToRight:
                return aab.LeftToRight;
            case GemBox.Document.Tables.TableCellTextDirection.TopToBottom:
                return aab.TopToBottom;
            case GemBox.Document.Tables.TableCellTextDirection.TopToBottomEastAsian:
                return aab.TopToBottomEastAsian;
            case GemBox.Document.Tables.TableCellTextDirection.TopToBottomEastAsianLeft:
                return aab.TopToBottomEastAsianLeft;
            case GemBox.Document.Tables.TableCellTextDirection.BottomToTop:
                return aab.BottomToTop;
            default:
                throw new System.NotSupportedException();
        }
    }

    private sealed partial class lff<T0> : System.Collections.Generic.IEnumerable<T0>, System.Collections.IEnumerable, System.Collections.Generic.IEnumerator<T0>, System.Collections.IEnumerator, System.IDisposable where T0 : dje_zBFZDYEHNZNMYQEN9LZ2GPQKBRYVQ_ejd
    {
        /// <summary>
        /// Lazy sequence that is also its own enumerator. cwqe holds the state, cwqf the current
        /// item, cwqg the creating thread, and cwqi/cwqh the source. The four enumerator fields
        /// hold nested list, row, cell and T0 enumerators.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private int cwqe;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private T0 cwqf;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private int cwqg;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private ihb cwqh;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public ihb cwqi;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.Collections.Generic.List<dje_zBFZDYEHNZNMYQEN9LZ2GPQKBRYVQ_ejd>.Enumerator cwqj;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.Collections.Generic.IEnumerator<gdx> cwqk;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.Collections.Generic.IEnumerator<xd> cwql;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.Collections.Generic.IEnumerator<T0> cwqm;

        [System.Diagnostics.DebuggerHidden]
        public lff(int a)
        {
            cwqe = a;
            // The creating thread is recorded so that only this thread may reuse this instance as
            // its first enumerator.
            cwqg = System.Environment.CurrentManagedThreadId;
        }

        [System.Diagnostics.DebuggerHidden]
        void System.IDisposable.Dispose()
        {
            int num = cwqe;
            // Disposes the nested enumerators that the state says are open, from the innermost
            // out. States -6 and 2 run cwqq, cwqp, cwqo and cwqn; -5 runs cwqp, cwqo and cwqn; -4
            // runs cwqo and cwqn; -3 and 1 run only cwqn. Nested finally blocks make the outer
            // ones run even if an inner dispose throws.
            if ((num >= -6 && num <= -3) || num == 1 || num == 2)
            {
                try
                {
                    if ((num >= -6 && num <= -4) || num == 2)
                    {
                        try
                        {
                            if (num == -6 || num == -5 || num == 2)
                            {
                                try
                                {
                                    if (num == -6 || num == 2)
                                    {
                                        cwqq();
                                    }
                                }
                                finally
                                {
                                    cwqp();
                                }
                            }
                        }
                        finally
                        {
                            cwqo();
                        }
                    }
                }
                finally
                {
                    cwqn();
                }
            }

            cwqk = null;
            cwql = null;
            cwqm = null;
            // Resets to the not-yet-enumerated state and drops the nested enumerators.
            cwqe = -2;
        }

        private void cwqn()
        {
            // Each helper first sets the state to the next outer level, so a failing dispose is
            // never retried at the same level.
            cwqe = -1;
            cwqj.Dispose();
        }

        private void cwqo()
        {
            cwqe = -3;
            if (cwqk != null)
            {
                cwqk.Dispose();
            }
        }

        private void cwqp()
        {
            cwqe = -4;
            if (cwql != null)
            {
                cwql.Dispose();
            }
        }

        private void cwqq()
        {
            cwqe = -5;
            if (cwqm != null)
            {
                cwqm.Dispose();
            }
        }

        T0 System.Collections.Generic.IEnumerator<T0>.Current
        {
            [System.Diagnostics.DebuggerHidden]
            get
            {
                return cwqf;
            }
        }

        [System.Diagnostics.DebuggerHidden]
        void System.Collections.IEnumerator.Reset()
        {
            // Restarting is not supported; calling GetEnumerator again returns a usable
            // enumerator.
            throw new System.NotSupportedException();
        }

        object System.Collections.IEnumerator.Current
        {
            [System.Diagnostics.DebuggerHidden]
            get
            {
                return cwqf;
            }
        }

        [System.Diagnostics.DebuggerHidden]
        System.Collections.Generic.IEnumerator<T0> System.Collections.Generic.IEnumerable<T0>.GetEnumerator()
        {
            lff<T0> enumerator;
            // The first call on the creating thread reuses this instance; any other call gets a
            // fresh one. Either way the source is copied from cwqi.
            if (cwqe == -2 && cwqg == System.Environment.CurrentManagedThreadId)
            {
                cwqe = 0;
                enumerator = this;
            }
            else
            {
                enumerator = new lff<T0>(0);
            }

            enumerator.cwqh = cwqi;
            return enumerator;
        }

        [System.Diagnostics.DebuggerHidden]
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return ((System.Collections.Generic.IEnumerable<T0>)this).GetEnumerator();
        }
    }
}
