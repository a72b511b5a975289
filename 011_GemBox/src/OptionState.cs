internal sealed partial class OptionState : ErrorFormatterBase {
    /// <summary>
    /// Stores both arguments unchanged, with no checks.
    /// </summary>
    internal OptionState(int record, bool data) {
        this.record = record;
        this.data = data;
    }
}
