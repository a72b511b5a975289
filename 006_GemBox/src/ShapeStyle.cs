internal sealed partial class ShapeStyle : OptionsBase {
    /// <summary>
    /// Sets zoom to 100 and builds the foreground and background ResultHandler values, each from
    /// four bytes; every other field keeps whatever its declaration gives it.
    /// </summary>
    public ShapeStyle() {
        this.zoom = 100;
        this.foreground = new ResultHandler(byte.MaxValue, (byte)0, (byte)0, (byte)0);
        this.background = new ResultHandler(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue);
    }

    public string GetCaption() {
        return this.caption;
    }

    /// <summary>
    /// Each Get/Set pair reads or writes one backing field directly, with no validation or change
    /// notification.
    /// </summary>
    public void SetCaption(string a) {
        this.caption = a;
    }

    public ViewMode GetMode() {
        return this.mode;
    }

    public void SetMode(ViewMode a) {
        this.mode = a;
    }

    public double GetScale() {
        return this.scale;
    }

    public void SetScale(double a) {
        this.scale = a;
    }

    public double GetZoom() {
        return this.zoom;
    }

    /// <summary>
    /// No range check is made, so a zero or negative zoom is stored as given; the same holds for
    /// SetScale and SetCount.
    /// </summary>
    public void SetZoom(double a) {
        this.zoom = a;
    }

    public int GetCount() {
        return this.count;
    }

    public void SetCount(int a) {
        this.count = a;
    }

    public ResultHandler GetForeground() {
        return this.foreground;
    }

    public void SetForeground(ResultHandler a) {
        this.foreground = a;
    }

    public ResultHandler GetBackground() {
        return this.background;
    }

    public void SetBackground(ResultHandler a) {
        this.background = a;
    }

    public bool GetVisible() {
        return this.visible;
    }

    public void SetVisible(bool a) {
        this.visible = a;
    }

    public bool GetEnabled() {
        return this.enabled;
    }

    public void SetEnabled(bool a) {
        this.enabled = a;
    }

    /// <summary>
    /// Only ViewMode.QrCode yields a QrCodeView; every other mode falls to StandardView. Both views
    /// receive this style itself, so the mode must be set before this call to take effect.
    /// </summary>
    public override ViewFactory CreateView() {
        if (this.GetMode() != ViewMode.QrCode)
            return new StandardView(this);
        else
            return new QrCodeView(this);
    }
}
