// The trace source TraceLogger writes to, in the shape TraceLogger calls it (one TraceEvent per message).
using System.Diagnostics;

internal static class AppTraceSource
{
    private static readonly TraceSource source = new TraceSource("GemBox.Pdf.Ocr");

    public static void TraceEvent(TraceEventType eventType, int id, string message) => source.TraceEvent(eventType, id, message);
}
