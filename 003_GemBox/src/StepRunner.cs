/// <summary>
/// Runs one build step against a shared ExecutionState: if CanRun allows, it calls OnBeforeRun,
/// creates a header and a footer only when the state lacks them, always creates and stores new
/// content, then calls OnAfterRun.
/// </summary>
internal abstract class StepRunner
{
	private readonly ExecutionState context;

	protected abstract HeaderPart CreateHeader();

	protected abstract FooterPart CreateFooter();

	protected abstract EmfStreamPartBase CreateContent();

	private protected StepRunner(ExecutionState context)
	{
		this.context = context;
	}

	public ExecutionState GetContext()
	{
		return context;
	}

	public void Run()
	{
		if (CanRun())
		{
			OnBeforeRun();
			if (!GetContext().HasHeader())
				GetContext().SetHeader(CreateHeader());
			if (!GetContext().HasFooter())
				GetContext().SetFooter(CreateFooter());
			EmfStreamPartBase content = CreateContent();
			GetContext().SetContent(content);
			OnAfterRun();
		}
	}

	protected virtual bool CanRun()
	{
		return true;
	}

	protected virtual void OnBeforeRun()
	{
	}

	protected virtual void OnAfterRun()
	{
	}
}
