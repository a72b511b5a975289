/*
 * Abstract base whose subclasses supply geometry values, a style object, a descriptor and cloning,
 * while this class adds defaults, equality and interface plumbing. Equality, hashing and ToString
 * all go through grx, and Equals(object) and GetHashCode are sealed, so subclasses can't make them
 * disagree. GetStyle builds a new ElementBase2 on every call through CreateStyleInfo. The explicit
 * IFontFile2 members return this object or its style, and their two setters always throw
 * InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Numerics;
using GemBox.Spreadsheet;

internal abstract class StyledElementBase : IFontFile2, IEquatable<IFontFile2>, IEquatable<StyledElementBase>, IComparable<FontDescriptor5> {

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal abstract Uri Link { get; }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal abstract IEnumerable<KeyValuePair<CultureInfo, string>> LocalizedNames { get; }

    public abstract bool IsLocked();

    protected abstract ElementBase2 CreateStyleInfo();

    internal abstract void ApplyStyle(ElementBase2 style);

    public abstract FontDescriptor5 __n0618377ecea7c97cc278e372();

    public abstract void SetSortKey(FontDescriptor5 value);

    public abstract double GetAngle();

    internal abstract double Scale();

    public abstract double Radius();

    public abstract int __ne3ae06ceec937932ecd45e16(out int result, Converter2 converter);

    public abstract double GetTop();

    public abstract void SetTop(double value);

    public abstract double __n24ddd821062df875d2dcef4f();

    public abstract void SetLeft(double value);

    public abstract double GetRight();

    public abstract void SetRight(double value);

    public abstract double GetBottom();

    public abstract void __nedc6e170aeb4abb77f9a48f4(double value);

    public abstract double GetPadding();

    public abstract void SetPadding(double value);

    public abstract double GetSpacing();

    public abstract void SetSpacing(double value);

    internal abstract bool HasFlag(int flags);

    protected abstract StyledElementBase Clone();

    /// <summary>
    /// Each call builds a new style object just to read aodi, so a subclass that can answer more
    /// cheaply may override it.
    /// </summary>
    internal virtual int GetOrder() {
        return GetStyle().aodi;
    }

    public ElementBase2 GetStyle() {
        return CreateStyleInfo();
    }

    public virtual bool HasInset() {
        return false;
    }

    public virtual bool HasOutline() {
        return false;
    }

    public virtual string GetLabel() {
        return null;
    }

    /// <summary>
    /// The base class rejects label changes, so a subclass that supports labels must override both
    /// this method and GetLabel.
    /// </summary>
    public virtual void SetLabel(string value) {
        throw new NotSupportedException(StringTable.GetLabel(-535402667));
    }

    public virtual GlyphMap2 __ndb245fcec58df10ad39c9548() {
        return GlyphMap2.amiv;
    }

    public virtual ushort GetFlags() {
        return 0;
    }

    public virtual bool IsEnabled() {
        return false;
    }

    public DictionaryWrapper GetLocalizedCollection() {
        return new DictionaryWrapper(op.qfp(LocalizedNames), true);
    }

    /// <summary>
    /// Returns a new single-entry dictionary on each call, keyed by Account.bsbb() and holding the
    /// default text.
    /// </summary>
    public IDictionary<Account, string> ToDictionary() {
        return new Dictionary<Account, string>
        {
            { Account.bsbb(), GetDefaultText() }
        };
    }

    /// <summary>
    /// The descriptor getter is called once for each of the three values passed, and the remaining
    /// four arguments are null.
    /// </summary>
    protected string GetDefaultText() {
        return cdz.agck(__n0618377ecea7c97cc278e372().pov(), __n0618377ecea7c97cc278e372().pow(), __n0618377ecea7c97cc278e372().pox(), null, null, null, null);
    }

    /// <summary>
    /// Ordering is left entirely to the descriptor's own CompareTo.
    /// </summary>
    public int CompareTo(FontDescriptor5 other) {
        return __n0618377ecea7c97cc278e372().CompareTo(other);
    }

    public bool Equals(StyledElementBase other) {
        return grx.bjqg(this, other);
    }

    /// <summary>
    /// A null or non-StyledElementBase argument returns false without calling grx. The
    /// IEquatable&lt;IFontFile2&gt; path, by contrast, passes any IFontFile2 straight to grx.
    /// </summary>
    public sealed override bool Equals(object obj) {
        StyledElementBase other = obj as StyledElementBase;
        if (other == null) {
            return false;
        }
        return grx.bjqg(this, other);
    }

    public sealed override int GetHashCode() {
        return grx.bjqh(this);
    }

    public override string ToString() {
        return grx.bjqi(this);
    }

    internal StyledElementBase CloneElement() {
        return Clone();
    }

    /// <summary>
    /// Each adjustment applies only when its virtual returns true. With the base defaults both are
    /// false and rect comes back unchanged.
    /// </summary>
    internal ClipRegion AdjustBounds(ClipRegion rect, Vector2 point, double size) {
        if (HasOutline()) {
            // The left edge moves out by num2 and the width grows by num2 + num3, so the right
            // edge moves out by num3, while the top and height stay the same.
            double num2 = FontDescriptor.xmb * (rect.zpe() - point.Y);
            double num3 = FontDescriptor.xmb * (point.Y - rect.zpc());
            rect = new ClipRegion(rect.zon() - num2, rect.zop(), rect.zor() + num2 + num3, rect.zot());
        }
        if (HasInset()) {
            // For example, size 20 gives num4 ≈ 0.2, which is passed to zpt for both directions.
            double num4 = 0.009999999776482582 * size;
            rect.zpt(num4, num4);
        }
        return rect;
    }

    bool IEquatable<IFontFile2>.Equals(IFontFile2 other) {
        return grx.bjqg(this, other);
    }

    ICellStyleHandle IFontFile2.__n6ee138523f195567790f9501() {
        return GetStyle();
    }

    ICellStyleHandle IFontFile2.__ncc264677b505acb71ce1f7ce() {
        return null;
    }

    StyledElementBase IFontFile2.__nacfb19b1e1190f2b8ea44aed() {
        return this;
    }

    void IFontFile2.__n4c9cd5f6764d1ab27dab6858(StyledElementBase value) {
        throw new InvalidOperationException();
    }

    bool IFontFile2.__n44714c6b47f3224a0b40d306() {
        return false;
    }

    void IFontFile2.__n820cd31de946b854111c1188(bool value) {
        throw new InvalidOperationException();
    }

    bool IFontFile2.__n142bc03b25a5b33df46d58fc() {
        return true;
    }

}
