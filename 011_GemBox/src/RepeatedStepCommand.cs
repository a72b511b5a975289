/// <summary>
/// Calls ByteStream.Step as many times as the settings' repeat count; a count of zero or less does
/// nothing.
/// </summary>
internal sealed class RepeatedStepCommand : CommandBase
{
	public RepeatedStepCommand(DebugSettings settings) : base(settings) { }

	public override void Execute()
	{
		for (var i = 0; i < GetSettings().GetRepeatCount(); i++)
			ByteStream.Step();
	}
}
