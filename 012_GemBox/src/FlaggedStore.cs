/// <summary>
/// Renderer for unmanaged elements that stores the constructor's HDR flag in mda.
/// </summary>
internal sealed class FlaggedStore<T> : RendererBase<T> where T : unmanaged, IElement<T>
{
	public FlaggedStore(bool isHDR)
	{
		this.mda = isHDR;
	}
}
