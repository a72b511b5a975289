/*
 * Holds an object identifier string with its encoded parameter bytes; ToOid prefers the entry the
 * hash algorithm map knows and otherwise builds an Oid whose value and friendly name are both the
 * raw string.
 */
using GemBox.Email;
using System.Security.Cryptography;

internal readonly struct AlgorithmIdentifier2
{
  [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
  private readonly string value;

  [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
  private readonly byte[] parameters;

  internal AlgorithmIdentifier2(string? value, byte[]? parameters)
  {
    this.value = value!;
    this.parameters = parameters!;
  }

  public Oid ToOid() => HashAlgorithms.OidMap.GetOidByValue(value) ?? new Oid(value, value);

  public byte[] GetParameters() => parameters;

  public override string ToString() => OidMap.FormatOid(ToOid());
}
