/// <summary>
/// Holds one Document3 together with its options, theme, optional layout row and a host Workbook
/// that points back to this context. Create builds a context with defaults. Clone builds a new one
/// from copies made by each part's Clone. SetHost keeps the workbook's back-reference in step with
/// the host field.
/// </summary>
internal sealed class ViewContext {
    private Workbook host;
    private readonly Document3 document;
    private ConfigFile options;
    private ItemCollection theme;
    private RowRecord layout;
    public ViewContext(Document3 document) {
        this.document = document;
    }
    internal Document3 GetDocument() {
        return document;
    }
    public ConfigFile GetOptions() {
        return options;
    }
    public void SetOptions(ConfigFile value) {
        options = value;
    }
    public ItemCollection GetTheme() {
        return theme;
    }
    public void SetTheme(ItemCollection value) {
        theme = value;
    }
    public RowRecord Layout {
        get {
            return layout;
        }
        set {
            layout = value;
        }
    }
    public Workbook GetHost() {
        return host;
    }
    public void SetHost(Workbook workbook) {
        // The old host is detached only if it still points to this context, so a workbook already
        // moved to another context is left alone; a null host skips this step.
        if ((object)host?.GetContext() == (object)this) {
            host.SetContext(null);
        }
        // A null workbook throws here, before the host field changes.
        workbook.SetContext(this);
        host = workbook;
    }
    public static ViewContext Create() {
        Document3 document = new Document3();
        document.GetInfo().SetTitle(StringTable.Get(-1061035172));
        ViewContext context = new ViewContext(document);
        context.SetOptions(ConfigFile.CreateDefault());
        context.SetTheme(ItemCollection.Create());
        // Layout stays null; options, theme and host must be set before Clone, which calls Clone
        // on the first two and CloneFor on the host without null checks.
        context.SetHost(new Workbook(GraphicsState2.CreateDefault()));
        return context;
    }
    public ViewContext Clone() {
        // The copy gets a fresh document with the default title rather than a copy of this
        // context's document.
        Document3 document = new Document3();
        document.GetInfo().SetTitle(StringTable.Get(-1061035172));
        ViewContext copy = new ViewContext(document);
        copy.SetOptions(GetOptions().Clone());
        copy.SetTheme(GetTheme().Clone());
        copy.Layout = Layout?.Clone();
        ViewContext result = copy;
        // The host is cloned for the new context and then attached through SetHost, so the clone's
        // back-reference points to the copy, not to this context.
        result.SetHost(GetHost().CloneFor(result));
        return result;
    }
}
