/// <summary>
/// Bundles a configuration source, a typed store, a log sink and a time provider into one
/// disposable scope for unmanaged, self-comparable T.
/// </summary>
internal sealed class ComponentScope<T> : System.IDisposable where T : unmanaged, ISelfComparable<T> {
	private readonly ConfigSource configSource;
	private readonly TypedStore<T> store;
	private readonly LogSink logSink;
	private readonly TimeProvider timeProvider;

	/// <summary>
	/// References are stored as given, with no null checks.
	/// </summary>
	public ComponentScope(ConfigSource configSource, TypedStore<T> store, LogSink logSink, TimeProvider timeProvider) {
		this.configSource = configSource;
		this.store = store;
		this.logSink = logSink;
		this.timeProvider = timeProvider;
	}

	/// <summary>
	/// Leaves all four held objects untouched.
	/// </summary>
	public void Dispose() {
	}
}
