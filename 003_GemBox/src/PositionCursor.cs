/// <summary>
/// Steps a position forward through a sequence. The first Advance creates a SpanBuilder seeded with
/// ozc(), ozb() and oyz() at index 0, and each later call moves one index on. Flush passes those
/// same three values to qqd().iwr.
/// </summary>
internal sealed class PositionCursor : CursorBase<RecordSource, CursorState, CursorPosition> {
    public PositionCursor() {
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override CursorOptions CreateInitialState() {
        CursorOptions options = new CursorOptions();
        options.eul(false);
        options.euk(false);
        options.euo(OptionFlag.None);
        options.eup(OptionFlag.None);
        return options;
    }
    protected override void OnStart() {
    }
    public override void Advance(CursorContext context, CursorPosition position) {
        if (position == null) {
            SpanBuilder builder = new SpanBuilder(qqb());
            builder.pdi(ozc(), ozb(), oyz());
            qqe(new CursorState(new CursorPosition(builder, 0)));
            return;
        }
        // Carries pka() forward unchanged and adds one to pkb(), so a position at index 3 becomes
        // index 4.
        qqe(new CursorState(new CursorPosition(position.pka(), position.pkb() + 1)));
    }
    protected override void OnStop() {
    }
    public override void Flush() {
        qqd().iwr(ozc(), ozb(), oyz());
    }
}
