/// <summary>
/// Copies the context level into count, then returns null when the level is positive and a fixed
/// table string otherwise.
/// </summary>
internal sealed class EmptyValueRule : ValueCheckBase {
    public EmptyValueRule() {
    }

    protected override string Evaluate(
        bool flag, ParseContext context, Token token, ref ProcessState state, ref string text, ref string format, ref int count) {
        count = context.Level;
        if (count > 0) {
            return null;
        }
        return StringTable.Get(-393161579);
    }
}
