internal partial class SeriesBuilder : cnh {
    public SeriesBuilder() { }
    public glt GetPrimaryData() { return primaryData; }
    public void SetPrimaryData(glt data) { primaryData = data; }
    public dvp GetSecondaryData() { return secondaryData; }
    public void SetSecondaryData(dvp data) { secondaryData = data; }
    public bool IsEnabled() { return isEnabled; }
    public void SetEnabled(bool enabled) { isEnabled = enabled; }

    /// <summary>
    /// Without a factory, a new default fiw is returned; with one, the factory runs on every call,
    /// so the result is never cached.
    /// </summary>
    public fiw GetFactoryResult() {
        if ((object)factory == null) {
            return new fiw();
        }

        return factory();
    }

    public void SetFactory(System.Func<fiw> value) { factory = value; }
    /// <summary>
    /// Each call returns a new dcs view wrapping this builder.
    /// </summary>
    public override daf CreateView() { return new dcs(this); }
}
