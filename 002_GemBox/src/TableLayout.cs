/*
 * Mutable holder of layout numbers with parallel per-slot arrays, all sized by the constructor's
 * size argument, plus a text dump for debugging. Fields are public and written directly by
 * callers, and only SetWeight keeps Total up to date.
 */
using System.Text;

#nullable disable
internal sealed class TableLayout
{
    public int FirstCode;
    public int Start;
    public int Stride;
    public int Limit;
    public int Depth;
    public int[] Counts;
    public int[] Sizes;
    public int[] Weights;
    public int Total;
    public int[][] Groups;
    public int[] Links;

    public TableLayout(int firstCode, int start, int stride, int limit, int size)
    {
        this.FirstCode = firstCode;
        this.Start = start;
        this.Stride = stride;
        this.Limit = limit;
        this.Sizes = new int[size];
        this.Counts = new int[size];
        this.Weights = new int[size];
        this.Groups = new int[size][];
        // Links start at -1 in every slot, while counts, sizes and weights start at 0, each Groups
        // entry starts null, and Depth and Total start at 0.
        this.Links = new int[size];
        for (int i = 0; i < size; i++)
        {
            this.Links[i] = -1;
        }
    }

    /// <summary>
    /// Total is recomputed as the sum of weights from slot 0 through the given index only, not over
    /// the whole array. Example: with weights [2, 3, 5], SetWeight(1, 4) gives Total 2 + 4 = 6,
    /// leaving out the 5 in slot 2.
    /// </summary>
    public void SetWeight(int index, int weight)
    {
        this.Weights[index] = weight;
        this.Total = 0;
        for (int i = 0; i <= index; i++)
        {
            this.Total += this.Weights[i];
        }
    }

    public override string ToString()
    {
        StringBuilder text = new StringBuilder();
        text.Append(ResourceStrings.ResolveString(1898366433)).Append(this.FirstCode)
            .Append(ResourceStrings.ResolveString(1898437281)).Append(this.Start)
            .Append(ResourceStrings.ResolveString(1898437281)).Append(this.Stride)
            .Append(ResourceStrings.ResolveString(1898437281)).Append(this.Limit);
        text.Append(ResourceStrings.ResolveString(1898379784)).Append(this.Depth).Append(ResourceStrings.ResolveString(1898379777));

        if (this.Counts != null)
        {
            // The loop runs over Counts.Length and reads Sizes, Weights and Links at the same
            // position, so those arrays must be at least as long as Counts.
            for (int i = 0; i < this.Counts.Length; i++)
            {
                text.Append(ResourceStrings.ResolveString(1898379812)).Append(i)
                    .Append(ResourceStrings.ResolveString(1898379870)).Append(this.Sizes[i])
                    .Append(ResourceStrings.ResolveString(1898379853)).Append(this.Counts[i])
                    .Append(ResourceStrings.ResolveString(1898379842)).Append(this.Weights[i])
                    .Append(ResourceStrings.ResolveString(1898379895)).Append(this.Links[i]);

                if (this.Groups != null && this.Groups[i] != null)
                {
                    text.Append(ResourceStrings.ResolveString(1898437097));
                    foreach (int member in this.Groups[i])
                    {
                        // A separator follows every member, the last one included.
                        text.Append(member).Append(ResourceStrings.ResolveString(1898437289));
                    }

                    text.Append(ResourceStrings.ResolveString(1898379879));
                }

                text.Append(ResourceStrings.ResolveString(1898437200));
            }
        }

        text.Append(ResourceStrings.ResolveString(1898379935)).Append(this.Total);
        return text.ToString();
    }
}
#nullable restore
