/*
 * Turns each element into its own submitted request, tagged with the compact or full mode read
 * from the context, the same mode CreateElements reports.
 */
using System;

internal sealed class SessionStepProcessor: StepBase<Session, Request, Options> {
    public SessionStepProcessor() {
    }

    public override ElementList CreateElements() {
        ElementList list = new ElementList();
        list.Add(GetContext().IsCompact() ? Mode.Compact : Mode.Full);
        return list;
    }

    public override void ProcessElement(Element element, Options options) {
        Request request = new Request(GetContext());
        request.GetElements().Add(GetContext().IsCompact() ? Mode.Compact : Mode.Full);
        // Start and end both take the element's index, so the span covers that one element alone.
        request.GetElements().Add(new Span(element.GetIndex(), element.GetIndex(), Position.None, Position.None));
        Submit(request);
    }

    /// <summary>
    /// Each request was already submitted per element.
    /// </summary>
    public override void Finish() {
    }
}
