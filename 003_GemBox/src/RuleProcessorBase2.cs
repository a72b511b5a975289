/// <summary>
/// Picks compact or normal layout mode from the context, both for the default options and for each
/// item a rule is applied to.
/// </summary>
internal sealed class RuleProcessorBase2 : RuleProcessorBase<RuleContext, LayoutEditor, RuleState>
{
	public RuleProcessorBase2()
	{
	}

	public override GridOptions CreateDefaultLayout()
	{
		GridOptions options = new GridOptions();
		options.Set(this.GetContext().IsCompact() ? LayoutMode.Compact : LayoutMode.Normal);
		return options;
	}

	public override void ApplyRule(LayoutItem item, RuleState state)
	{
		LayoutEditor editor = new LayoutEditor(this.GetContext());
		editor.GetOptions().Set(this.GetContext().IsCompact() ? LayoutMode.Compact : LayoutMode.Normal);
		editor.GetOptions().Set(new PositionedItem(item.GetOffset(), item.GetOffset(), 0.0, 0.0));
		// Commits only after both the mode and the item's position are set on the editor's
		// options.
		this.Commit(editor);
	}

	public override void Cleanup()
	{
	}
}
