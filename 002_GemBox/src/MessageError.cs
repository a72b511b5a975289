/// <summary>
/// Parse failure exception carrying either a given message or a resolved default.
/// </summary>
internal sealed class MessageError : ParseFailureException {
    internal MessageError(string message) : base(message) { }

    internal MessageError() : base(ResourceStrings.ResolveString(1898396281)) { }
}
