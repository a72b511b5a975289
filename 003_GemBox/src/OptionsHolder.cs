internal sealed partial class OptionsHolder : StyleBase2, IOptionsProvider {
    private readonly TextStyleScaler notifier;

    private bool enabled;

    /// <summary>
    /// The notifier is created with this instance as its owner before the enabled flag is set;
    /// autoFormat defaults to true.
    /// </summary>
    public OptionsHolder(bool autoFormat = true) {
        this.notifier = new TextStyleScaler(this);
        this.SetEnabled(autoFormat);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public TextStyleScaler GetNotifier() {
        return this.notifier;
    }

    public bool IsEnabled() {
        return this.enabled;
    }

    public void SetEnabled(bool autoFormat) {
        this.enabled = autoFormat;
    }

    public OptionsContext GetContext() {
        return this.context;
    }

    [System.Runtime.CompilerServices.SpecialName]
    private protected override ItemCollectionBase2 GetBaseContext() {
        return this.context;
    }

    internal void SetContext(OptionsContext sourceRange) {
        this.context = sourceRange;
    }

    /// <summary>
    /// Explicit implementation, reachable only through IOptionsProvider, and it returns
    /// Defaults.Measure on every call.
    /// </summary>
    MeasureBase IOptionsProvider.GetDefaultMeasure() {
        return Defaults.Measure;
    }
}
