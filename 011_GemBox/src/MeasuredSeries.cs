internal sealed partial class MeasuredSeries : ToolContext, IMetricSource, IRange {
    /// <summary>
    /// Factor starts at 1, while every other double starts at 0 and every reference starts null.
    /// </summary>
    public MeasuredSeries() {
        mwt = 1d;
    }

    public object GetSource() {
        return mwg;
    }

    public void SetSource(object value) {
        mwg = value;
    }

    public Formatter GetWriter() {
        return mwh;
    }

    public void SetWriter(Formatter value) {
        mwh = value;
    }

    public System.IO.Stream GetOutput() {
        return mwi;
    }

    public void SetOutput(System.IO.Stream value) {
        mwi = value;
    }

    public double GetScale() {
        return mwj;
    }

    public void SetScale(double value) {
        mwj = value;
    }

    public object GetTag() {
        return mwk;
    }

    public void SetTag(object value) {
        mwk = value;
    }

    public double GetOffset() {
        return mwl;
    }

    public void SetOffset(double value) {
        mwl = value;
    }

    public double GetLowerBound() {
        return mwm;
    }

    /// <summary>
    /// None of the setters validates its input, so a lower bound above the upper bound, or a
    /// negative step, is stored as given.
    /// </summary>
    public void SetLowerBound(double value) {
        mwm = value;
    }

    public double GetUpperBound() {
        return mwn;
    }

    public void SetUpperBound(double value) {
        mwn = value;
    }

    public double GetStep() {
        return mwo;
    }

    public void SetStep(double value) {
        mwo = value;
    }

    public double GetWeight() {
        return mwp;
    }

    public void SetWeight(double value) {
        mwp = value;
    }

    public double GetThreshold() {
        return mwq;
    }

    public void SetThreshold(double value) {
        mwq = value;
    }

    public string GetTitle() {
        return mwr;
    }

    public void SetTitle(string value) {
        mwr = value;
    }

    public string GetCaption() {
        return mws;
    }

    public void SetCaption(string value) {
        mws = value;
    }

    public double GetFactor() {
        return mwt;
    }

    public void SetFactor(double value) {
        mwt = value;
    }

    /// <summary>
    /// A null limit is kept as null and returned unchanged, separate from any numeric limit.
    /// </summary>
    public System.Nullable<int> GetLimit() {
        return mwu;
    }

    public void SetLimit(System.Nullable<int> value) {
        mwu = value;
    }

    /// <summary>
    /// Each call returns a new read-only view over this series.
    /// </summary>
    public override HolderBase CreateState() {
        return new ReadOnlyView(this);
    }

    /// <summary>
    /// The IRange values come from xzn(), not from the lower and upper bound fields stored on this
    /// class.
    /// </summary>
    double IRange.__ne9d172aa6b032e1ab04fbc29() {
        return xzn().vri();
    }

    /// <summary>
    /// Like the method above, this reads from xzn(), here through vrj().
    /// </summary>
    double IRange.__na5899026b94cac19e9808818() {
        return xzn().vrj();
    }
}
