/// <summary>
/// Mutable holder for two unsigned 32-bit values and four signed byte components, each with a
/// getter and a setter that stores without checks; all start at zero.
/// </summary>
internal sealed class ProfileHeader {
	private uint version;
	private uint length;
	/// <summary>
	/// The sbyte components range from -128 to 127.
	/// </summary>
	private sbyte red;
	private sbyte green;
	private sbyte blue;
	private sbyte alpha;
	public ProfileHeader() {
	}
	public uint GetVersion() => version;
	public void SetVersion(uint value) {
		version =  value;
	}
	public uint GetLength() => length;
	public void SetLength(uint value) {
		length =  value;
	}
	public sbyte GetRed() => red;
	public void SetRed(sbyte value) {
		red =  value;
	}
	public sbyte GetGreen() => green;
	public void SetGreen(sbyte value) {
		green =  value;
	}
	public sbyte GetBlue() => blue;
	public void SetBlue(sbyte value) {
		blue =  value;
	}
	public sbyte GetAlpha() => alpha;
	public void SetAlpha(sbyte value) {
		alpha =  value;
	}
}
