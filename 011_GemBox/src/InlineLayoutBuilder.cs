/*
 * Lays out a table (tc) into given bounds and can resume across calls through an eiy state. When
 * no state is passed, LayoutTable first measures the columns and the table width. LayoutRows then
 * adds rows until the available height runs out, and returns a new eiy that records where to
 * resume. LayoutTable places the resulting box horizontally with GetLeft and moves it down while
 * context.sut() rejects it, laying out again when the moved box overflows the bounds. Cells go
 * through LayoutCells and LayoutCell, which continue a previous row's content when the cell's row
 * index calls for it.
 */
using System;
using System.Collections.Generic;
using System.Linq;


internal sealed partial class InlineLayoutBuilder : PostScriptFunctionBase<tc, fab, eiy>
{
    #region Constructors

    public InlineLayoutBuilder()
    {
    }

    #endregion

    #region Initialization

    /// <summary>
    /// Returns a dbo whose two flags are false and whose two numeric values are zero.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override dbo CreateInitialState()
    {
        dbo metadata = new dbo();
        metadata.zua(false);
        metadata.ztz(false);
        metadata.zud(0d);
        metadata.zue(0d);

        return metadata;
    }

    #endregion

    #region Container

    protected override void SetContainer(att container)
    {
        this.aadd = container;
    }

    /// <summary>
    /// A non-null overrideContainer wins; otherwise the regular container is stored in aadd.
    /// </summary>
    protected override void SetContainer(att container, att overrideContainer)
    {
        this.aadd = overrideContainer ?? container;
    }

    #endregion

    #region Calculate

    /// <summary>
    /// Passes this.jjg as isFirst. The brx context is built fresh from jjk(), jjj() and the stored
    /// container.
    /// </summary>
    public override void Layout(chz bounds, eiy state)
    {
        this.ofb(
            LayoutTable(this.oey(), bounds, this.jjg, state,
                new brx(this.jjk(), this.jjj(), this.aadd, false)));
    }

    /// <summary>
    /// Hands the lines to anc.mss together with the current result's row collection and the left,
    /// top and width of its bounds. A new brx is built here exactly as in Layout.
    /// </summary>
    public override void ArrangeLines(aiu lines)
    {
        anc.mss(lines, this.ofa().adeh().agzy(), this.ofa().amoi().zui().__n27d6b8fd23f21ed9a761251e(),
        this.ofa().amoi().zui().__n3808c29372610d58a4804a30(), this.ofa().amoi().zui().__nec7488a94a5d1b3d0f99b044(),
            new brx(this.jjk(), this.jjj(), this.aadd, false));
    }

    #endregion

    #region Computation

    /// <summary>
    /// A null state means this is the first call for the table, so columns are measured and a new
    /// eiy is made from the min/max widths. A non-null state resumes at its agzt() row.
    /// </summary>
    private static fab LayoutTable(tc table, chz bounds, bool isFirst, eiy state, brx context)
    {
        aqr firstRow = state?.agzt() ?? table.wto().First();
        if (state == null)
        {
            double minWidth;
            double maxWidth;

            MeasureColumns(table, bounds.__nec7488a94a5d1b3d0f99b044(), context, out minWidth, out maxWidth);
            table.izj(MeasureTableWidth(table, context));

            state = new eiy(minWidth, maxWidth, table, isFirst);
        }

        // The bounds' height is the budget for rows, and top margins start enabled.
        eiy rowsState = LayoutRows(state, bounds.__n00df060e700108c2e806121e(), true, isFirst, context);
        cli rows = rowsState.agzy();
        rows.wtp(true);

        double left = GetLeft(rows, bounds.__n27d6b8fd23f21ed9a761251e(),
            bounds.__nec7488a94a5d1b3d0f99b044(), __ndc0e9c3658a1a3ed1ec94274((dmx)table.zbc().xbf()));

        if (table.izl() != null)
        {
            // The rows laid out here begin at firstRow's index in the table, so their nlz() values
            // are copied back with that offset.
            int offset = table.wto().IndexOf(firstRow);
            for (int i = 0; i < rows.wto().Count; ++i)
            {
                table.wto()[i + offset].nln(rows.wto()[i].nlz());
            }

            // The heights callback runs only when the returned state reports this flag. It
            // receives every table row's nma(), not just the rows laid out on this call.
            if (rowsState.__n1a2819c2659e741675c83e8d())
            {
                double[] heights = new double[table.wto().Count];
                for (int u = 0; u < table.wto().Count; ++u)
                {
                    heights[u] = table.wto()[u].nma();
                }

                table.izl().Invoke(heights);
            }
        }

        // A table with no laid-out rows gets height 0 instead of wtt().
        dau box = new dau(left, bounds.__n3808c29372610d58a4804a30(), rows.wts(), rows.wto().Count == 0 ? 0d : rows.wtt());

        bool fits = true;
        double? position = null;
        bool canMove = false;
        // Each rejected check marks the table as not fitting. If the context says the box cannot
        // move, the box takes the returned position and the loop stops.
        while (context.sut()?.__n40a419f4f265421c40a03075(box, out position, out canMove) == false)
        {
            fits = false;
            if (!canMove)
            {
                box.zpt(position.Value);
                break;
            }

            // Moves the box just below the smallest ye() of the context's units that is greater
            // than its current top. For example, with units at 40 and 90 and the top at 50, the
            // box moves to 90.01. When no such unit exists, FirstOrDefault yields 0 and the box
            // steps down by 10.
            double next = context.sut().__n170b299975df757acdae8102().Select(x => x.ye()).OrderBy(x => x).FirstOrDefault(x => x > box.zpu());
            if (next != 0d)
            {
                box.zpu(next + 0.01);
            }
            else
            {
                box.zpu(box.zpu() + 10);
            }
        }

        // A box that was moved and now ends below the bounds is laid out again in the space left
        // under its new top. For example, bounds top 100 and height 500 with the box moved to 300
        // gives a new height of 500 - 300 + 100 = 300. The same state is reused.
        if (!fits && box.zpu() + box.zpw() > bounds.__n3808c29372610d58a4804a30() + bounds.__n00df060e700108c2e806121e())
        {
            return LayoutTable(table, 
                new zz(bounds.__n27d6b8fd23f21ed9a761251e(), box.zpu(), bounds.__nec7488a94a5d1b3d0f99b044(), 
                    bounds.__n00df060e700108c2e806121e() - box.zpu() + bounds.__n3808c29372610d58a4804a30()), isFirst, state, context);
        }

        fab result = new fab(rowsState);
        result.amoi().ztz(!rows.wtw() && (rows.wto().All(x => x.nlq().ahpk()) || rows.wto().First().nlq().ahpj()));
        result.amoi().ztz(new zz(box.zpt(), box.zpu(), box.zpv(), box.zpw()));

        return result;
    }

    /// <summary>
    /// Fills rows from the source table until the height runs out, a row does not fit, or the last
    /// source row is reached. Returns an eiy that records the last row placed, the source row to
    /// resume from, and whether the layout is split, complete or ends on a header. isSplit is set
    /// whenever a row is rejected or removed.
    /// </summary>
    private static eiy LayoutRows(eiy state, double availableHeight, bool applyTopMargins, bool isFirst, brx context)
    {
        // Kept so that a retry without top margins can start again from the full height.
        double initialHeight = availableHeight;
        bool isStart = (state.agzt() == null);
        bool isComplete = false;
        bool isSplit = false;
        bool endsWithHeader = false;
        bool wasFirst = isFirst;

        anc rows = new anc(state.agzr());
        aqr sourceRow = isStart ? state.agzr().wto().First() : state.agzt();

        availableHeight -= rows.__nf2dd2f1fa2f2e7ceb000eaf1(abc.Top);
        ctm layout = context.suu().amle();
        // floatsHeight is the starting height of the current floats. Any growth while rows are
        // laid out is taken out of the available height.
        fpu floats = layout.yso(layout.ysf());
        double floatsHeight = (floats == null) ? 0d : floats.annh();

        while (true)
        {
            // Adds a row built from sourceRow to the working collection. Later branches remove it
            // again with rows.wtz() when it must not stay.
            aqr row = rows.wtp(sourceRow);
            row.nln(sourceRow.nls());

            if (applyTopMargins && row.nmd())
            {
                if (row.nlq().ahpg())
                {
                    applyTopMargins = false;
                }
                else
                {
                    // With no rows collected in state.agzx(), top margins are still charged for
                    // this row but not for later ones.
                    if (state.agzx().Count <= 0)
                    {
                        applyTopMargins = false;
                    }

                    double margins = state.agzz();
                    if (rows.wtx())
                    {
                        // When rows.wtx() holds, the margin grows by whatever state.ahaa() exceeds
                        // the row's nlu(). It never shrinks.
                        margins += Math.Max(state.ahaa() - row.nlu(), 0d);
                    }

                    // A margin that would take all the remaining height is dropped rather than
                    // charged.
                    if (margins >= availableHeight)
                    {
                        applyTopMargins = false;
                    }
                    else
                    {
                        availableHeight -= margins;
                    }
                }
            }

            // This check uses the row's height before its cells are laid out. On failure FitsRow
            // has already removed the row.
            if (!FitsRow(row, availableHeight, state.agzu(), isFirst))
            {
                isSplit = true;
                break;
            }

            // A source row with ahpi() set is taken back out unless it has nmd() and either
            // shrinking is allowed or it is the first row.
            if (sourceRow.nlq().ahpi())
            {
                if (!row.nmd() 
                    || !state.agzu() && !isFirst
                    )
                {
                    isSplit = true;
                    rows.wtz();
                    break;
                }
            }

            bool isHeader = row.nlq().ahph() || isFirst && state.agzr().izm();

            // Skips every cell whose adoz() is 0. A cell with another adoz() is skipped only if it
            // is non-negative or has adpg() set, and either top margins are active or a cell in
            // the same column has a larger Math.Min(adoz(), 0).
            System.Func<dsi, bool> skipCell = x => (
                (x.adoz() == 0) || 
                (applyTopMargins || sourceRow.nlp().Any(y => y.adow() == x.adow() && Math.Min(y.adoz(), 0) > Math.Min(x.adoz(), 0))) &&
                (x.adoz() >= 0 || x.adoz() < 0 && x.adpg()
                )
            );
            System.Func<dsi, double> getHeight = x => x.adpi().adoy();

            LayoutCells(
                sourceRow, row, state.agzs(), state.agzv(), isFirst, context, skipCell, getHeight);

            // If the cells made the floats grow, they are laid out once more with annf set around
            // the call. The second pass then sees the new floats.
            double floatsGrowth = (floats?.annh() ?? 0d) - floatsHeight;
            if (floatsGrowth > 0d)
            {
                floats.annf(true);
                LayoutCells(
                    sourceRow, row, state.agzs(), state.agzv(), isFirst, context, skipCell, x => x.adpi().adoy());
                floats.annf(false);
            }

            double rowHeight = row.nlz();
            if (isHeader)
            {
                // A header row that holds an adpg() cell ends the rows. If every cell with a
                // non-zero adoz() has adpg() set, including when there are none, the header is
                // removed instead.
                if (row.nlp().Any(x => x.adpg()))
                {
                    if (row.nlp().Where(x => x.adoz() != 0).All(x => x.adpg()))
                    {
                        isSplit = true;
                        rows.wtz();
                        break;
                    }

                    if (!row.nlq().ahph())
                    {
                        if (row.nlp().Where(x => x.adoz() == 0).All(x => x.adpg())
                            && !FitsRow(row, availableHeight, state.agzu(), isFirst, rowHeight))
                        {
                            isSplit = true;
                            break;
                        }
                    }

                    if (!isFirst)
                    {
                        if (!row.nlq().ahph() || 
                            row.nlp().Any(x => x.adoz() != 0 && x.adpg())
                            )
                        {
                            isSplit = true;
                            rows.wtz();
                            break;
                        }
                    }

                    endsWithHeader = true;
                    break;
                }
            }
            else if (isStart)
            {
                // A row at the start of the table must fit completely under the bottom spacing,
                // because FitsFirstRow never shrinks it. FitsFirstRow also does not remove the
                // row, so it is removed here.
                if (!FitsFirstRow(row, availableHeight, rowHeight))
                {
                    isSplit = true;
                    rows.wtz();
                    break;
                }
            }
            else
            {
                if (!FitsRow(row, availableHeight, state.agzu(), isFirst, rowHeight))
                {
                    isSplit = true;
                    break;
                }
            }

            if (!row.nmd())
            {
                // Sets the flag on nmf() of a row that lacks nmd().
                row.nmf().nln(true);
            }

            if (endsWithHeader)
            {
                LayoutCells(
                    sourceRow, row, state.agzs(), state.agzv(), isFirst, context, x => x.adpg(), x => x.adpi().aacx());
            }

            if (sourceRow.nme())
            {
                isComplete = true;
                break;
            }
            // nme() marks the last source row; otherwise nmg() advances to the next one.
            sourceRow = sourceRow.nmg();

            if (floats != null)
            {
                double growth = floats.annh() - floatsHeight;
                if (growth > 0d)
                {
                    availableHeight -= growth;
                }
                floatsHeight = floats.annh();
            }

            availableHeight -= rowHeight;
            if (availableHeight <= 0d)
            {
                break;
            }

            isFirst = false;
        }


        // An empty result with top margins applied may just mean the margins took the space. In
        // that case the rows are tried again from the full height with margins off.
        if (rows.wto().Count == 0)
        {
            if (applyTopMargins && state.agzx().Count > 0)
            {
                return LayoutRows(state, initialHeight, false, isFirst, context);
            }
        }
        else
        {
            // After a split or when the height is used up, the remaining cells are laid out from
            // the previous source row unless the current one has nmd() set.
            LayoutRemainingCells(
                !sourceRow.nmd() && (isSplit || availableHeight <= 0d) ? sourceRow.nmf() : sourceRow,
                rows.wto().Last(), state.agzs(), state.agzv(), context);

            // A row is kept if it has nmd() set, if its ahpf() does not satisfy nkk(true), or if
            // its ahpf() is a bpl with a non-exact height.
            List<aqr> keptRows = rows.wto().Where(x => x.nmd() || !x.nlq().ahpf().nkk(true) || x.nlq().ahpf() is bpl height && height.adcf() != bxb.Exact).ToList();

            // On an incomplete layout, trailing rows with ahpj() set are stripped. sourceRow steps
            // back once for each stripped row unless the layout ended on a header. A table's first
            // layout always keeps at least one row.
            if (!isComplete && rows.wto().Any(x => x.nlo() >= keptRows.Count && !x.nlq().ahpj()))
            {
                while (rows.wto().Count > 0 && (rows.wto().Last().nlq().ahpj()
                    && (rows.wto().Count > 1 || !wasFirst)))
                {
                    rows.wtz();

                    if (!endsWithHeader)
                    {
                        sourceRow = sourceRow.nmf();
                    }

                    isSplit = true;
                    endsWithHeader = false;
                }
            }

            if (applyTopMargins)
            {
                if (rows.wtx())
                {
                    rows.wto().First().nln(false);
                }
                // Rows collected in state.agzx() are put into this layout's collection. The first
                // existing row loses its flag when rows.wtx() holds.
                rows.wtp(state.agzx());
            }

            // Adds the kept rows to state.agzx(), so the next call that applies top margins puts
            // them back.
            state.agzx().AddRange(keptRows);
        }


        // When no row was placed, state.agzs() stays the previous row for the next call.
        return new eiy(state, isStart, isComplete,
            rows.wto().Count == 0 ? state.agzs() : rows.wto().Last(), sourceRow, isSplit, endsWithHeader, isFirst, rows);
    }

    private static bool FitsFirstRow(aqr row, double availableHeight, double rowHeight) =>
        availableHeight - row.nln().__nf2dd2f1fa2f2e7ceb000eaf1(abc.Bottom) >= rowHeight;

    /// <summary>
    /// Returns true when the row's height fits above the bottom spacing. Otherwise a row with nmd()
    /// set may be cut to an exact height, either the space left after nlx() or 0 for the first row
    /// when shrinking is allowed. For example, available 100, bottom 5 and nlx 20 give an exact
    /// height of 75.
    /// </summary>
    private static bool FitsRow(aqr row, double availableHeight, bool canShrink, bool isFirst, double rowHeight)
    {
        cli rows = row.nln();
        if (availableHeight - rows.__nf2dd2f1fa2f2e7ceb000eaf1(abc.Bottom) < rowHeight)
        {
            if (row.nmd() && (canShrink || isFirst))
            {
                double remaining = availableHeight - rows.__nf2dd2f1fa2f2e7ceb000eaf1(abc.Bottom) - row.nlx();
                if (remaining > 0d)
                {
                    row.nln(row.nlq().ahpg(new bpl(remaining, bxb.Exact)));
                    return true;
                }
                else if (canShrink && isFirst)
                {
                    row.nln(row.nlq().ahpg(new bpl(0, bxb.Exact)));
                    return true;
                }
            }
            // A row that cannot be shrunk is removed from the collection here, so callers must not
            // remove it again.
            rows.wtz();
            return false;
        }
        return true;
    }

    private static bool FitsRow(aqr row, double availableHeight, bool canShrink, bool isFirst) =>
        FitsRow(row, availableHeight, canShrink, isFirst, row.nlz());

    #endregion

    #region HelperMethods

    /// <summary>
    /// Subtracts the left and right adox() values from adpd(), with 0 as the floor. For example, 50
    /// - (5 + 5) gives 40, and 8 - (5 + 5) gives 0.
    /// </summary>
    private static double GetContentWidth(dsi cell, out double left, out double right)
    {
        left = cell.adox(abc.Left);
        right = cell.adox(abc.Right);

        return Math.Max(cell.adpd() - (left + right), 0);
    }

    /// <summary>
    /// Lays out one cell's content into contentWidth by height. A negative height yields dkl.abrz.
    /// When the cell's row index is negative, or is zero while continuing a previous row, it
    /// resumes the previous row's content in the same column from absd().
    /// </summary>
    private static dkl LayoutCell(dsi sourceCell, dsi cell, double height, aqr previousRow, bool continuesPrevious, bool forceContent, brx context)
    {
        if (height < 0d)
        {
            return dkl.abrz;
        }

        // The row index is the cell's start row, adov().nlo(), plus its adoz() offset.
        aqr lastRow = cell.adpk().wto()[cell.adov().nlo() + cell.adoz()];

        double contentWidth = GetContentWidth(cell, out double left, out double right);
        cap size = new cap(contentWidth, height);
        mh indent;
        // An indent is built only when the content reports the flag, and it is registered with
        // context.sut() before layout.
        if (!sourceCell.adpi().adpb().__n02c6a88a54c1e181edb6856b())
        {
            indent = null;
        }
        else
        {
            indent = new mh(size.une(), left, right);
            indent.hvr(context.sut());
        }

        int rowIndex = lastRow.nlo() + sourceCell.adoz();
        if (rowIndex < 0 || rowIndex == 0 && continuesPrevious)
        {
            xd previousContent = previousRow.nlp()[cell.adow().tbl()].adpi().adpb();
            if (previousContent.__n627ac8591833b0cfaf24bca5())
            {
                return dkl.abrz;
            }

            dkl previousLayout = (dkl)previousContent;

            // A continued cell gets its properties from aiuf(dwu.Top) before the rest of its
            // content is laid out.
            cell.adov(cell.adpc().aiuf(dwu.Top));
            return dkl.absc(previousLayout.__n42f691df07d9f00833eb49ca(),
                context.sut(previousLayout.__n42f691df07d9f00833eb49ca(), size, previousLayout.absd(), forceContent, indent), indent);
        }

        dsi content = sourceCell.adpi();
        eqp properties = cell.adpc();
        // aium() lifts both limits; a non-zero aiuj() lifts only the height. Both then force the
        // layout through the forceContent argument.
        if (properties.aium())
        {
            size = new cap(double.MaxValue, double.MaxValue);
        }

        if (properties.aiuj() != 0)
        {
            size = new cap(size.unf(), double.MaxValue);
        }

        if (IsInExactHeightRows(content))
        {
            forceContent = true;
        }

        dkl layout = dkl.absc(content.adpb().__n42f691df07d9f00833eb49ca(),
            context.sut(content.adpb().__n42f691df07d9f00833eb49ca(), size, null, forceContent || properties.aiuj() != 0, indent), indent);
        if (!layout.__ne21b24e5b2c5056d4a74d857())
        {
            // With aium() set, each line's width becomes its own measured ahbe(). Every line also
            // receives the cell's aiuj() value.
            if (properties.aium())
            {
                foreach (flo line in layout.absc())
                {
                    line.amoi().zui().__nec7488a94a5d1b3d0f99b044(line.amok().ahbe());
                }
            }

            foreach (flo line in layout.absc())
            {
                line.amoi().ztz(properties.aiuj());
            }
        }

        return layout;
    }

    /// <summary>
    /// True only when every row from the cell's start row to its adoz() offset has an exact height,
    /// the content is not empty, and the content's aqty is an eft paragraph that meets both checks
    /// below. A negative adoz() first moves to the cell returned by adpi().
    /// </summary>
    private static bool IsInExactHeightRows(dsi cell)
    {
        if (cell.adoz() == 0)
        {
            return false;
        }
        else if (cell.adoz() < 0)
        {
            cell = cell.adpi();
        }

        for (int i = cell.adoz(); i >= 0; --i)
        {
            if (cell.adpk().wto()[cell.adov().nlo() + i].nlq().ahpf().sfh() != bxb.Exact)
            {
                return false;
            }
        }

        if (cell.adpb().__n42f691df07d9f00833eb49ca().Count == 0)
        {
            return false;
        }

        if (cell.adpb().__n42f691df07d9f00833eb49ca().aqty is eft paragraph)
        {
            if (paragraph.__n161fc6053785f875eb7f3e6a().nqk() != 0 && (paragraph.__n161fc6053785f875eb7f3e6a().aqmd as air)?.lqp() == false)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Lays out each cell of sourceRow into the matching cell of row. The target cell sits offset
    /// rows earlier, where offset is -adoz() for non-positive adoz(), capped at the row index. For
    /// example, at row 3 an adoz() of -5 gives offset 3, and a positive adoz() gives 0.
    /// </summary>
    private static void LayoutCells(
        aqr sourceRow, aqr row, aqr previousRow, bool continuesPrevious, bool forceContent, brx context, Func<dsi, bool> skipCell, Func<dsi, double> getHeight)
    {
        cli rows = row.nln();
        foreach (dsi sourceCell in sourceRow.nlp())
        {
            int offset = Math.Min(row.nlo(), sourceCell.adoz() > 0 ? 0 : -sourceCell.adoz());
            dsi cell = rows[row.nlo() - offset, sourceCell.adow().tbl()];
            if (!sourceCell.adpg())
            {
                cell.adov(sourceCell.adox());
            }

            if (skipCell(sourceCell))
            {
                // A skipped cell with null content, positive adoy() and adoz() of 0 still passes
                // its height to rows.wtp().
                if (sourceCell.adpb().__n42f691df07d9f00833eb49ca() == null && sourceCell.adoy() > 0 && sourceCell.adoz() == 0)
                {
                    rows.wtp(cell, sourceCell.adpi().adoy(), offset);
                }

                continue;
            }

            offset = Math.Min(row.nlo(), sourceCell.adoz() > 0 ? 0 : -sourceCell.adoz());
            cell = rows[row.nlo() - offset, sourceCell.adow().tbl()];
            rows.wtp(cell, sourceCell.adpi().adoy(), offset);

            // Flagged units of this cell's content are removed from the context's list before the
            // cell is laid out. Afterwards they are marked with yja(true) and added back.
            if (cell.adpb().__n02c6a88a54c1e181edb6856b() && context.sut() != null)
            {
                foreach (cri unit in ((chi)cell.adpb()).__na96467495dafaeada4f30a05().__n170b299975df757acdae8102())
                {
                    if (unit.yjo())
                    {
                        context.sut().__n170b299975df757acdae8102().Remove(unit);
                    }
                }
            }

            cell.adov(LayoutCell(sourceCell, cell, getHeight(cell), previousRow, continuesPrevious, forceContent, context));

            if (cell.adpb().__n02c6a88a54c1e181edb6856b() && context.sut() != null)
            {
                foreach (cri unit in ((chi)cell.adpb()).__na96467495dafaeada4f30a05().__n170b299975df757acdae8102())
                {
                    if (unit.yjo())
                    {
                        unit.yja(true);
                        context.sut().__n170b299975df757acdae8102().Add(unit);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Only cells with adpg() set are laid out here, at their aacx() height and without forcing
    /// content.
    /// </summary>
    private static void LayoutRemainingCells(aqr sourceRow, aqr row, aqr previousRow, bool continuesPrevious, brx context)
    {
        aqr lastRow = row;
        LayoutCells(sourceRow, lastRow, previousRow, continuesPrevious, false, context, x => !x.adpg(), x => x.adpi().aacx());
    }

    /// <summary>
    /// Puts table.izj() into a single paragraph, lays it out at unlimited width, and returns the
    /// result's measured width.
    /// </summary>
    private static double MeasureTableWidth(tc table, brx context)
    {
        cmd content = new cmd(table);
        eft paragraph = new eft();
        paragraph.aghs(table.izj());
        content.Add(paragraph);
        return dkl.absc(content, context.sut(content, double.MaxValue), null).__n0ead26abbf0514eac508724d();
    }

    private static void MeasureColumns(
        tc table, double availableWidth, brx context, out double minWidth, out double maxWidth)
    {
        // ziq() chooses between measuring cell content and using only each cell's declared width.
        Converter<dsi, cdd> measure = table.__n7b87a8073baad9ee3eb9f6af().ziq() ?
            x => GetCellWidth(x, context) : new Converter<dsi, cdd>(GetDefaultCellWidth);

        double[] widths = blf.rfj(table, AdjustAvailableWidth(table, availableWidth), measure, out minWidth, out maxWidth);

        // blf.rfj returns one width per column, in the same order as wtq(), and each width is
        // stored on its column.
        for (int i = 0; i < table.wtq().Count; ++i)
        {
            table.wtq()[i].tbn().alxd(widths[i]);
        }

        table.izk()?.Invoke(widths);

        // The table's left and right spacing is added to both widths, plus zit() when it is
        // positive. For example, 2 + 3 with zit 10 adds 15, while zit -4 adds only 5.
        double margins = table.__nf2dd2f1fa2f2e7ceb000eaf1(abc.Left) + table.__nf2dd2f1fa2f2e7ceb000eaf1(abc.Right) + 
            (table.__n7b87a8073baad9ee3eb9f6af().zit() > 0 ? table.__n7b87a8073baad9ee3eb9f6af().zit() : 0);

        minWidth += margins;
        maxWidth += margins;
    }

    /// <summary>
    /// Maps the cell's declared width type to a cdd without measuring content. Percent and Point
    /// pass affw() in different argument positions, Auto uses NaN, and any other type throws.
    /// </summary>
    private static cdd GetDefaultCellWidth(dsi cell)
    {
        double margins = cell.adox(abc.Left) + cell.adox(abc.Right);
        switch (cell.adpc().aiuh().affx())
        {
            case ayf.Percent:
                return cdd.uxp(margins, 0d, 0d, cell.adpc().aiuh().affw());

            case ayf.Point:
                return cdd.uxp(margins, 0d, cell.adpc().aiuh().affw());

            case ayf.Auto:
                return new cdd(margins, 0d, 0d, double.NaN, true, true);

            default:
                throw new NotSupportedException();
        }
    }

    /// <summary>
    /// With no content, the cdd comes from the declared width type alone. Otherwise the content is
    /// measured to get minimum and maximum widths, which include the cell's left and right margins.
    /// </summary>
    private static cdd GetCellWidth(dsi cell, brx context)
    {
        double left = cell.adox(abc.Left);
        double right = cell.adox(abc.Right);
        double margins = left + right;

        double minWidth;
        double maxWidth;

        if (cell.adpb().__n42f691df07d9f00833eb49ca() == null)
        {
            ead width = cell.adpc().aiuh();
            switch (width.affx())
            {
                case ayf.Point:
                    return new cdd(margins, margins, width.affw(), double.NaN, false, true);

                case ayf.Percent:
                    return new cdd(margins, margins, margins, width.affw(), false, true);

                default:
                    return new cdd(margins, margins, margins, double.NaN, true, false);
            }
        }

        if (cell.adpc().aiuj() == 0)
        {
            mh indent = cell.adpb().__n02c6a88a54c1e181edb6856b() ? new mh(double.MaxValue, left, right) : null;

            context.sut(cell.adpb().__n42f691df07d9f00833eb49ca(),
                double.MaxValue, indent, out minWidth, out maxWidth, out bool _);
        }
        else
        {
            // With a non-zero aiuj(), the minimum comes from a layout at unlimited width. The
            // maximum comes from a layout at the width given by adov().nly().
            mh indent = cell.adpb().__n02c6a88a54c1e181edb6856b() ? new mh(double.MaxValue, left, right) : null;
            minWidth = dkl.absc(cell.adpb().__n42f691df07d9f00833eb49ca(),
                context.sut(cell.adpb().__n42f691df07d9f00833eb49ca(), double.MaxValue, indent), indent).__n0ead26abbf0514eac508724d();

            indent = cell.adpb().__n02c6a88a54c1e181edb6856b() ? new mh(cell.adov().nly(), 0, 0) : null;
            maxWidth = dkl.absc(cell.adpb().__n42f691df07d9f00833eb49ca(),
                context.sut(cell.adpb().__n42f691df07d9f00833eb49ca(), cell.adov().nly(), indent), indent).__n0ead26abbf0514eac508724d();
        }

        minWidth += margins;
        maxWidth += margins;

        // A Point width replaces the measured maximum but never goes below the minimum. For
        // example, min 30 with Point 20 gives max 30.
        maxWidth = Math.Max(minWidth, cell.adpc().aiuh().affx() == ayf.Point ? cell.adpc().aiuh().affw() : maxWidth);
        double percent = cell.adpc().aiuh().affx() == ayf.Percent ? cell.adpc().aiuh().affw() : double.NaN;

        // Without aiul(), the cell cannot narrow below its maximum, so min is set equal to max.
        if (!cell.adpc().aiul())
        {
            minWidth = maxWidth;
        }

        minWidth = ExtendToNestedTable(cell, minWidth);

        return new cdd(margins, minWidth, maxWidth, percent, cell.adpc().aiuh().affx() == ayf.Auto, true);
    }

    /// <summary>
    /// A cell holding just one nested table is at least as wide as that table's zir().affw().
    /// </summary>
    private static double ExtendToNestedTable(dsi cell, double width)
    {
        if (cell.adpb().__n42f691df07d9f00833eb49ca().Count == 1 && cell.adpb().__n42f691df07d9f00833eb49ca().aqty is tc nestedTable)
        {
            return Math.Max(width, nestedTable.__n7b87a8073baad9ee3eb9f6af().zir().affw());
        }
        return width;
    }

    /// <summary>
    /// Caps the width at the narrowest column of the enclosing cdo. A frame inside a paragraph
    /// inside a cdo counts as enclosed when the table's width type is the default. The width then
    /// widens by the table's __nd43 sides or narrows by its left/right spacing, depending on the
    /// container.
    /// </summary>
    private static double AdjustAvailableWidth(cli table, double width)
    {
        awn container = table.zbc().xbf();
        cdo column = container as cdo;
        if (column == null && container is cjl frame && table.__n7b87a8073baad9ee3eb9f6af().zir().affx() == default(ayf)
            && frame.isj().akfo() is eft paragraph && paragraph.aghs().aajh() && paragraph.zbc().xbf() is cdo parentColumn)
        {
            column = parentColumn;
        }
        if (column != null)
        {
            double? minimum = GetMinimumWidth(column.vaf());
            if (minimum.HasValue && minimum.Value < width)
            {
                width = minimum.Value;
            }
        }
        width += __ndc0e9c3658a1a3ed1ec94274((dmx)container) ?
            table.__nd43b7159a6c3e6ea9a1f80ef(abc.Left) + table.__nd43b7159a6c3e6ea9a1f80ef(abc.Right) :
            -(table.__nf2dd2f1fa2f2e7ceb000eaf1(abc.Left) + table.__nf2dd2f1fa2f2e7ceb000eaf1(abc.Right));
        return width;
    }

    /// <summary>
    /// Returns null when mex() is null and double.MaxValue when it is empty; otherwise it returns
    /// the smallest kym().
    /// </summary>
    private static double? GetMinimumWidth(ako columns)
    {
        if (columns.mex() == null)
        {
            return null;
        }

        double minimum = double.MaxValue;
        foreach (aet column in columns.mex())
        {
            if (column.kym() < minimum)
            {
                minimum = column.kym();
            }
        }
        return minimum;
    }

    /// <summary>
    /// Center and Justify center the table in the width. For example, left 10, width 200 and table
    /// width 150 give 35. Left and Right swap edges when ziv() is set, and includeBorders shifts by
    /// the __nd43 and spacing amounts of one side. Any other alignment throws.
    /// </summary>
    private static double GetLeft(cli table, double left, double width, bool includeBorders) =>
        table.__n7b87a8073baad9ee3eb9f6af().zis() switch
        {
            bk.Center or bk.Justify => left + (width - table.wts()) / 2d,

            bk.Left => table.__n7b87a8073baad9ee3eb9f6af().ziv()
                ? left - (includeBorders ? table.__nd43b7159a6c3e6ea9a1f80ef(abc.Right) + table.__nf2dd2f1fa2f2e7ceb000eaf1(abc.Right) : 0d)
                : left + table.__n7b87a8073baad9ee3eb9f6af().zit() + (includeBorders ? -(table.__nd43b7159a6c3e6ea9a1f80ef(abc.Left) + table.__nf2dd2f1fa2f2e7ceb000eaf1(abc.Left)) : 0d),

            bk.Right => table.__n7b87a8073baad9ee3eb9f6af().ziv()
                ? left + width - table.wts() - table.__n7b87a8073baad9ee3eb9f6af().zit() - (includeBorders ? -(table.__nd43b7159a6c3e6ea9a1f80ef(abc.Left) + 
                    table.__nf2dd2f1fa2f2e7ceb000eaf1(abc.Left)) : 0d)
                : left + width - table.wts() + (includeBorders ? table.__nd43b7159a6c3e6ea9a1f80ef(abc.Right) + 
                    table.__nf2dd2f1fa2f2e7ceb000eaf1(abc.Right) : 0d),

            _ => throw new NotSupportedException()
        };

    #endregion
}
