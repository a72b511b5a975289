/*
 * Writes each entry of an object map as numbered text, starting at 1, with a resource-string
 * separator line after each entry. If a search text is given, the output goes to a StringMatcher
 * instead of the stream. The string resolver, chosen by the resource-index flag, is handed to the
 * writer and normalized against it once all entries are written. SizedNode wraps a non-null value
 * with a text length, two neighbour links and a formatter. The length is measured through that
 * formatter unless a positive length is given.
 */
#region Usings

using System.Diagnostics;
using System.IO;
using System.Text;

#endregion

internal sealed class DocumentWriter3 : DrawingWriter3
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    protected readonly DrawOptions source;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly bool useResourceIndex;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly string searchText;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly bool matchCase;

    public DocumentWriter3(DrawOptions source, bool useResourceIndex, string searchText, bool matchCase)
    {
        this.source = source;
        this.useResourceIndex = useResourceIndex;
        this.searchText = searchText;
        this.matchCase = matchCase;
    }

    /// <summary>
    /// The stream stays open afterwards because the StreamWriter is created with leaveOpen true.
    /// Its 4096-character buffer is flushed when the using block disposes it. When searchText is
    /// set, writing goes to the matcher and not to textWriter.
    /// </summary>
    public void Write(IObjectMap map, string name, Stream stream)
    {
        int index;
        ContentWriter writer;
        IStringResolver resolver;

        if (!this.useResourceIndex)
            resolver = new NullLookup();
        else
            resolver = new ResourceIndexer();

        using (var textWriter = new StreamWriter(stream, Encoding.UTF8, 4096, true))
        {
            if (this.searchText != null)
                writer = new StringMatcher(resolver, this.searchText, this.matchCase);
            else
                writer = new TextContentWriter(resolver, textWriter);

            // map.Count() is called again on every pass and again in the separator test. A map
            // that changes size while entries are stored changes how many entries are written.
            for (index = 0; index < map.Count(); index++)
            {
                writer.Write(ResourceStrings.GetString(-1865028332)).Write(index + 1).WriteNewLine();
                StoreEntry(map, writer, index, this.source);
                // The separator is written between entries here and once more after the loop. For
                // three entries it follows entries 1 and 2 here, and the third gets it from the
                // final WriteLine.
                if (index != map.Count() - 1)
                    writer.WriteLine(ResourceStrings.GetString(-1865028328));
            }

            writer.WriteLine(ResourceStrings.GetString(-1865028328));
            // Normalize runs after every entry and the closing separator, while the text writer is
            // still open inside the using block.
            resolver.Normalize(writer);
        }
    }

    private static void StoreEntry(IObjectMap map, ContentWriter writer, int index, object options)
    {
        map.Store(index, writer, options);
    }
}

internal class SizedNode<T0> : LinkedNode2
{
    /// <summary>
    /// The default formatter is stored once per closed generic type in ToStringCache, so every
    /// SizedNode&lt;T0&gt; of the same T0 shares one FormatValue delegate. The first instance
    /// creates it.
    /// </summary>
    private readonly System.Func<T0, string> formatter = ToStringCache.Formatter ?? (ToStringCache.Formatter = FormatValue<T0>);
    private int length;
    private LinkedNode2 previous;
    private LinkedNode2 next;
    private T0 value;

    public SizedNode(T0 value) : this(value, -1, null)
    {
    }

    public SizedNode(T0 value, int length) : this(value, length, null)
    {
    }

    /// <summary>
    /// A null formatter keeps the shared default. Reset then validates the value and fixes the
    /// length.
    /// </summary>
    public SizedNode(T0 value, int length, System.Func<T0, string> formatter)
    {
        if (formatter != null)
            this.formatter = formatter;
        this.Reset(value, length);
    }

    public int Length()
    {
        return this.length;
    }

    private void SetLength(int length)
    {
        this.length = length;
    }

    public LinkedNode2 Previous()
    {
        return this.previous;
    }

    public void SetPrevious(LinkedNode2 node)
    {
        this.previous = node;
    }

    public LinkedNode2 Next()
    {
        return this.next;
    }

    public void SetNext(LinkedNode2 node)
    {
        this.next = node;
    }

    public T0 GetValue()
    {
        return this.value;
    }

    private void SetValue(T0 value)
    {
        this.value = value;
    }

    public System.Func<T0, string> GetFormatter()
    {
        return this.formatter;
    }

    public void Reset(T0 value)
    {
        this.Reset(value, -1);
    }

    public void Reset(T0 value, int length)
    {
        // Only null references or empty nullable values are rejected. A non-nullable value type
        // never compares equal to null here.
        if (value == null)
            throw new System.ArgumentNullException(nameof(value));

        // A length below 1 means the text is measured: with the default formatter, value 1234
        // gives "1234" and length 4. A positive length is stored as given. The formatter runs
        // before the value field is updated.
        this.SetLength(length < 1 ? this.formatter.Invoke(value).Length : length);
        this.SetValue(value);
    }

    public override string ToString()
    {
        return this.formatter.Invoke(this.GetValue());
    }

    public static string FormatValue<TValue>(TValue value)
    {
        return value.ToString();
    }

    /// <summary>
    /// Because the nested class sits inside the generic SizedNode&lt;T0&gt;, there is one Formatter
    /// slot per T0.
    /// </summary>
    private static class ToStringCache
    {
        public static System.Func<T0, string> Formatter;
    }
}
