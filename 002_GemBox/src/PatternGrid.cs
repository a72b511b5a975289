/*
 * Builds per-cell pairs of horizontal and vertical filter kernels for a grid indexed by (i, j),
 * choosing between LiftingWaveletFilter and Cdf97Wavelet by name. With no option string, every
 * cell copies its level (default, column, row or cell) from decoderArray's flags and stored names.
 * Otherwise a token string selects rows and columns and assigns filters to them, and a default is
 * derived for cells left over. Either way the constructor ends by checking each cell against
 * decoderArray and throwing on a mismatch. The getters resolve a cell's pair and pick its
 * horizontal (index 0) or vertical (index 1) array.
 */
#pragma warning disable 165

using System;

internal sealed class PatternGrid : RotatableGrid
{
    public PatternGrid(int width, int height, byte componentCount, ConstraintGrid decoderArray, Arguments messageHandler) : base(width, height, componentCount)
    {
        // Registers option 'F' with choices built from KernelBase's entries before the option is
        // read.
        messageHandler.RegisterOptions('F', Arguments.CreateOptions(KernelBase.GetEntries()));

        // A null parameter means no explicit filter string was given, so the settings are copied
        // from decoderArray.
        string? parameter = messageHandler.GetParameter(ResourceStrings.ResolveString(1898337140));
        if (parameter == null)
        {
            if (messageHandler.IsParameterSet(ResourceStrings.ResolveString(1898371440)))
            {
                // When this flag is set, one filter kind becomes the default and no cell-level
                // settings are copied.
                this.SetTag(this.CreateFilters(ResourceStrings.ResolveString(1898336529)));
                return;
            }

            // Cells are walked from the last index down. The flag decoderArray holds for each cell
            // decides the level its setting lives at, and Cells[i][j] records that same level (0
            // default, 1 column, 2 row, 3 cell).
            for (int i = width - 1; i >= 0; i--)
            {
                for (int j = height - 1; j >= 0; j--)
                {
                    switch (decoderArray.GetCellFlag(i, j))
                    {
                        case 0:
                            // The default is set only on the first default cell met; later default
                            // cells just record level 0. The filter kind follows whether
                            // decoderArray's own default names the first kind.
                            if (this.GetTag() == null)
                            {
                                if ((messageHandler.IsParameterSet(ResourceStrings.ResolveString(1898371440))))
                                {
                                    this.SetTag(this.CreateFilters(ResourceStrings.ResolveString(1898336529)));
                                }

                                if (((string)decoderArray.GetTag()!).Equals(ResourceStrings.ResolveString(1898377726)))
                                {
                                    this.SetTag(this.CreateFilters(ResourceStrings.ResolveString(1898336529)));
                                }
                                else
                                {
                                    this.SetTag(this.CreateFilters(ResourceStrings.ResolveString(1898336542)));
                                }
                            }

                            this.Cells[i][j] = 0;
                            break;

                        case 1:
                            // Each column value is created once, and further cells in column j
                            // reuse it.
                            if (!this.HasColumnValue(j))
                            {
                                if (((string)decoderArray.GetColumnValue(j)!).Equals(ResourceStrings.ResolveString(1898377726)))
                                {
                                    this.SetColumnValue(j, this.CreateFilters(ResourceStrings.ResolveString(1898336529)));
                                }
                                else
                                {
                                    this.SetColumnValue(j, this.CreateFilters(ResourceStrings.ResolveString(1898336542)));
                                }
                            }

                            this.Cells[i][j] = 1;
                            break;

                        case 2:
                            if (!this.HasRowValue(i))
                            {
                                if (((string)decoderArray.GetRowValue(i)!).Equals(ResourceStrings.ResolveString(1898377726)))
                                {
                                    this.SetRowValue(i, this.CreateFilters(ResourceStrings.ResolveString(1898336529)));
                                }
                                else
                                {
                                    this.SetRowValue(i, this.CreateFilters(ResourceStrings.ResolveString(1898336542)));
                                }
                            }

                            this.Cells[i][j] = 2;
                            break;

                        case 3:
                            if (!this.HasCellValue(i, j))
                            {
                                if (((string)decoderArray.GetCellValue(i, j)!).Equals(ResourceStrings.ResolveString(1898377726)))
                                {
                                    this.SetCellValue(i, j, this.CreateFilters(ResourceStrings.ResolveString(1898336529)));
                                }
                                else
                                {
                                    this.SetCellValue(i, j, this.CreateFilters(ResourceStrings.ResolveString(1898336542)));
                                }
                            }

                            this.Cells[i][j] = 3;
                            break;

                        // A flag outside 0–3 throws.
                        default:
                            throw new ArgumentException(ResourceStrings.ResolveString(1898336516));
                    }
                }
            }

            return;
        }

        // Tokens are read in order; row and column selections accumulate until a filter token
        // applies them.
        Parsing.TokenReader reader = new Parsing.TokenReader(parameter);
        // scope encodes what has been selected: 0 nothing, 1 columns only, 2 rows only, 3 both.
        // For example, 't0 c1 w…' moves scope 0 → 2 → 3, so the filter goes to cells that are in
        // both the selected rows and the selected columns.
        int scope = 0;
        bool[]? rows = null;
        bool[]? columns = null;

        while (reader.HasMoreTokens())
        {
            string token = reader.NextToken();

            switch (token[0])
            {
                case 'T':
                case 't':
                    // ParseRanges turns the token into a mask of RowCount flags. A second row
                    // token replaces the mask rather than merging with it.
                    rows = RotatableGrid.ParseRanges(token, this.RowCount);
                    scope = scope == 1 ? 3 : 2;
                    break;

                case 'C':
                case 'c':
                    columns = RotatableGrid.ParseRanges(token, this.ColumnCount);
                    scope = scope == 2 ? 3 : 1;
                    break;

                case 'W':
                case 'w':
                    // With the flag parameter set, naming the second filter kind
                    // (case-insensitively) is rejected.
                    if (messageHandler.IsParameterSet(ResourceStrings.ResolveString(1898371440)) && token.ToUpper().Equals(ResourceStrings.ResolveString(1898336542).ToUpper()))
                        throw new ArgumentException(ResourceStrings.ResolveString(1898336545));

                    // The whole token is passed as the filter name, so it must equal one of the
                    // two names CreateFilters accepts, or it throws.
                    KernelBase[][] filters = this.CreateFilters(token);

                    // With nothing selected, the filters become the default.
                    if (scope == 0)
                    {
                        this.SetTag(filters);
                    }
                    else if (scope == 2)
                    {
                        for (int i = rows!.Length - 1; i >= 0; i--)
                        {
                            if (rows[i])
                                this.SetRowValue(i, filters);
                        }
                    }
                    else if (scope == 1)
                    {
                        for (int j = columns!.Length - 1; j >= 0; j--)
                        {
                            if (columns[j])
                                this.SetColumnValue(j, filters);
                        }
                    }
                    else
                    {
                        for (int i = rows!.Length - 1; i >= 0; i--)
                        {
                            for (int j = columns!.Length - 1; j >= 0; j--)
                            {
                                if (rows[i] && columns[j])
                                    this.SetCellValue(i, j, filters);
                            }
                        }
                    }

                    // Selections are cleared so that each one applies only to the filter token
                    // that follows it.
                    scope = 0;
                    rows = null;
                    columns = null;
                    break;

                // Any token not starting with T, C or W throws, naming the token.
                default:
                    throw new ArgumentException(ResourceStrings.ResolveString(1898368694) + token);
            }
        }

        // If no default was given, one is derived: from decoderArray when some cells are still at
        // level 0, otherwise from cell (0, 0).
        if (this.GetTag() == null)
        {
            int defaultCount = 0;
            for (int i = width - 1; i >= 0; i--)
            {
                for (int j = height - 1; j >= 0; j--)
                {
                    if (this.Cells[i][j] == 0)
                        defaultCount++;
                }
            }

            if (defaultCount != 0)
            {
                if (((string)decoderArray.GetTag()!).Equals(ResourceStrings.ResolveString(1898377726)))
                {
                    this.SetTag(this.CreateFilters(ResourceStrings.ResolveString(1898336529)));
                }
                else
                {
                    this.SetTag(this.CreateFilters(ResourceStrings.ResolveString(1898336542)));
                }
            }
            else
            {
                // Every cell has its own setting here, so GetCellValue(0, 0) becomes the default.
                // The entry it came from is then cleared, and the matching cells move back to
                // level 0.
                this.SetTag(this.GetCellValue(0, 0));

                switch (this.Cells[0][0])
                {
                    // Row-level origin: cells in row 0 marked 2 fall back to level 0.
                    case 2:
                        for (int j = height - 1; j >= 0; j--)
                        {
                            if (this.Cells[0][j] == 2)
                                this.Cells[0][j] = 0;
                        }

                        this.RowValues[0] = null;
                        break;

                    // Column-level origin: cells in column 0 marked 1 fall back to level 0.
                    case 1:
                        for (int i = width - 1; i >= 0; i--)
                        {
                            if (this.Cells[i][0] == 1)
                                this.Cells[i][0] = 0;
                        }

                        this.ColumnValues[0] = null;
                        break;

                    // Cell-level origin: only (0, 0) changes, and its entry in ExtraValues is
                    // cleared.
                    case 3:
                        this.Cells[0][0] = 0;
                        this.ExtraValues[ResourceStrings.ResolveString(1898367059)] = null;
                        break;
                }
            }
        }

        // Final check: where decoderArray's cell value names the first kind, the cell here must be
        // empty (all kernels separable); for any other name it must not be. Either mismatch throws
        // with the coordinates.
        for (int i = width - 1; i >= 0; i--)
        {
            for (int j = height - 1; j >= 0; j--)
            {
                if (((string)decoderArray.GetCellValue(i, j)!).Equals(ResourceStrings.ResolveString(1898377726)))
                {
                    if (!this.IsCellEmpty(i, j))
                        throw new ArgumentException(ResourceStrings.ResolveString(1898336667) + i + ResourceStrings.ResolveString(1898437281) + j + ResourceStrings.ResolveString(1898336692));
                }
                else if (this.IsCellEmpty(i, j))
                {
                    throw new ArgumentException(ResourceStrings.ResolveString(1898336667) + i + ResourceStrings.ResolveString(1898437281) + j + ResourceStrings.ResolveString(1898337799));
                }
            }
        }
    }

    private KernelBase[][] CreateFilters(string name)
    {
        // Two arrays of one kernel each: index 0 is read as horizontal and index 1 as vertical.
        KernelBase[][] filters = new KernelBase[2][];
        for (int i = 0; i < 2; i++)
        {
            filters[i] = new KernelBase[1];
        }

        // Names match case-insensitively. The first name gives LiftingWaveletFilter in both
        // directions, the second gives Cdf97Wavelet, and anything else throws.
        if (name.ToUpper().Equals(ResourceStrings.ResolveString(1898336529).ToUpper()))
        {
            filters[0][0] = new LiftingWaveletFilter();
            filters[1][0] = new LiftingWaveletFilter();
            return filters;
        }

        if (name.ToUpper().Equals(ResourceStrings.ResolveString(1898336542).ToUpper()))
        {
            filters[0][0] = new Cdf97Wavelet();
            filters[1][0] = new Cdf97Wavelet();
            return filters;
        }

        throw new ArgumentException(ResourceStrings.ResolveString(1898337891) + name);
    }

    public int GetBitsPerSample(int c, int i)
    {
        // Bits per sample come from the first horizontal kernel only.
        return ((KernelBase[][])ResolveValue(c, i))[0][0].GetBitsPerSample();
    }

    public KernelBase[] GetHorizontalFilters(int c, int i)
    {
        return ((KernelBase[][])ResolveValue(c, i))[0];
    }

    public KernelBase[] GetVerticalFilters(int c, int i)
    {
        return ((KernelBase[][])ResolveValue(c, i))[1];
    }

    public override string ToString()
    {
        string returnValue = string.Empty;

        // Starts with the row and column counts, then adds one entry per cell listing its
        // horizontal kernels and then its vertical kernels.
        returnValue = returnValue + ResourceStrings.ResolveString(1898337983) + this.RowCount + ResourceStrings.ResolveString(1898337965) + this.ColumnCount + ResourceStrings.ResolveString(1898337955);

        for (int i = 0; i < this.RowCount; i++)
        {
            for (int j = 0; j < this.ColumnCount; j++)
            {
                var item = (KernelBase[][])this.ResolveValue(i, j);
                returnValue = returnValue + ResourceStrings.ResolveString(1898338004) + i + ResourceStrings.ResolveString(1898337998) + j + ResourceStrings.ResolveString(1898366549);

                returnValue += ResourceStrings.ResolveString(1898337984);

                for (int l = 0; l < item[0].Length; l++)
                {
                    returnValue = returnValue + ResourceStrings.ResolveString(1898437289) + item[0][l];
                }

                returnValue += ResourceStrings.ResolveString(1898338042);

                for (int l = 0; l < item[1].Length; l++)
                {
                    returnValue = returnValue + ResourceStrings.ResolveString(1898437289) + item[1][l];
                }

                returnValue += ResourceStrings.ResolveString(1898437200);
            }
        }

        return returnValue;
    }

    public bool IsCellEmpty(int c, int i)
    {
        var lhs = this.GetHorizontalFilters(c, i);
        var rhs = this.GetVerticalFilters(c, i);

        // The same index reads both arrays, so the vertical array must be at least as long as the
        // horizontal one; CreateFilters makes both length 1. A cell counts as empty only when
        // every kernel in both arrays is separable.
        for (int l = lhs.Length - 1; l >= 0; l--)
        {
            if (!lhs[l].IsSeparable() || !rhs[l].IsSeparable())
                return false;
        }

        return true;
    }
}
