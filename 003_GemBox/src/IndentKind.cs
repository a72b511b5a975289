/// <summary>
/// Whether a value is a margin, the zero default, or an indent.
/// </summary>
internal enum IndentKind
{
    Margin,
    Indent,
}
