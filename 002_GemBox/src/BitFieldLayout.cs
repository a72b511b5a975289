/// <summary>
/// Keeps each of the four channel bit widths from the depth info, the largest value each width
/// holds (5 bits gives 31), and an optional color profile.
/// </summary>
internal sealed class BitFieldLayout<T0> : ChannelLayoutBase<T0> where T0 : unmanaged, IPixelValue<T0> {
	public BitFieldLayout(ColorProfile? profile, BitDepthInfo depth) {
		firstBits = depth.FirstBits;
		secondBits = depth.SecondBits;
		thirdBits = depth.ThirdBits;
		fourthBits = depth.FourthBits;
		firstMax = (1 << firstBits) - 1f;
		secondMax = (1 << secondBits) - 1f;
		thirdMax = (1 << thirdBits) - 1f;
		fourthMax = (1 << fourthBits) - 1f;
		this.profile = profile;
	}
}
