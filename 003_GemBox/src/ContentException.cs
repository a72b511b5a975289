/// <summary>
/// Serializable exception type with no members of its own; each constructor passes its message and
/// inner exception straight to ExceptionBase.
/// </summary>
[System.Serializable]
internal sealed class ContentException : ExceptionBase {
    public ContentException() {
    }

    public ContentException(string message) : base(message) {
    }

    public ContentException(System.Exception innerException) : base(innerException) {
    }

    public ContentException(string message, System.Exception innerException) : base(message, innerException) {
    }
}
