/// <summary>
/// Holds three byte settings and a strict-mode flag. Each byte setter passes its value to
/// Guard.CheckRange before storing it: main level with bounds 0 and 189, secondary level with 0 and
/// 63, profile with 0 and 2. The copy constructor goes through those setters, so copies are checked
/// again. Transform returns such a copy, so later changes to the result leave the source as it was.
/// </summary>
internal sealed class EncoderParams : ISelfTransform {
    private byte mainLevel;
    private byte secondaryLevel;
    private byte profile;
    private bool strictMode;

    public EncoderParams() {
    }

    public EncoderParams(EncoderParams source) {
        this.SetMainLevel(source.GetMainLevel());
        this.SetProfile(source.GetProfile());
        this.SetSecondaryLevel(source.GetSecondaryLevel());
        this.SetStrictMode(source.IsStrictMode());
    }

    public byte GetMainLevel() {
        return this.mainLevel;
    }

    public void SetMainLevel(byte value) {
        Guard.CheckRange(value, 0, 189, StringTable.GetLabel(-535582581));
        this.mainLevel = value;
    }

    public byte GetSecondaryLevel() {
        return this.secondaryLevel;
    }

    public void SetSecondaryLevel(byte value) {
        Guard.CheckRange(value, 0, 63, StringTable.GetLabel(-535582585));
        this.secondaryLevel = value;
    }

    public bool IsStrictMode() {
        return this.strictMode;
    }

    public void SetStrictMode(bool value) {
        this.strictMode = value;
    }

    public byte GetProfile() {
        return this.profile;
    }

    public void SetProfile(byte value) {
        Guard.CheckRange(value, 0, 2, StringTable.GetLabel(-535582552));
        this.profile = value;
    }

    public ISelfTransform Transform() {
        return new EncoderParams(this);
    }
}
