/*
 * Steps through a range of a byte list one byte at a time, holding the current byte in the base
 * class's end index and -1 once the range is used up; CanRelease advances and says whether a new
 * byte was loaded.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

internal sealed class ByteListEnumerator : DisposableResource {
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private IList<byte> bytes;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int position;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int lastIndex;
	public ByteListEnumerator(IList<byte> bytes)
		: this(bytes, 0, bytes.Count) {
	}

	public ByteListEnumerator(IList<byte> bytes, int offset, int count) {
		this.bytes = bytes ?? throw new ArgumentNullException(ResourceStrings.GetString(-1865058512));
		position = offset;
		// lastIndex is inclusive, so count 0 gives offset - 1 and the range starts empty with -1
		// stored.
		lastIndex = offset + count - 1;
		int current;
		if (position > lastIndex) {
			current = -1;
		} else {
			current = bytes[position];
		}

		SetEndIndex(current);
	}

	protected override void ReleaseResources() {
		bytes = null;
	}

	public override bool CanRelease() {
		if (GetEndIndex() >= 0) {
			int startIndex = GetStartIndex();
			// The start index counts how many bytes have been stepped past.
			SetStartIndex(startIndex + 1);
			position++;
			if (position <= lastIndex) {
				SetEndIndex(bytes[position]);
				return true;
			}

			SetEndIndex(-1);
		}

		return false;
	}
}
