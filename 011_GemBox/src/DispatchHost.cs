internal sealed partial class DispatchHost : IComponent, IStoreProvider
{
	[System.Runtime.CompilerServices.SpecialName]
	public Store ResolveBinder()
	{
		return this.beql;
	}

	public DispatchHost()
	{
		// The store is built first and receives this host, because the base call below reads it
		// through ResolveBinder and would otherwise get null.
		this.beql = new Store(this);
		base.ankg((bsj)this.ResolveBinder());
	}

	public aid GetDispatcher()
	{
		return this.beqk;
	}

	public void SetDispatcher(aid dispatcher)
	{
		this.beqk = dispatcher;
	}

	public bool IsPaused()
	{
		return this.beqm;
	}

	public void SetPaused(bool paused)
	{
		this.beqm = paused;
	}
}
