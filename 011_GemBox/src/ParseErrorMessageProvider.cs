/// <summary>
/// Sets position to request.xwb and returns null when that value is positive; otherwise it returns
/// a fixed MessageStrings message.
/// </summary>
internal sealed class ParseErrorMessageProvider : ParseErrorHandlerBase
{
    public ParseErrorMessageProvider()
    {
    }
    protected override string GetErrorMessage(bool flag, RequestInfo request, ParseState state, ref ParseOptions options, ref string text, ref string detail, ref int position)
    {
        position = request.xwb;
        if (position > 0)
        {
            return null;
        }
        return MessageStrings.aiqn(1542628367);
    }
}
