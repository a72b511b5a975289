/// <summary>
/// Presents content carrying a boolean flag as a checkable editor: CreateContent and Render both
/// set EditorMode.Checked when GetContent().GetFlag() is true, otherwise Unchecked. Render also
/// gives the new node a zero-size EditorRect and installs it through SetContainer.
/// </summary>
internal sealed class ChoiceEditor : ContainerElement<FlagBoundBrush, DrawingSeriesNode, FeatureFlags2>
{
	public ChoiceEditor()
	{
	}

	public override EditorContent CreateContent()
	{
		EditorContent content = new EditorContent();
		content.bpvl(GetContent().GetFlag() ? EditorMode.Checked : EditorMode.Unchecked);
		return content;
	}

	public override void Render(EditorContext context, FeatureFlags2 vertical)
	{
		var flowChartState = new DrawingSeriesNode(GetContent());
		flowChartState.wtj().bpvl(GetContent().GetFlag() ? EditorMode.Checked : EditorMode.Unchecked);
		flowChartState.wtj().bpvh(new EditorRect(context.__n3e0d2b46ee5544d0a1c75fee(), context.__n3e0d2b46ee5544d0a1c75fee(), 0d, 0d));

		SetContainer(flowChartState);
	}

	public override void OnInitialize(DrawingContext2 _)
	{
	}
}
