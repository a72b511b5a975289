/// <summary>
/// Barcode encoder.
/// </summary>
internal interface IBarcodeEncoder
{
    /// <summary>
    /// Both are methods, so each call may build a new string.
    /// </summary>
    string GetName();

    string GetDescription();
}
