/*
 * Holds a source handle, a result handler, an enabled flag and an optional result factory as plain
 * get/set state, builds results through that factory, and passes itself to a new OptionsView
 * whenever a view is requested.
 */
using System;
using System.Runtime.InteropServices.ComTypes;
using System.Windows;

internal class ContextOptions : OptionsBase {
    private Func<ResultSet> resultFactory;
    private SourceHandle source;
    private ResultHandler handler;
    private bool enabled;

    public ContextOptions() { }
    public SourceHandle GetSource() { return source; }
    public void SetSource(SourceHandle a) { source = a; }
    public ResultHandler GetHandler() { return handler; }
    public void SetHandler(ResultHandler a) { handler = a; }
    public bool IsEnabled() { return enabled; }
    public void SetEnabled(bool a) { enabled = a; }
    public ResultSet CreateResult() {
        // With no factory set, each call returns a new default ResultSet.
        if (resultFactory == null) { return new ResultSet(); }
        return resultFactory();
    }
    public void SetResultFactory(Func<ResultSet> a) { resultFactory = a; }
    public override ViewFactory CreateView() { return new OptionsView(this); }
}
