/// <summary>
/// Specifies status codes.
/// </summary>
internal enum StatusCode : uint {

	/// <summary>
	/// Every value is set explicitly, so reordering the members does not change them.
	/// </summary>
	StatusA = 1400136001u,

	StatusE = 1400136005u,

	StatusI = 1400136009u,

	StatusT = 1400136020u,

	StatusM = 1400136013u,

	DinE = 1129193504u,

	DinEPol = 1129193552u,

	DinI = 1129205280u,

	DinIPol = 1129205328u
}
