/// <summary>
/// Encryption methods; Unknown, the zero default, carries a null label.
/// </summary>
internal enum EncryptionMethod
{
  [ValueLabel(null, false)]
  Unknown,
  None,
  V2,
  AESV2,
  AESV3,
}
