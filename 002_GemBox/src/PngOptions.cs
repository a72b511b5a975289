/// <summary>
/// Holds an owner frame, a target transform and an index range, given as a first index and a count,
/// in plain settable fields; nothing here checks or combines them.
/// </summary>
internal sealed class PngOptions : IOptions
{
	private BitmapFrame2 _owner;
	private ImageTransform _target;
	private int _firstIndex;
	private int _count;

	public PngOptions()
	{
	}

	public BitmapFrame2 GetOwner()
	{
		return _owner;
	}

	public void SetOwner(BitmapFrame2 owner)
	{
		_owner = owner;
	}

	public ImageTransform GetTarget()
	{
		return _target;
	}

	public void SetTarget(ImageTransform target)
	{
		_target = target;
	}

	public int GetFirstIndex()
	{
		return _firstIndex;
	}

	public void SetFirstIndex(int firstIndex)
	{
		_firstIndex = firstIndex;
	}

	public int GetCount()
	{
		return _count;
	}

	public void SetCount(int count)
	{
		_count = count;
	}
}
