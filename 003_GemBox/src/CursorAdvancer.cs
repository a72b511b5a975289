sealed class CursorAdvancer : LayoutEngineBase<StepContext, StepResult, Position>
{
	#region Cursor advancing

	public CursorAdvancer() { }

	public override Headers CreateDefaultState()
	{
		Headers headers = new Headers();
		headers.SetShowRowHeaders(false);
		headers.SetShowColumnHeaders(false);
		headers.SetRowHeaderWidth(default(Measure));
		headers.SetColumnHeaderHeight(default(Measure));
		return headers;
	}

	protected override void OnStart() { }


	public override void AdvancePosition(ILayoutBox box, Position position)
	{
		if (position == null)
		{
			var nrow = new CursorBuilder (GetSource () );
			nrow.Initialize (GetStart (), GetEnd (), GetStep ());
			Emit (new StepResult (new Position(nrow, 0)));
		}
		else
			Emit(new StepResult( new Position(position.GetBuilder(),  position.GetIndex()+1)));
	}

	protected override void OnEnd() { }

	public override void Flush()
	{
		GetCurrent().Complete (GetStart (), GetEnd (), GetStep () );
	}


	#endregion
}
