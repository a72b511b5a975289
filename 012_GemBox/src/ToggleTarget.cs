/// <summary>
/// Stores the constructor's flag in the inherited pzs field and adds nothing else.
/// </summary>
internal sealed class ToggleTarget<T> : SettingsBase<T>
	where T : unmanaged, IPixel<T>
{
	public ToggleTarget(bool enabled) =>
		this.pzs = enabled;
}
