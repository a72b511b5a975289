/// <summary>
/// Represents the barcode type to create.
/// </summary>
internal enum BarcodeType {

	/// <summary>
	/// Code128 barcode type.
	/// </summary>
	Code128,

	/// <summary>
	/// Code39 barcode type.
	/// </summary>
	Code39,

	/// <summary>
	/// EAN8 barcode type.
	/// </summary>
	EAN8,

	/// <summary>
	/// EAN13 barcode type.
	/// </summary>
	EAN13,

	/// <summary>
	/// JAN8 barcode type.
	/// </summary>
	JAN8,

	/// <summary>
	/// JAN13 barcode type.
	/// </summary>
	JAN13,

	/// <summary>
	/// UPCA barcode type.
	/// </summary>
	UPCA,

	/// <summary>
	/// UPCE barcode type.
	/// </summary>
	UPCE,

	/// <summary>
	/// Codabar barcode type.
	/// </summary>
	Codabar,

	/// <summary>
	/// ITF14 barcode type.
	/// </summary>
	ITF14,

	/// <summary>
	/// QR barcode type.
	/// </summary>
	QR
}
