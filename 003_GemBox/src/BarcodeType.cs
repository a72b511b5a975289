/// <summary>
/// Barcode symbologies, from linear codes such as Code128 and EAN to QR.
/// </summary>
internal enum BarcodeType
{
  Code128,
  Code39,
  EAN8,
  EAN13,
  JAN8,
  JAN13,
  UPCA,
  UPCE,
  Codabar,
  ITF14,
  QR,
}
