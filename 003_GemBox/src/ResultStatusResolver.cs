/// <summary>
/// Default status resolution: it copies the request's code into the by-reference code, returning
/// null when positive, otherwise a message looked up from the table.
/// </summary>
internal sealed class ResultStatusResolver : StatusResolverBase
{
    public ResultStatusResolver()
    {
    }

    protected override string ResolveDefault(bool flag, RequestInfo request, RequestContext context, ref ResponseState state, ref string message, ref string detail, ref int code)
    {
        code = request.ctjz;
        // Zero or negative codes, e.g. 0 or -3, fall through to the table lookup.
        if (code > 0)
        {
            return null;
        }
        return MessageTable.aebg(-1156837048);
    }
}
