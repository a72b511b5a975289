/// <summary>
/// Three span kinds with explicit values 0 to 2; Zero is the default.
/// </summary>
internal enum SpanKind
{
    Zero = 0,
    Gap = 1,
    Span = 2
}
