/// <summary>
/// Extension that appends text for a node to a drawing context through fdn and returns the same
/// context so calls can chain.
/// </summary>
internal static class WriterExtensions2 {
    public static DrawingContext2 AppendText(this DrawingContext2 context, System.ReadOnlySpan<char> text, ItemNodeBase node) {
        new fdn(context).baeg(text, node);
        return context;
    }
}
