internal sealed class PositionStepper : ElementBase<InputItem, StepResult, Cursor> {
	public PositionStepper() {
	}
	[System.Runtime.CompilerServices.SpecialName]
	public override ParserOptions CreateDefaultOptions() {
		ParserOptions 
			value = new ParserOptions();
		value.SetAllowLeading(false);
		value.SetAllowTrailing(false);
		value.SetMinimumLevel(OptionLevel.None);
		value.SetMaximumLevel(OptionLevel.None);
		return value;
	}
	protected override void ResetState() {}
	public override void Advance(IElement element, Cursor cursor) {
		if (cursor == null) {
			SourceBuilder builder = new SourceBuilder(GetSource());
			builder.Append(
				GetLine(), 
				GetColumn(), 
				GetOffset()
			);
			SetResult(
				new StepResult(
					new Cursor(builder, 0)
				)
			);
		}
		else {
			SetResult(
				new StepResult(
					new Cursor(cursor.GetBuilder(), cursor.GetIndex() + 1)
				)
			);
		}
	}
	protected override void Release() {}
	public override void Complete() {
		GetTarget().Remove(GetLine(), GetColumn(), GetOffset());
	}
}
