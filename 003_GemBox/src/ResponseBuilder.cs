/// <summary>
/// Turns a layout box into a response. The headers are flagged Primary or Secondary according to
/// gbe().nhi(), the box is wrapped in a PlacedBox, and the finished response is passed to gbh.
/// </summary>
internal sealed class ResponseBuilder : LayoutEngineBase<Request, Response, Context>
{
    public ResponseBuilder()
    {
    }

    public override Headers CreateHeaders()
    {
        Headers headers = new Headers();
        headers.hdr(gbe().nhi() ? HeaderFlag.Primary : HeaderFlag.Secondary);
        return headers;
    }

    public override void BuildResponse(ILayoutBox box, Context context)
    {
        Response response = new Response(gbe());
        // Makes the same Primary or Secondary choice as CreateHeaders, so both paths agree.
        response.lde().hdr(gbe().nhi() ? HeaderFlag.Primary : HeaderFlag.Secondary);
        // The same box value goes into both of the first two arguments, and both Measure arguments
        // are zero.
        ILayoutBox placed = new PlacedBox(box.__nd8f3af10e59ec93d149a4d61(), box.__nd8f3af10e59ec93d149a4d61(), (Measure)0, (Measure)0);
        response.lde().hdr(placed);
        gbh(response);
    }

    public override void Complete()
    {
    }
}
