/// <summary>
/// Builds response messages that start with a success or failure status, depending on whether the
/// context reports itself valid; Process adds a segment built from the request id and stores the
/// response through SetResult.
/// </summary>
internal  sealed class ResponseHandler  : HandlerBase<RequestContext, ResponseBuffer, ResponseOptions> 
{
public override MessageBuffer CreateBuffer()
{
MessageBuffer buffer = new MessageBuffer();
buffer.Add(GetContext().IsValid() ? StatusCode.Success : StatusCode.Failure);
return buffer;
}

public override void Process(RequestPacket p, ResponseOptions tn)
{
ResponseBuffer dl = new ResponseBuffer(GetContext());

dl.GetMessage().Add(GetContext().IsValid() ? StatusCode.Success : StatusCode.Failure);
// The request id fills both id slots, and both byte values are left at their defaults.
dl.GetMessage().Add(new SegmentPacket(p.GetId(), p.GetId(), default(ByteValue), default(ByteValue)));

SetResult(dl);
}

public override void Reset()
{
}
}
