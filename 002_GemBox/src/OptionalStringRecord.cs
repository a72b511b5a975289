/*
 * A record holding a count and a flag; building its text always reports the count through
 * itemCount, then returns null when disabled and an empty string when enabled.
 */
using System;

internal sealed partial class OptionalStringRecord : SpecialRun {
	internal OptionalStringRecord(int count, bool enabled) {
		this.count = count;
		this.enabled = enabled;
	}
	public int GetCount() {
		return count;
	}
	public bool IsEnabled() {
		return enabled;
	}
	protected override string BuildRecordText(bool measure, NameTable3 nameTable, ContentPaginator paginator, ref ImageState state, ref string prefix, ref string suffix, ref int itemCount) {
		itemCount = GetCount();
		if (!IsEnabled()) {
			return null;
		}
		return String.Empty;
	}
}
