/// <summary>
/// PostScript error names kept in lowercase, with Unknown as zero.
/// </summary>
internal enum PostScriptError
{
    Unknown,
    rangecheck,
    stackoverflow,
    stackunderflow,
    syntaxerror,
    typecheck,
    undefinedresult,
    unregistered,
}
