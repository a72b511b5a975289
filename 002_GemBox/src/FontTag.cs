/// <summary>
/// Specifies the scaler.
/// </summary>
internal enum FontTag : uint {

	/// <summary>
	/// Specifies TrueType scaler.
	/// </summary>
	_0x00010000 = 65536u,

	/// <summary>
	/// Specifies CFF Data.
	/// </summary>
	OTTO = 1330926671u,

	/// <summary>
	/// Specifies Apple TrueType.
	/// </summary>
	@true = 1953658213u,

	/// <summary>
	/// Specifies Font collection.
	/// </summary>
	ttcf = 1953784678u
}
