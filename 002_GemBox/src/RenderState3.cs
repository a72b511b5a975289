/// <summary>
/// Mutable holder for one rendering pass: page position, a resource table, image geometry, a pooled
/// pixel buffer with its count, and segment and block arrays. The accessors only get and set, with
/// no validation or derivation, so callers must keep stride, dimensions and pixel count consistent
/// and decide who disposes the pixel buffer.
/// </summary>
internal sealed class RenderState3
{
	private int pageIndex;

	private UintHashTable resources;

	private int width;

	private int height;

	private int stride;

	private System.Buffers.IMemoryOwner<uint> pixelData;

	private int pixelCount;

	private Segment2[] segments;

	private Block[] blocks;

	public RenderState3()
	{
	}

	public int GetPageIndex()
	{
		return pageIndex;
	}

	public void SetPageIndex(int value)
	{
		pageIndex = value;
	}

	public UintHashTable GetResources()
	{
		return resources;
	}

	public void SetResources(UintHashTable value)
	{
		resources = value;
	}

	public int GetWidth()
	{
		return width;
	}

	public void SetWidth(int value)
	{
		width = value;
	}

	public int GetHeight()
	{
		return height;
	}

	public void SetHeight(int value)
	{
		height = value;
	}

	public int GetStride()
	{
		return stride;
	}

	public void SetStride(int value)
	{
		stride = value;
	}

	public System.Buffers.IMemoryOwner<uint> GetPixelData()
	{
		return pixelData;
	}

	public void SetPixelData(System.Buffers.IMemoryOwner<uint> value)
	{
		pixelData = value;
	}

	public int GetPixelCount()
	{
		return pixelCount;
	}

	public void SetPixelCount(int value)
	{
		pixelCount = value;
	}

	public Segment2[] GetSegments()
	{
		return segments;
	}

	public void SetSegments(Segment2[] value)
	{
		segments = value;
	}

	public Block[] GetBlocks()
	{
		return blocks;
	}

	public void SetBlocks(Block[] value)
	{
		blocks = value;
	}
}
