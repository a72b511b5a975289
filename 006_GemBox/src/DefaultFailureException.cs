/// <summary>
/// Crypto failure exception carrying one fixed resource-string message.
/// </summary>
internal sealed class DefaultFailureException : CryptoFailureException
{
  public DefaultFailureException()
    : base(ResourceStrings.GetString(-1865078973))
  {
  }
}
