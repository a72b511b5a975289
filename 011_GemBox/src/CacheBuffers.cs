/// <summary>
/// Mutable struct holding a count, a byte array and a short array, each with a getter and a setter.
/// Nothing ties the count to either array's length. The getters are readonly members, so calling
/// them on a readonly instance needs no defensive copy.
/// </summary>
internal struct CacheBuffers {
	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private int _count; 
	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private byte[] _bytes;
	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private short[] _shortValues;
	
	public readonly int GetCount() {
		return this._count;
	}
	
	public void SetCount(int value) {
		this._count = value;
	}
	
	public readonly byte[] GetBytes() {
		return this._bytes;
	}
	
	public void SetBytes(byte[] value) {
		this._bytes = value;
	}
	
	public readonly short[] GetShortValues() {
		return this._shortValues;
	}
	
	public void SetShortValues(short[] value) {
		this._shortValues = value;
	}
	
}
