internal static partial class Tracer {
    /// <summary>
    /// Writes message to Trace only when err is at least level, and erq adds a timestamp prefix.
    /// </summary>
    private static void Write(string message, Tracer.LogLevel level) {
        if ((int)err >= (int)level && erq) {
            try {
                System.Diagnostics.Trace.WriteLine(string.Format(StringTable.mem(1824967325) + message, System.DateTime.Now));
            } catch (System.Exception) {
                // If formatting throws, for example on braces in message, another prefix is used
                // without the time.
                System.Diagnostics.Trace.WriteLine(StringTable.mem(1824967306) + message);
            }
        } else if ((int)err >= (int)level) {
            System.Diagnostics.Trace.WriteLine(message);
        }
    }
}
