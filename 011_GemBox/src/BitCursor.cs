/// <summary>
/// Cursor over a byte array that reads and writes one bit at a time, high bit first. Bit index 7 is
/// a byte's top bit, and advancing past index 0 moves to index 7 of the next byte. Being a struct,
/// each copy keeps its own position while sharing the same array.
/// </summary>
internal struct BitCursor : IRenderable, ICursorState {
	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly global::System.Byte[] _data;
	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private global::System.Int32 _dataIndex;
	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private global::System.Int32 _bitIndex;
	
	internal BitCursor(global::System.Byte[] data, global::System.Int32 dataIndex = 0, global::System.Int32 bitIndex = 7) {
		this._data = data;
		this._dataIndex = dataIndex;
		this._bitIndex = bitIndex;
	}
	
	/// <summary>
	/// Only the array itself bounds-checks, so reading past the last byte throws
	/// IndexOutOfRangeException.
	/// </summary>
	public global::System.Int32 ReadBit() => (this._data[this._dataIndex] >> this._bitIndex) & 1;
	
	public void WriteBit(global::System.Int32 value) {
		var mask = 1 << this._bitIndex;
		var dataValue = this._data[this._dataIndex] & ~mask;
		if (value != 0) {
			dataValue |= mask;
		}
		
		this._data[this._dataIndex] = (System.Byte) dataValue;
	}
	
	/// <summary>
	/// Fills the rest of the current byte with the given bit until the cursor is byte-aligned. At
	/// bit index 4, a value of 1 sets bits 4 to 0 and leaves the cursor at bit 7 of the next byte.
	/// When already aligned, it writes nothing.
	/// </summary>
	public void WriteBits(int value) {
		while (this._bitIndex != 7) {
			this.WriteBit(value);
			this.Advance();
		}
	}
	
	public void Advance() {
		if (this._bitIndex == 0) {
			++this._dataIndex;
			this._bitIndex = 7;
		} else {
			--this._bitIndex;
		}
	}
	
	public void Retreat() {
		if (this._bitIndex == 7) {
			--this._dataIndex;
			this._bitIndex = 0;
		} else {
			++this._bitIndex;
		}
	}
	
	/// <summary>
	/// Moves to the start of the next byte unless the cursor already sits on a byte boundary.
	/// </summary>
	public void Render() {
		if (this._bitIndex != 7) {
			++this._dataIndex;
			this._bitIndex = 7;
		}
	}
	
	public override string ToString() => string.Format(global::System.Globalization.CultureInfo.InvariantCulture, StringTable.GetString(-1060706842), this.ReadBit());
	
}
