internal partial class ContentNode : ChartElement {
    public ContentNode() {
    }
    public DataSource GetDataSource() {
        return apsf;
    }
    public void SetDataSource(DataSource value) {
        apsf = value;
    }
    public Color GetFormatter() {
        return apsg;
    }
    public void SetFormatter(Color value) {
        apsg = value;
    }
    public bool IsEnabled() {
        return apsh;
    }
    public void SetEnabled(bool value) {
        apsh = value;
    }
    /// <summary>
    /// Each call without a factory returns a new empty Content. With a factory set, each call
    /// invokes it again, so results are not cached.
    /// </summary>
    public Content BuildContent() {
        if (apse == null) {
            return new Content();
        }
        return apse.Invoke();
    }
    /// <summary>
    /// Passing null restores the default of a new empty Content per build.
    /// </summary>
    public void SetContentFactory(System.Func<Content> factory) {
        apse = factory;
    }
    /// <summary>
    /// The renderer is given this node, so it can use the data source, formatter and enabled flag
    /// set here.
    /// </summary>
    public override Renderer CreateRenderer() {
        return new ContentRenderer(this);
    }
}
