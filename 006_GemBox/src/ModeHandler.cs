internal sealed class ModeHandler : HandlerBase<Input, Request, Context>
{
	public ModeHandler()
	{
	}
	public override Frame CreateInitialState()
	{
		Frame frame = new Frame();
		frame.Add(GetSource().IsExpanded() ? ViewMode.Expanded : ViewMode.Collapsed);
		return frame;
	}
	public override void Process(Packet packet, Context context)
	{
		Request request = new Request(GetSource());
		request.GetItems().Add(GetSource().IsExpanded() ? ViewMode.Expanded : ViewMode.Collapsed);
		request.GetItems().Add((Packet)new Bounds(packet.ReadLength(), packet.ReadLength(), (Length)0, (Length)0));
		Emit(request);
	}
	public override void Finish()
	{
	}
}
