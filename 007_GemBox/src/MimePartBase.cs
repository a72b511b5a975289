/// <summary>
/// Holds a named part's bytes either directly or through a ContentDelegate that produces them on
/// demand, with the expected length stored separately. GetData returns held bytes as they are.
/// Otherwise it calls the provider on every request and rejects results whose length differs.
/// Materialize keeps the result so the provider is not called again. SetData and SetDataProvider
/// reset ChunkSize to -1.
/// </summary>
internal sealed class MimePartBase : ContentPartBase
{
    private int length;
    private byte[] data;
    private ContentDelegate dataProvider;
    internal int ChunkSize = -1;
    internal int ChunkOffset = -1;

    internal MimePartBase(string name, int length, int chunkSize, CompoundFileReader reader)
        : base(name)
    {
        this.length = length;
        ChunkSize = chunkSize;
        // The reader's OpenStream becomes the provider, so bytes are read only when GetData is
        // called.
        dataProvider = new ContentDelegate(reader.OpenStream);
    }

    internal MimePartBase(string name, byte[] data)
        : base(name)
    {
        length = data.Length;
        this.data = data;
    }

    internal MimePartBase(string name, int length, ContentDelegate dataProvider)
        : base(name)
    {
        this.length = length;
        this.dataProvider = dataProvider;
    }

    public int GetLength()
    {
        return length;
    }

    public byte[] GetData()
    {
        if (data != null)
            return data;

        if (dataProvider != null)
        {
            byte[] result = dataProvider.Invoke(this);
            ValidateLength(result);
            return result;
        }

        throw new CompoundFileException(StringPool.GetString(-1530273008));
    }

    public void SetData(byte[] value)
    {
        length = value.Length;
        ChunkSize = -1;
        data = value;
        dataProvider = null;
    }

    public void SetDataProvider(int length, ContentDelegate provider)
    {
        this.length = length;
        ChunkSize = -1;
        data = null;
        dataProvider = provider;
    }

    private void ValidateLength(byte[] value)
    {
        // For example, a provider returning 100 bytes for a stored length of 120 throws here, and
        // nothing is kept.
        if (value.Length != length)
            throw new CompoundFileException(StringPool.GetString(-1530272930) + value.Length.ToString() + StringPool.GetString(-1530272899) + length.ToString() + StringPool.GetString(-1530272867));
    }

    internal void Materialize()
    {
        data = GetData();
        dataProvider = null;
    }
}
