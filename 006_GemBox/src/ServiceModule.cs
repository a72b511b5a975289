internal sealed class ServiceModule : IDocumentVisitor
{
	/// <summary>
	/// Registers conversion services in the settings registry.
	/// </summary>
	public void Accept(ExecutionSettings settings)
	{
		settings.GetRegistry().meh(egp.auyb(), new aga());
		settings.GetRegistry().mei(egp.auyb(), new hlt());
		settings.GetRegistry().mek(new fji());
	}
}
