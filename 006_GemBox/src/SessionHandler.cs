internal sealed class SessionHandler : HandlerBase<Request, Response, Context> {
    public SessionHandler() {
    }

    public override ActionList BuildFlags() {
        ActionList b = new ActionList();
        b.Add(GetSession().IsActive() ? StatusFlag.Active : StatusFlag.Inactive);
        return b;
    }

    public override void HandleRequest(Packet b, Context i) {
        Response x = new Response(GetSession());
        x.Actions().Add(GetSession().IsActive() ? StatusFlag.Active : StatusFlag.Inactive);
        x.Actions().Add(new Span(b.Position(), b.Position(), (Coordinate)0, (Coordinate)0));
        Send(x);
    }

    public override void Release() {
    }
}
