internal sealed partial class BatchRenderer<T> : RenderPassBase<T> where T : unmanaged, IBufferElement<T>
{
	public BatchRenderer(IRenderContext context, RenderSettings settings, ResourceTable<T> resources, ExecutionScope executionScope) : base(context, resources, executionScope)
	{
		// The cache settings and the flush flag are read once here, so each later pass uses these
		// captured values.
		this.cachedSettings = settings.GetCacheOptions().GetSettings();
		this.flushOnEnd = settings.GetFlushOnEnd();
	}

	protected override void Execute()
	{
		// The scope is prepared and disposed before any clear or base work runs; the finally
		// disposes it even if Prepare throws.
		IRenderScope<T> scope = new RenderScope<T>(Context, Resources, GetScope());
		try
		{
			scope.Prepare();
		}
		finally
		{
			scope?.Dispose();
		}
		if (flushOnEnd)
		{
			// Runs only when flushOnEnd is set, before base.Execute.
			var clear = new ClearCommand(1F);
			RenderCommands.Execute(clear, Context, Resources, GetScope());
		}
		base.Execute();
	}

	protected override void RenderItem(DrawItem<T> item)
	{
		// A new command is built for each item and disposed after its draw, even if Draw throws.
		var command = new DrawCommand<T>(Context, in cachedSettings, true, Resources, GetScope());
		try
		{
			command.Draw(item);
		}
		finally
		{
			((System.IDisposable)command)?.Dispose();
		}
	}
}
