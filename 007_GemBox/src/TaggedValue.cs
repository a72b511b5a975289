/// <summary>
/// A tagged value that holds a text, indexed data, a key and value pair or raw data.
/// </summary>
internal sealed class TaggedValue
{
    /// <summary>
    /// The tag.
    /// </summary>
    private readonly string tag;

    /// <summary>
    /// The text.
    /// </summary>
    private string text;

    /// <summary>
    /// The name.
    /// </summary>
    private string name;

    /// <summary>
    /// The indexes.
    /// </summary>
    private int[] indexes;

    /// <summary>
    /// The label.
    /// </summary>
    private string label;

    /// <summary>
    /// The key.
    /// </summary>
    private string key;

    /// <summary>
    /// The value.
    /// </summary>
    private string value;

    /// <summary>
    /// The raw data.
    /// </summary>
    private byte[] data;

    /// <summary>
    /// Initializes a new instance of the <see cref="TaggedValue" /> class.
    /// </summary>
    /// <param name="tag">The tag.</param>
    private TaggedValue(string tag)
    {
        this.tag = tag;
    }

    /// <summary>
    /// Gets the tag.
    /// </summary>
    /// <returns>The tag.</returns>
    public string GetTag()
    {
        return tag;
    }

    /// <summary>
    /// Gets the text.
    /// </summary>
    /// <returns>The text.</returns>
    public string GetText()
    {
        return text;
    }

    /// <summary>
    /// Initializes the text.
    /// </summary>
    /// <param name="text">The text.</param>
    private void SetText(string text)
    {
        this.text = text;
    }

    /// <summary>
    /// Gets the name.
    /// </summary>
    /// <returns>The name.</returns>
    public string GetName()
    {
        return name;
    }

    /// <summary>
    /// Initializes the name.
    /// </summary>
    /// <param name="name">The name.</param>
    private void SetName(string name)
    {
        this.name = name;
    }

    /// <summary>
    /// Gets the indexes.
    /// </summary>
    /// <returns>The indexes.</returns>
    public int[] GetIndexes()
    {
        return indexes;
    }

    /// <summary>
    /// Initializes the indexes.
    /// </summary>
    /// <param name="indexes">The indexes.</param>
    private void SetIndexes(int[] indexes)
    {
        this.indexes = indexes;
    }

    /// <summary>
    /// Gets the label.
    /// </summary>
    /// <returns>The label.</returns>
    public string GetLabel()
    {
        return label;
    }

    /// <summary>
    /// Initializes the label.
    /// </summary>
    /// <param name="label">The label.</param>
    private void SetLabel(string label)
    {
        this.label = label;
    }

    /// <summary>
    /// Gets the key.
    /// </summary>
    /// <returns>The key.</returns>
    public string GetKey()
    {
        return key;
    }

    /// <summary>
    /// Initializes the key.
    /// </summary>
    /// <param name="key">The key.</param>
    private void SetKey(string key)
    {
        this.key = key;
    }

    /// <summary>
    /// Gets the value.
    /// </summary>
    /// <returns>The value.</returns>
    public string GetValue()
    {
        return value;
    }

    /// <summary>
    /// Initializes the value.
    /// </summary>
    /// <param name="value">The value.</param>
    private void SetValue(string value)
    {
        this.value = value;
    }

    /// <summary>
    /// Gets the raw data.
    /// </summary>
    /// <returns>The raw data.</returns>
    public byte[] GetData()
    {
        return data;
    }

    /// <summary>
    /// Initializes the raw data.
    /// </summary>
    /// <param name="data">The raw data.</param>
    private void SetData(byte[] data)
    {
        this.data = data;
    }

    /// <summary>
    /// Initializes a text value.
    /// </summary>
    /// <param name="text">The text.</param>
    /// <returns>The tagged value.</returns>
    public static TaggedValue CreateWithText(string text)
    {
        // Text values get a fixed tag; only the text field is set.
        TaggedValue result = new TaggedValue(StringPool.GetString(-1530269863));
        result.SetText(text);

        return result;
    }

    /// <summary>
    /// Initializes an indexed value.
    /// </summary>
    /// <param name="name">The name.</param>
    /// <param name="indexes">The indexes.</param>
    /// <param name="label">The label.</param>
    /// <returns>The tagged value.</returns>
    public static TaggedValue CreateIndexed(string name, int[] indexes, string label)
    {
        // Indexed values get a fixed tag and carry a name, indexes and a label.
        TaggedValue result = new TaggedValue(StringPool.GetString(-1530269831));
        result.SetName(name);
        result.SetIndexes(indexes);
        result.SetLabel(label);

        return result;
    }

    /// <summary>
    /// Initializes a key and value pair.
    /// </summary>
    /// <param name="key">The key.</param>
    /// <param name="value">The value.</param>
    /// <returns>The tagged value.</returns>
    public static TaggedValue CreatePair(string key, string value)
    {
        // Pairs get a fixed tag and carry only a key and a value.
        TaggedValue result = new TaggedValue(StringPool.GetString(-1530269799));
        result.SetKey(key);
        result.SetValue(value);

        return result;
    }

    /// <summary>
    /// Initializes a raw data value.
    /// </summary>
    /// <param name="tag">The tag.</param>
    /// <param name="data">The raw data.</param>
    /// <returns>The tagged value.</returns>
    public static TaggedValue CreateData(string tag, byte[] data)
    {
        // Raw data is the only kind whose tag the caller chooses.
        TaggedValue result = new TaggedValue(tag);
        // The array is stored by reference, not copied.
        result.SetData(data);

        return result;
    }
}
