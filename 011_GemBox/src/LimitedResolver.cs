/// <summary>
/// Option node holding a fixed limit and flag; its resolve override always reports the limit
/// through resolvedLimit, returning an empty string when the flag is set and null otherwise.
/// </summary>
internal sealed class LimitedResolver : OptionNode {

	private readonly int limit;
	private readonly bool enabled;

	#region Constructors

	/// <summary>
	/// The index argument becomes the limit and addEmptyPlaceholderText becomes the enabled flag.
	/// </summary>
	internal LimitedResolver(int index, bool addEmptyPlaceholderText) {
		this.limit = index;
		this.enabled = addEmptyPlaceholderText;
	}

	#endregion

	#region Methods

	public int GetLimit() {
		return limit;
	}
	
	public bool IsEnabled() {
		return enabled;
	}

	protected override string __n59785de48beab022f8d8b25b(bool flag, LayoutParams layoutParams, ResolveContext context, ref ResolveState state, ref string prefix, ref string suffix, ref int resolvedLimit) {
		resolvedLimit = GetLimit();
		if (!IsEnabled())
			return null;

		return string.Empty;
	}

	#endregion
}
