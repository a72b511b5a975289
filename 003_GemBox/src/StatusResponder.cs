/// <summary>
/// Answers a status command with StatusCode.Active when qmn().dud() is true, else Inactive.
/// CreateBuffer writes only that code into a new DataBuffer. WriteResponse writes the code, then a
/// ValueBinding built from header.mil(), into a ResponseMessage on qmn(), and hands it to qmq.
/// </summary>
internal sealed class StatusResponder : ResponderBase<Session, ResponseMessage, CommandArgs> {
    public StatusResponder() {
    }
    public override DataBuffer CreateBuffer() {
        DataBuffer buffer = new DataBuffer();
        buffer.ftg(qmn().dud() ? StatusCode.Active : StatusCode.Inactive);
        return buffer;
    }
    public override void WriteResponse(MessageHeader header, CommandArgs args) {
        ResponseMessage response = new ResponseMessage(qmn());
        response.ifb().ftg(qmn().dud() ? StatusCode.Active : StatusCode.Inactive);
        // header.mil() is called once for each of the binding's two value arguments, and both
        // directions are None.
        response.ifb().ftg((MessageHeader)new ValueBinding(header.mil(), header.mil(), Direction.None, Direction.None));
        qmq(response);
    }
    public override void Reset() {
    }
}
