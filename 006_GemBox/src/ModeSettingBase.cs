/*
 * Stores a mode string restricted to a fixed set, plus a free-form label. It forwards visitor and
 * query calls to the matching callbacks on the passed object. The static constructor builds the
 * set once, and SetMode checks a value against it before storing.
 */
using System;

abstract class ModeSettingBase : gwc {
    static readonly string[] AllowedModes;
    string Mode;
    string Label;
    protected ModeSettingBase() {
    }
    static ModeSettingBase() {
        // The empty string is accepted alongside four values from bmh.tzi.
        AllowedModes = new string[] { string.Empty, bmh.tzi(-1000052485), bmh.tzi(-1000052529), bmh.tzi(-1000052541), bmh.tzi(-1000052528) };
    }
    static bool IsValidMode(string mode) {
        // Null matches no entry, so SetMode(null) throws.
        return Array.IndexOf(AllowedModes, mode) >= 0;
    }
    public string GetMode() {
        return Mode;
    }
    public void SetMode(string mode) {
        if (IsValidMode(mode)) {
            Mode = mode;
            return;
        }
        // A rejected value leaves Mode unchanged.
        throw new ArgumentException(string.Format(bmh.tzi(-1000052447), mode));
    }
    public string GetLabel() {
        return Label;
    }
    public void SetLabel(string label) {
        Label = label;
    }
    public sealed override euq.eus AcceptDescriptor(euq visitor) {
        return visitor.alzv(this);
    }
    public sealed override void AcceptWith(euq visitor, dha context) {
        visitor.alzt(context, this);
    }
    public sealed override double AcceptMeasure(euq visitor) {
        return visitor.alzw(this);
    }
    public sealed override bool AcceptQuery(kx query) {
        return query.jqs(this);
    }
}
