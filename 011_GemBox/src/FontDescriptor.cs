/*
 * Describes a requested font as a family key plus traits built from stretch, style and weight,
 * with an optional fallback family. Metrics, the device font name and character coverage are
 * looked up through bot.zxr, and equality and hashing are handed to bot as well. The With methods
 * return descriptors that differ in one part. The explicit IGraphicsStyle members expose the
 * family, the traits, the fallback, the cachedMetrics field and the cacheDisabled flag.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal sealed class FontDescriptor : IGraphicsStyle, IEquatable<IGraphicsStyle>, IEquatable<FontDescriptor> {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly FontTraits Traits;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly FamilyKey fallbackFamily;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private CachedMetrics cachedMetrics;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool cacheDisabled;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly FamilyKey family;
    /// <summary>
    /// A descriptor built from a name alone uses the FontTraits.avpn traits and has no fallback
    /// family.
    /// </summary>
    public FontDescriptor(string familyName) {
        ArgumentChecker.biaq(familyName, StringLookup.ogo(-1326012307));
        family = new FamilyKey(familyName);
        Traits = FontTraits.avpn;
    }
    /// <summary>
    /// The public four-part constructor takes its fallback family from ar.kae().
    /// </summary>
    public FontDescriptor(FamilyKey familyKey, FontStretch stretch, FontStyle style, FontStretch2 weight) : this(familyKey, stretch, style, weight, ar.kae()) {
    }
    /// <summary>
    /// A null family key throws ArgumentNullException. Each enum is stored as its integer value,
    /// and the getters cast it back.
    /// </summary>
    internal FontDescriptor(FamilyKey familyKey, FontStretch stretch, FontStyle style, FontStretch2 weight, FamilyKey fallbackKey) {
        family = familyKey ?? throw new ArgumentNullException(StringLookup.ogo(-1326395569));
        Traits = new FontTraits(new aoc((int)stretch), new FontWeightValue((int)style), new cpp((int)weight));
        fallbackFamily = fallbackKey;
    }
    internal FontDescriptor(FamilyKey familyKey, FontTraits traits, CachedMetrics metrics) {
        family = familyKey;
        Traits = traits;
        cachedMetrics = metrics;
    }
    private FontDescriptor(FamilyKey familyKey, FontTraits traits) {
        family = familyKey;
        Traits = traits;
    }
    public FamilyKey GetFamily() {
        return family;
    }
    /// <summary>
    /// Returns the bot.zxr lookup unless cacheDisabled is set, in which case it returns null;
    /// IGraphicsStyle.SetVisible sets that flag. GetMetrics and the two device properties do the
    /// lookup without this check.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal CachedMetrics CachedData {
        get {
            CachedMetrics metrics = bot.zxr(this);
            if (!cacheDisabled) {
                return metrics;
            }
            return null;
        }
    }
    public FontStretch GetStretch() {
        return (FontStretch)Traits.avpr().tng;
    }
    public FontStyle GetStyle() {
        return (FontStyle)Traits.avps().AsOpenTypeWeight();
    }
    public FontStretch2 GetWeight() {
        return (FontStretch2)Traits.avpt().afmi();
    }
    public FontMetrics GetMetrics() {
        return (FontMetrics)bot.zxr(this).__n3eb7d9e7e676ed04c21be91c();
    }
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal string DeviceFontName => bot.zxr(this).__n556f33b86d430a946f31e806();
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal ICollection<int> DeviceFontCharacters => bot.zxr(this).__n2e2c3d35489627e594530306().Keys;
    /// <summary>
    /// Each With method returns this when the value already matches. Otherwise the copy keeps only
    /// the family and traits: the fallback family and cachedMetrics are not carried over, and the
    /// flag starts false.
    /// </summary>
    internal FontDescriptor WithFamily(FamilyKey familyKey) {
        if (GetFamily().Equals(familyKey)) {
            return this;
        }
        return new FontDescriptor(familyKey, Traits);
    }
    internal FontDescriptor WithStretch(FontStretch stretch) {
        if (stretch == GetStretch()) {
            return this;
        }
        return new FontDescriptor(GetFamily(), new FontTraits(new aoc((int)stretch), Traits.avps(), Traits.avpt()));
    }
    internal FontDescriptor WithStyle(FontStyle style) {
        if (style == GetStyle()) {
            return this;
        }
        return new FontDescriptor(GetFamily(), new FontTraits(Traits.avpr(), new FontWeightValue((int)style), Traits.avpt()));
    }
    internal FontDescriptor WithWeight(FontStretch2 weight) {
        if (weight == GetWeight()) {
            return this;
        }
        return new FontDescriptor(GetFamily(), new FontTraits(Traits.avpr(), Traits.avps(), new cpp((int)weight)));
    }
    public bool Equals(FontDescriptor other) {
        return bot.zxs(this, other);
    }
    public override bool Equals(object obj) {
        FontDescriptor other = obj as FontDescriptor;
        if (other != null) {
            return bot.zxs(this, other);
        }
        return false;
    }
    public override int GetHashCode() {
        return bot.zxt(this);
    }
    /// <summary>
    /// The family is wrapped in the same fixed string on both sides. Weight, style and stretch
    /// follow in that order, each after a separator, and only when they differ from Normal or
    /// Regular.
    /// </summary>
    public override string ToString() {
        string text = StringLookup.ogo(-1326010816) + GetFamily().ToString() + StringLookup.ogo(-1326010816);
        if (GetWeight() != FontStretch2.Normal) {
            text = text + StringLookup.ogo(-1325994364) + GetWeight();
        }
        if (GetStyle() != FontStyle.Normal) {
            text = text + StringLookup.ogo(-1325994364) + GetStyle();
        }
        if (GetStretch() != FontStretch.Regular) {
            text = text + StringLookup.ogo(-1325994364) + GetStretch();
        }
        return text;
    }
    internal bool ContainsCharacter(int codePoint) {
        return bot.zxr(this).__nc66404b59a5bdcc227a83bb5(codePoint);
    }
    bool IEquatable<IGraphicsStyle>.Equals(IGraphicsStyle other) {
        return bot.zxs(this, other);
    }
    IGraphicsState IGraphicsStyle.GetFillStyle() {
        return GetFamily();
    }
    FontTraits IGraphicsStyle.GetLineStyle() {
        return Traits;
    }
    IGraphicsState IGraphicsStyle.GetShadowStyle() {
        return fallbackFamily;
    }
    /// <summary>
    /// Reads the field directly, unlike CachedData, which goes through bot.zxr.
    /// </summary>
    CachedMetrics IGraphicsStyle.GetEffect() {
        return cachedMetrics;
    }
    void IGraphicsStyle.__n0ebabd1d92f2c153ce2d30f9(CachedMetrics metrics) {
        cachedMetrics = metrics;
    }
    /// <summary>
    /// IsVisible and SetVisible read and write cacheDisabled.
    /// </summary>
    bool IGraphicsStyle.IsVisible() {
        return cacheDisabled;
    }
    void IGraphicsStyle.SetVisible(bool value) {
        cacheDisabled = value;
    }
    bool IGraphicsStyle.IsLocked() {
        return false;
    }
}
