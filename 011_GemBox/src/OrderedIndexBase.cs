/*
 * Wraps an IRenderTarget together with an int array whose length must match the target's
 * __n25993909f2edaca46186fab7() count. SetValueAt and Reset forward the call to the target, store
 * GetHeight() in arbt and pick a mode from the lookup. Depending on that mode, mappedIndices is
 * either the original array or the result of gzo.bkrx with mode 1 or 2. GetMappedIndex reads
 * mappedIndices, so one of SetValueAt or Reset must run first.
 */
using System;
using System.Linq;

internal abstract class OrderedIndexBase : ebi, dn, IRenderSurface, IGraphicsContext2
{
    protected internal IRenderTarget target;

    protected internal int[] mappedIndices;

    protected internal int[] values;

    private gld lookup;

    private htt thresholds;

    /// <summary>
    /// Throws ArgumentException when the lengths differ, for example a target count of 3 with a
    /// 4-element array.
    /// </summary>
    public OrderedIndexBase(IRenderTarget rectangle, int[] solutionValues, RasterState matrix) : base(rectangle)
    {
        if (solutionValues.Length != rectangle.__n25993909f2edaca46186fab7())
            throw new ArgumentException();

        target = rectangle;
        values = solutionValues;
        lookup = matrix.Lookup;
        thresholds = matrix.Thresholds;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual int GetRank()
    {
        return target.__na9e7d4a41a445d4f14bbc045();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual int GetLength()
    {
        return target.__n34931c932ddd180a65224929();
    }

    public static string[][] GetNames()
    {
        return names;
    }

    private static readonly string[][] names;

    /// <summary>
    /// mappedIndices stays null until SetValueAt or Reset has run, so an earlier call throws
    /// NullReferenceException.
    /// </summary>
    public virtual int GetMappedIndex(int index)
    {
        return mappedIndices[index];
    }

    public override ewa CreateSegment(int rowIndex, int columnIndex)
    {
        return target.__n57c76c1eee6bc1b4c287a8be(rowIndex, columnIndex);
    }

    public override void SetValueAt(int rowIndex, int columnIndex)
    {
        target.__n746aec6d0ced20ce05920141(rowIndex, columnIndex);

        // arbt is the inherited field that feeds both the lookup and the exception messages below.
        arbt = GetHeight();
        int matrixType = 0;

        if ((int)lookup.__n0c783d59aa10a21a74d78adf(arbt) == 0)
            matrixType = 0;
        else
        {
            // At most three threshold checks run. Only all three passing gives mode 1 and none
            // passing gives mode 2. With a count of 2 and both passing, stringMatches is 2, which
            // matches neither case and throws; so below three the only mode reachable from this
            // branch is 2.
            int matrixCount = target.__n25993909f2edaca46186fab7() > 3 ? 3 : target.__n25993909f2edaca46186fab7();
            int stringMatches = 0;
            for (int i = 0; i < matrixCount; i++)
                stringMatches += thresholds.__n711f0fffedb1151200bcfa64(arbt, i) ? 1 : 0;

            if (stringMatches == 3)
                matrixType = 1;
            else if (stringMatches == 0)
                matrixType = 2;
            else
                throw new ArgumentException(StringTable.bvwc(-1060661739) + arbt.ToString());
        }

        switch (matrixType)
        {
            case 0:
                // Assigns the same array reference, not a copy, so later writes to values are
                // visible through mappedIndices.
                mappedIndices = values;
                break;

            case 1:
                mappedIndices = gzo.bkrx(values, 1, null);
                break;

            case 2:
                mappedIndices = gzo.bkrx(values, 2, null);
                break;

            default:
                throw new ArgumentException(StringTable.bvwc(-1060672758) + arbt.ToString());
        }
    }

    /// <summary>
    /// Unlike SetValueAt, takes the mode straight from the lookup with no threshold check; any code
    /// other than 0, 1 or 2 throws.
    /// </summary>
    public override void Reset()
    {
        target.__nec606045c2956576142e547d();

        arbt = GetHeight();
        switch ((int)lookup.__n0c783d59aa10a21a74d78adf(arbt))
        {
            case 0:
                mappedIndices = values;
                break;

            case 1:
                mappedIndices = gzo.bkrx(values, 1, null);
                break;

            case 2:
                mappedIndices = gzo.bkrx(values, 2, null);
                break;

            default:
                throw new ArgumentException(StringTable.bvwc(-1060672758) + arbt.ToString());
        }
    }

    public abstract ContentNode RewriteNode(int rowIndex, int columnIndex, int cultureName, ewa tableStyle, ContentNode drawContext);

    public abstract int GetIndex(int index);

    public abstract ContentNode RewriteNodeWith(int rowIndex, int columnIndex, int cultureName, ewa tableStyle, ContentNode drawContext);
}
