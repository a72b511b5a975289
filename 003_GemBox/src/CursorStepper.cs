internal sealed class CursorStepper : StepperBase<InputSource, StepResult, StepPosition> {
    public CursorStepper() {
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override TimingOptions CreateDefaultOptions() {
        // Defaults switch off initialization and combining and set both the start delay and the
        // interval to zero.
        TimingOptions options = new TimingOptions();
        options.SetRequiresInitialization(false);
        options.SetRequiresCombine(false);
        options.SetStartDelay(0d);
        options.SetInterval(0d);
        return options;
    }
    protected override void OnInitialize(StepContext context) {
    }
    public override void Advance(RunContext context, StepPosition position) {
        // A null position marks the first step, so a new cursor is built over the source, moved
        // from origin to target, and the result starts at index 0.
        if (position == null) {
            Cursor cursor = new Cursor(GetSource());
            cursor.MoveTo(GetOrigin(), this.GetTarget());
            SetResult(new StepResult(new StepPosition(cursor, 0)));
            return;
        }
        // Later steps keep the same cursor without moving it and only raise the index by one, so
        // index 4 becomes 5.
        SetResult(new StepResult(new StepPosition(position.GetCursor(), position.GetIndex() + 1)));
    }
    protected override void OnCombine(StepContext first, StepContext second) {
    }
    public override void OnVisit(Notification notification) {
        // Report takes the target before the origin, the reverse of the MoveTo argument order.
        GetOutput().Report(notification, this.GetTarget(), GetOrigin());
    }
}
