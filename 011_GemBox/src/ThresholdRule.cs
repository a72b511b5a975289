internal sealed partial class ThresholdRule : ValueCheckBase {
    internal ThresholdRule(int limit, bool enabled) {
        threshold = limit;
        isEnabled = enabled;
    }

    public int Threshold() {
        return threshold;
    }

    public bool IsEnabled() {
        return isEnabled;
    }

    /// <summary>
    /// count always receives the threshold, even when the rule is disabled. The result is null when
    /// disabled and an empty string otherwise.
    /// </summary>
    protected override string Evaluate(
        bool flag, ParseContext context, Token token, ref ProcessState state, ref string text, ref string format, ref int count) {
        count = Threshold();
        if (!IsEnabled()) {
            return null;
        }
        return string.Empty;
    }
}
