/// <summary>
/// Adds nothing to its base: the constructor passes both buffer writers, all five flags and the
/// change handler straight through.
/// </summary>
internal sealed class ChangeNotifier : FontSourceContext {
    internal ChangeNotifier(BufferWriter first, BufferWriter second, bool option1, bool option2, bool option3, bool option4, bool option5, System.EventHandler<ChangeEventArgs> changed) : base(first, second, option1, option2, option3, option4, option5, changed) {
    }
}
