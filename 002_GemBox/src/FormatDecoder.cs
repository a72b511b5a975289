/*
 * Maps ushort values to byte results in one of two modes taken from a CharMapSource: kind 0 looks
 * each value up in a dictionary, and kind 3 walks a list of intervals, each starting at one
 * entry's major value, ending where the next entry's starts and yielding its minor value. Other
 * kinds throw on Advance. As a struct it carries its position by value, so a copy advances
 * independently of the original.
 */
using System;
using System.Collections.Generic;

#region FormatDecoder

internal struct FormatDecoder {
	#region Fields

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly int _kind;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly PackedVersion[] _subsections;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly Dictionary<int, byte> _binaryToIndex;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private ushort _bytes;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private ushort _nextinterval;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private PackedVersion _currentinterval;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private int _posSubslc;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private byte _number;

	#endregion

	#region Constructors

	public FormatDecoder(CharMapSource table) {
		this._kind = table.GetKind();
		this._subsections = table.Subsections;
		this._binaryToIndex = table.BinaryToIndex;
		this._bytes = 0;
		this._posSubslc = 0;

		// A non-empty list needs at least two entries, because the end of the first interval comes
		// from the second; the result stays 0 until Advance runs.
		if (this._subsections.Length != 0) {
			this._currentinterval = this._subsections[0];
			this._nextinterval = this._subsections[1].GetMajor();
		} else {
			this._currentinterval = default(PackedVersion);
			this._nextinterval = 0;
		}

		this.SetCurrentValue(0);
	}

	#endregion

	#region Methods

	public readonly byte GetCurrentValue() {
		return this._number;
	}

	private void SetCurrentValue(byte idx) {
		this._number = idx;
	}

	public void Advance(ushort seek) {
		switch (this._kind) {
			case 0:
				// Kind 0 throws KeyNotFoundException when a value is not in the map.
				this.SetCurrentValue(this._binaryToIndex[seek]);
				this._bytes = seek;
				break;
			case 3:
				if (seek >= this._currentinterval.GetMajor() && seek < this._nextinterval) {
					this.SetCurrentValue(this._currentinterval.GetMinor());
				} else {
					// Kind 3 moves at most one interval forward per call, so values must not go
					// back or skip an interval: with majors 0, 10, 20 and current [0, 10), 12
					// moves to [10, 20) but 25 throws. The last entry only ends the previous
					// interval and cannot become current.
					this._posSubslc++;
					this._currentinterval = this._subsections[this._posSubslc];
					this._nextinterval = this._subsections[this._posSubslc + 1].GetMajor();
					if (seek >= this._currentinterval.GetMajor() && seek < this._nextinterval) {
						this.SetCurrentValue(this._currentinterval.GetMinor());
					} else {
						throw new NotSupportedException();
					}
				}
				this._bytes = seek;
				break;
			default:
				throw new NotSupportedException();
		}
	}
	#endregion
}
#endregion
