/// <summary>
/// Holds a source key and a target state through plain getters and setters; Clone builds a new
/// context through the private copy constructor, which carries over the source key.
/// </summary>
internal sealed class CopyableContext : CloneableSettings
{
	private SourceKey sourceKey;

	private TargetState targetState;

	public SourceKey GetSourceKey()
	{
		return sourceKey;
	}

	public void SetSourceKey(SourceKey value)
	{
		sourceKey = value;
	}

	public TargetState GetTargetState()
	{
		return targetState;
	}

	public void SetTargetState(TargetState value)
	{
		targetState = value;
	}

	public CopyableContext()
	{
	}

	private CopyableContext(CopyableContext other)
	{
		SetSourceKey(other.GetSourceKey());
	}

	public CloneableSettings Clone()
	{
		return new CopyableContext(this);
	}
}
