/*
 * Base for geometry factories that keep a draw context, layout, order, codec and optional outline.
 * Create prepares the options, parses a run list from one option string into a RunLengthIndex,
 * stores a BitmapInfo2 sized from the layout and the index's total weight, and returns a
 * ShapeRenderer. Parse walks tokens from a path tokenizer, turning numbers and "value+count" pairs
 * into runs.
 */
using System;
using System.IO;

internal abstract class GeometryFactoryBase : DrawableBase
{
    protected internal DrawContext context;
    protected internal LayoutState2 layout;
    protected internal int order;
    internal Codec codec;
    internal OutlineBrush outline;

    /// <summary>
    /// The second row holds four entries while the first ends with null.
    /// </summary>
    private static readonly string[][] lookupTable = new string[][]
    {
        new string[] { StringTable.bvwc(-1060652555), StringTable.bvwc(-1060663405), StringTable.bvwc(-1060663482), null },
        new string[] { StringTable.bvwc(-1060666864), StringTable.bvwc(-1060666778), StringTable.bvwc(-1060666456), StringTable.bvwc(-1060665699) }
    };

    public abstract void Prepare();

    public abstract void Complete();

    public GeometryFactoryBase(DrawContext context, int order, Codec codec, LayoutState2 layout) : base(context)
    {
        this.context = context;
        this.layout = layout;
        this.order = order;
        this.codec = codec;
    }

    public virtual void SetOutline(OutlineBrush value)
    {
        outline = value;
    }

    public virtual int GetOrder()
    {
        return order;
    }

    public static string[][] GetLookupTable()
    {
        return lookupTable;
    }

    public static GeometryFactoryBase Create(DrawContext context, PatternOptions options, float scale, Codec codec, LayoutState2 layout)
    {
        // This must run before the option lookup below, because it fills option 'A' from the
        // lookup table.
        options.__na2812f9c39eec88100d2162f('A', PatternOptions.akvo(lookupTable));
        RunLengthIndex index = Parse(options.__n36bba48362b097d3b8a02aff(StringTable.bvwc(-1060666864)), scale);
        int width = layout.aeuc;
        int height = layout.aeud;
        int totalWeight = index.GetTotalWeight();
        // Overwrites the layout's bitmap info as a side effect, so later users of the layout see
        // the new one.
        layout.aeub = new BitmapInfo2(width, height, totalWeight, layout.aetp, (byte)2, options);
        return new ShapeRenderer(context, index, codec, layout, options);
    }

    /// <summary>
    /// A lone number becomes a run with count 0, and "value+count" becomes one run; for "2 3+4" it
    /// appends (2, 0) and then (3, 4).
    /// </summary>
    private static RunLengthIndex Parse(string text, float scale)
    {
        var index = new RunLengthIndex(scale);
        var tokenizer = new ByteConverter.PathTokenizer(new StringReader(text));
        tokenizer.__n9de5e81690273489bdfe6ac5(false);
        ReadNextToken(tokenizer);

        bool hasValue = false;
        bool hasPlus = false;
        float value = 0f;
        while (tokenizer.arvs != -1)
        {
            int token = tokenizer.arvs;
            // A -3 token is allowed only as the last token; anything after it throws.
            if (token == -3)
            {
                ReadNextToken(tokenizer);
                if (tokenizer.arvs != -1)
                    throw new ArgumentException(StringTable.bvwc(-1060665762));
            }
            else if (token == -2)
            {
                if (hasPlus)
                {
                    AppendRun(index, value, (int)tokenizer.arvq);
                    hasValue = false;
                    hasPlus = false;
                }
                else
                {
                    if (hasValue)
                        AppendRun(index, value, 0);
                    value = (float)tokenizer.arvq;
                    hasValue = true;
                }
            }
            else if (token == '+')
            {
                // A '+' is rejected with no pending value or right after another '+'.
                if (!hasValue || hasPlus)
                    throw new ArgumentException(StringTable.bvwc(-1060665852));
                hasPlus = true;
            }
            else
            {
                throw new ArgumentException(StringTable.bvwc(-1060665469));
            }

            ReadNextToken(tokenizer);
        }

        // A trailing '+' with no count after it is an error.
        if (hasPlus)
            throw new ArgumentException(StringTable.bvwc(-1060665469));

        if (hasValue)
            AppendRun(index, value, 0);

        return index;
    }

    private static void ReadNextToken(ByteConverter.PathTokenizer tokenizer)
    {
        try
        {
            tokenizer.__nf7b3b3e4108e9d14208ba4d5();
        }
        catch (IOException)
        {
            // IOException from the tokenizer is rethrown as InvalidOperationException, so callers
            // see only that type for read failures.
            throw new InvalidOperationException(StringTable.bvwc(-1060665627));
        }
    }

    private static void AppendRun(RunLengthIndex index, float value, int count)
    {
        try
        {
            index.Append(value, count);
        }
        catch (ArgumentException ex)
        {
            // Keeps the index's message but adds a prefix; the original exception is not attached
            // as inner.
            throw new ArgumentException(StringTable.bvwc(-1060665814) + ex.Message);
        }
    }
}
