/// <summary>
/// Holds a settable reference to an owning FrameConfig, which stays null until SetOwner is called.
/// </summary>
sealed class ImageMetadata2
{
	private FrameConfig owner;

	public ImageMetadata2()
	{
	}

	public FrameConfig GetOwner()
	{
		return this.owner;
	}

	public void SetOwner(FrameConfig value)
	{
		this.owner = value;
	}
}
