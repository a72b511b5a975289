/// <summary>
/// Stores the constructor's flag in the inherited pwa field and adds nothing else.
/// </summary>
internal sealed class ToggleSource<T> : ToggleBase<T>
	where T : unmanaged, IPixel<T>
{
	public ToggleSource(bool enabled) =>
		this.pwa = enabled;
}
