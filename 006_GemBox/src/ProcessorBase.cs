/*
 * Abstract base for grid and raster processors, with a factory that checks configuration before it
 * builds a FilterProcessor. Names is a table of resource-string keys, three rows of four, which
 * Create registers under 'W'. Create requires the value under the first key of the third row to
 * hold exactly two integer tokens, each 0 or 1. Any value other than "0 0" also logs a message at
 * level 2. Subclasses supply the abstract grid and edge operations.
 */
using System;
using System.Text;

internal abstract class ProcessorBase: IFilterSource, IRasterSource, ISizedSource, IEquatableStructure, IPixelGrid, IMutablePixelGrid
{
    /// <summary>
    /// GetNames returns this same array, not a copy.
    /// </summary>
    static readonly string[][] Names =
        new[]
        {
            new[]
            {
                ResourceStrings.GetString(-1865192178),
                ResourceStrings.GetString(-1865212056),
                ResourceStrings.GetString(-1865211983),
                ResourceStrings.GetString(-1865220709)
            },
            new[]
            {
                ResourceStrings.GetString(-1865212292),
                ResourceStrings.GetString(-1865212318),
                ResourceStrings.GetString(-1865212331),
                ResourceStrings.GetString(-1865192002)
            },
            new[]
            {
                ResourceStrings.GetString(-1865212204),
                ResourceStrings.GetString(-1865212217),
                ResourceStrings.GetString(-1865212213),
                ResourceStrings.GetString(-1865175930)
            }
        };

    [System.Runtime.CompilerServices.SpecialName]
    public abstract int GetHeight();

    [System.Runtime.CompilerServices.SpecialName]
    public abstract int GetWidth();

    public abstract bool IsInside(int x, int y);

    public abstract GridCell ReplaceRight(int index, GridCell cell);

    public abstract int GetLineLength(int line);

    public abstract Edge[] GetEdges(int start, int end);

    public abstract Edge[] GetSlice(int start, int end);

    public abstract SubdivisionNode GetPixel(int x, int y);

    public abstract int Compare(int first, int second);

    public abstract GridCell ReplaceLeft(int index, GridCell cell);

    public abstract int Rank(int index);

    public abstract int GetSpacing(int first, int second);

    public abstract int Difference(int first, int second);

    protected internal ProcessorBase(IEquatableStructure source)
        : base(source)
    {
    }

    public static string[][] GetNames()
    {
        return Names;
    }

    public static ProcessorBase Create(IOperations operations, ConfigContext config, StreamFilterSet filters)
    {
        // The keys are registered before any value is read from config.
        config.Register('W', ConfigContext.ToKeySet(Names));

        _ = filters.TableCodec.GetCount();
        var text = string.Empty;

        // If the key has no value, the result is InvalidOperationException, not ArgumentException.
        if (config.GetValue(ResourceStrings.GetString(-1865212204)) == null)
        {
            throw new InvalidOperationException(ResourceStrings.GetString(-1865212425));
        }

        var reader = new ByteText.TokenReader(config.GetValue(ResourceStrings.GetString(-1865212204)));
        // For example, "1 0" passes, while "1" or "1 0 1" throws.
        if (reader.CountTokens() != 2)
        {
            throw new ArgumentException(ResourceStrings.GetString(-1865212884));
        }

        var first = 0;
        text = reader.NextToken();
        try
        {
            // A FormatException becomes an ArgumentException with the bad text appended to the
            // message.
            first = int.Parse(text);
        }
        catch (FormatException)
        {
            throw new ArgumentException(ResourceStrings.GetString(-1865212848) + text);
        }

        // Only 0 and 1 are accepted, so "2 0" throws here.
        if (first < 0 || first > 1)
        {
            throw new ArgumentException(ResourceStrings.GetString(-1865212757));
        }

        var second = 0;
        text = reader.NextToken();
        try
        {
            second = int.Parse(text);
        }
        catch (FormatException)
        {
            throw new ArgumentException(ResourceStrings.GetString(-1865212699) + text);
        }

        if (second < 0 || second > 1)
        {
            throw new ArgumentException(ResourceStrings.GetString(-1865215169));
        }

        // With "0 1" or "1 1" the message is logged, and with "0 0" nothing is logged.
        if (first != 0 || second != 0)
        {
            Diagnostics2.GetLogger().Log(2, ResourceStrings.GetString(-1865215221));
        }

        return new FilterProcessor(operations, filters, first, second);
    }
}
