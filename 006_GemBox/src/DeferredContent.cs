/// <summary>
/// Storage item whose bytes are either held in an array or produced on demand by a
/// ContentGenerator; for reader-backed items the generator is the reader's GetStreamData.
/// GetContent returns the array if there is one. Otherwise it runs the generator with this item and
/// checks the result against the declared length. SetContent swaps the source, and Materialize
/// keeps the generated bytes.
/// </summary>
internal sealed class DeferredContent : StorageItem2
{
	private int length;

	private byte[] content;

	private ContentGenerator generator;

	internal int Offset = -1;

	internal int SourceIndex = -1;

	internal DeferredContent(string name, int length, int offset, CompoundFileReader reader)
		: base(name)
	{
		this.length = length;
		this.Offset = offset;
		this.generator = new ContentGenerator(reader.GetStreamData);
	}

	internal DeferredContent(string name, byte[] content)
		: base(name)
	{
		this.length = content.Length;
		this.content = content;
	}

	internal DeferredContent(string name, int length, ContentGenerator generator)
		: base(name)
	{
		this.length = length;
		this.generator = generator;
	}

	public int GetLength()
	{
		return this.length;
	}

	public byte[] GetContent()
	{
		byte[] array = this.content;
		byte[] result;
		if (array == null)
		{
			if (this.generator != null)
			{
				// The generated array is not kept, so every call runs the generator again until
				// Materialize stores the result.
				byte[] array2 = this.generator.Invoke(this);
				this.ValidateLength(array2);
				result = array2;
			}
			else
			{
				throw new CompoundFileException(ResourceStrings.GetString(-1865303023));
			}
		}
		else
		{
			result = array;
		}

		return result;
	}

	public void SetContent(byte[] content)
	{
		this.length = content.Length;
		// Offset goes back to -1, the value that items not built from a reader start with.
		this.Offset = -1;
		this.content = content;
		this.generator = null;
	}

	public void SetContent(int length, ContentGenerator generator)
	{
		this.length = length;
		this.Offset = -1;
		this.content = null;
		this.generator = generator;
	}

	private void ValidateLength(byte[] data)
	{
		if (data.Length != this.length)
		{
			throw new CompoundFileException(ResourceStrings.GetString(-1865302933) + data.Length.ToString() + ResourceStrings.GetString(-1865302964) + this.length.ToString() + ResourceStrings.GetString(-1865275277));
		}
	}

	internal void Materialize()
	{
		// GetContent must run before the generator is cleared, because it is the generator that
		// produces the bytes.
		this.content = this.GetContent();
		this.generator = null;
	}
}
