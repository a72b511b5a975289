/// <summary>
/// Runs the stored action with its state on Dispose, so a using block can undo work when it exits.
/// </summary>
internal struct ActionScope<T> : System.IDisposable {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Action<T> action;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T state;
    public ActionScope(System.Action<T> action, T state) {
        this.action = action;
        this.state = state;
    }
    public void Dispose() {
        action.Invoke(state);
    }
}
