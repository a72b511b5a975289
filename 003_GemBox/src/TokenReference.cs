/*
 * Immutable pair of a CellDataType and an optional label. The one-argument constructor leaves the
 * label null.
 */
using System.Diagnostics;

internal struct TokenReference {

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly CellDataType source;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly string label;

	public TokenReference(CellDataType source) : this(source, null) {}

	public TokenReference(CellDataType source, string label) {

		this.source = source;
		this.label = label;
	}


	public CellDataType GetSource() {

		return this.source;
	}

	public string GetLabel() {

		return this.label;
	}
}
