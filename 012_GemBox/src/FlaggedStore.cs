internal sealed class FlaggedStore<IMapping> : RendererBase<IMapping> where IMapping : unmanaged, IElement<IMapping>
{
	/// <summary>
	/// Only the HDR flag is recorded here.
	/// </summary>
	public FlaggedStore(bool isHDR)
	{
		this.mda = isHDR;
	}
}
