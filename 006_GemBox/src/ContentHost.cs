internal sealed partial class ContentHost : fnl, iub
{
	private readonly ChildList host;
	private readonly ehz source;

	public ContentHost(ehz source)
	{
		// The child list gets this host before the two base calls run.
		host = new ChildList(this);
		awud(new aat());
		bqee(bpm.acqp);
		this.source = source;
	}
}
