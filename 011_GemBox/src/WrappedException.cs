/// <summary>
/// Library exception pairing a pending operation with its error details. The message and help link
/// both come from the ErrorInfo, and no inner exception is kept.
/// </summary>
internal sealed class WrappedException : LibraryException {
	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly PendingOperation _operation;
	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly ErrorInfo _info;
	
	public WrappedException(PendingOperation operation, ErrorInfo info) : base(info.GetMessage(), null) {
		this._operation = operation;
		this._info = info;
	}
	
	public PendingOperation GetInner() {
		return this._operation;
	}
	
	public ErrorInfo GetInfo() {
		return this._info;
	}
	
	public override string HelpLink {
		get {
			return this.GetInfo().GetHelpLink();
		}
		// HelpLink is read-only here, and assigning it throws NotSupportedException.
		set {
			throw new global::System.NotSupportedException();
		}
	}
	
}
