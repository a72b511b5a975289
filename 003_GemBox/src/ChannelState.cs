/// <summary>
/// Holds the settings of one channel: a target complexity level, a mode, a channel index,
/// visibility and lock flags, an offset and two four-slot count arrays. Only SetMode and SetChannel
/// pass their value to Guard.CheckRange first, with bounds 0 to 63 and 0 to 7. The other setters
/// store any value.
/// </summary>
internal sealed class ChannelState
{

	// Private fields

	private int _mode;
	private int _channel;
	private ComplexityLevel _target;
	private bool _visible;
	private int _offset;
	private bool _locked;
	private readonly int[] _counts;
	private readonly int[] _secondaryCounts;


	// Constructors

	public ChannelState()
	{
		// Both arrays are readonly with four slots. The getters return these same instances, so
		// callers write counts straight into this object.
		_counts = new int[4];
		_secondaryCounts = new int[4];
	}


	// Public methods

	public ComplexityLevel GetTarget()
	{
		return _target;
	}
	public void SetTarget(ComplexityLevel value)
	{
		_target = value;
	}
	public int GetMode()
	{
		return _mode;
	}
	public void SetMode(int value)
	{
		Guard.CheckRange(value, 0, 63, StringTable.GetLabel(-535582359));
		_mode = value;
	}
	public int GetChannel()
	{
		return _channel;
	}
	public void SetChannel(int value)
	{
		Guard.CheckRange(value, 0, 7, StringTable.GetLabel(-535582565));
		_channel = value;
	}
	public bool IsVisible()
	{
		return _visible;
	}
	public void SetVisible(bool value)
	{
		_visible = value;
	}
	public int GetOffset()
	{
		return _offset;
	}
	public void SetOffset(int value)
	{
		_offset = value;
	}
	public bool IsLocked()
	{
		return _locked;
	}
	public void SetLocked(bool value)
	{
		_locked = value;
	}
	public int[] GetCounts()
	{
		return _counts;
	}
	public int[] GetSecondaryCounts()
	{
		return _secondaryCounts;
	}
}
