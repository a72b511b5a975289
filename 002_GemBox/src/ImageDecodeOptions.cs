/// <summary>
/// Adds one boolean to NumberFormatBase; the ninth constructor flag is kept for GetExtraFlag.
/// </summary>
internal sealed class ImageDecodeOptions : NumberFormatBase {
	private readonly bool extraFlag;

	internal ImageDecodeOptions(byte[] data, int offset, bool first, bool second, bool third, bool fourth, bool fifth, bool sixth, bool extra)
		: base(data, offset, first, second, third, fourth, fifth, sixth) {
		extraFlag = extra;
	}

	internal bool GetExtraFlag() {
		return extraFlag;
	}
}
