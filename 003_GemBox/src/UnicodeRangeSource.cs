/*
 * Describes one font source used for a set of code point ranges, with an optional paint, a scale
 * and a path resolved against the owning FontSettings' base URI. Setters first let the owner check
 * that editing is allowed. Changing or re-resolving the source clears the cached style and the
 * locked flag exposed through ICellStyleHandle. Ranges come from comma-separated text of hex
 * values, hex-to-hex ranges or values ending in '?' wildcards, and ContainsCodePoint tests a code
 * point against them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
internal sealed class UnicodeRangeSource : ICellStyleHandle, IEquatable<ICellStyleHandle> {
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
private FontSettings owner;

[DebuggerBrowsable(DebuggerBrowsableState.Never)]
private Account paint;

[DebuggerBrowsable(DebuggerBrowsableState.Never)]
private double scale;

[DebuggerBrowsable(DebuggerBrowsableState.Never)]
private FontPathResolver source;

[DebuggerBrowsable(DebuggerBrowsableState.Never)]
private CodePointRange[] ranges;

[DebuggerBrowsable(DebuggerBrowsableState.Never)]
private ElementBase2 style;

[DebuggerBrowsable(DebuggerBrowsableState.Never)]
private bool locked;

public UnicodeRangeSource() {
this.scale = 1.0;
this.source = FontPathResolver.Empty;
// A new instance covers the single range 0 to 1114111 and shares the static DefaultRanges array,
// which IsDefault compares by reference.
this.ranges = DefaultRanges;
}

[DebuggerBrowsable(DebuggerBrowsableState.Never)]
private static readonly CodePointRange[] DefaultRanges = new CodePointRange[1] {
new CodePointRange(0, 1114111)
};

internal FontSettings GetOwner() {
return this.owner;
}

public Account GetPaint() {
return this.paint;
}

/// <summary>
/// Account.GetEmptyTag() is stored as null, and the owner is notified only when the stored
/// reference actually changes.
/// </summary>
public void SetPaint(Account a) {
this.EnsureEditable();
if ((object)a == (object)Account.GetEmptyTag()) {
a = null;
}
if ((object)this.paint != (object)a) {
this.paint = a;
this.owner?.OnChanged();
}
}

public double GetScale() {
return this.scale;
}

public void SetScale(double a) {
this.EnsureEditable();
Side2.Validate(ref a, StringTable.GetLabel(-535401941));
this.scale = a;
}

public string GetSource() {
return this.source.GetPath();
}

/// <summary>
/// A null path gives FontPathResolver.Empty. Otherwise the path is resolved against the owner's
/// base URI, or against no base when there is no owner. Clearing style and locked forces the cached
/// style to be rebuilt for the new source.
/// </summary>
public void SetSource(string a) {
this.EnsureEditable();
UnicodeRangeSource target = this;
Uri baseUri;
if (a != null) {
FontSettings settings = this.owner;
baseUri = settings?.Element.GetOwner().GetBaseUri();
} else {
baseUri = null;
}
target.source = ((a == null) ? FontPathResolver.Empty : FontPathResolver.Create(baseUri, a));
this.style = null;
this.locked = false;
}

/// <summary>
/// Each range is formatted with invariant culture, the results are joined with commas, and the
/// trailing comma is dropped. An empty range list gives an empty string.
/// </summary>
public string FormatRanges() {
string format = StringTable.GetLabel(-535401945);
System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
for (int i = 0; i < this.ranges.Length; i++) {
CodePointRange range = this.ranges[i];
stringBuilder.AppendFormat(System.Globalization.NumberFormatInfo.InvariantInfo, format, range.Start, range.GetEnd()).Append(',');
}
if (stringBuilder.Length > 0) {
stringBuilder.Length--;
}
return stringBuilder.ToString();
}

public void ParseRanges(string a) {
this.EnsureEditable();
this.ranges = ParseRangeList(a ?? throw new ArgumentNullException(StringTable.GetLabel(-535401909)));
}

/// <summary>
/// Ranges are compared by reference, so ranges parsed from text never count as default even when
/// they cover the same span. The source is not considered.
/// </summary>
internal bool IsDefault() {
return this.paint == null && this.scale == 1.0 && this.ranges == DefaultRanges;
}

public override string ToString() {
string format = StringTable.GetLabel(-535401914);
return string.Format(null, format, this.FormatRanges(), this.GetSource(), this.GetScale(), this.GetPaint());
}

internal bool ContainsCodePoint(int a) {
for (int i = 0; i < this.ranges.Length; i++) {
if (this.ranges[i].Contains(a)) {
return true;
}
}
return false;
}

/// <summary>
/// A non-empty source is resolved again against the new owner's base URI so relative paths follow
/// the owner, and the cached style is reset.
/// </summary>
internal void AttachOwner(FontSettings a) {
this.owner = a;
if (!this.source.IsEmpty()) {
UnicodeRangeSource target = this;
Uri baseUri;
if (this.owner != null) {
FontSettings settings = this.owner;
baseUri = settings.Element.GetOwner().GetBaseUri();
} else {
baseUri = null;
}
target.source = FontPathResolver.Create(baseUri, this.source.GetPath());
this.style = null;
this.locked = false;
}
}

/// <summary>
/// The clone shares paint and the ranges array with this instance. A source tied to a base URI is
/// rebuilt from its path with no base, so the clone does not depend on the old owner.
/// </summary>
internal UnicodeRangeSource CloneDetached() {
UnicodeRangeSource clone = (UnicodeRangeSource)MemberwiseClone();
clone.owner = null;
if (clone.source.GetBaseUri() != null) {
clone.source = FontPathResolver.Create(null, this.source.GetPath());
clone.style = null;
clone.locked = false;
}
return clone;
}

private void EnsureEditable() {
this.owner?.CheckEditable();
}

/// <summary>
/// A null first paint matches anything, including null.
/// </summary>
internal static bool MatchesPaint(Account a, Account b) {
if (a == null) {
return true;
}
return b != null && a.Matches(b);
}

/// <summary>
/// Skips spaces, reads hex digits case-insensitively (ORing 0x20 folds 'A'–'F' to 'a'–'f'), then
/// skips trailing spaces, leaving b at the next other character. Returns true only if at least one
/// digit was read. For "1F-" from index 0, c is 31 and b stops at '-'.
/// </summary>
internal static bool TryParseHex(string a, ref int b, out int c) {
string text;
while (true) {
text = a;
if (b < text.Length && text[b] == ' ') {
b++;
continue;
}
break;
}
int start = b;
c = 0;
while (true) {
text = a;
if (b >= text.Length) {
break;
}
int ch = text[b];
if (ch >= 48 && ch <= 57) {
c = c * 16 + (ch - 48);
b++;
continue;
}
ch |= 0x20;
if (ch >= 97 && ch <= 102) {
c = c * 16 + (ch - 97 + 10);
b++;
continue;
}
break;
}
bool result = b > start;
while (true) {
text = a;
if (b >= text.Length || text[b] != ' ') {
break;
}
b++;
}
return result;
}

/// <summary>
/// Each entry is a value, a value followed by '?' wildcards, or two values joined by '-', and the
/// for loop's increment steps over the comma after each entry. Each '?' multiplies the start by 16
/// and appends an F digit to the end, so "4??" gives 0x400 to 0x4FF. An empty string gives no
/// ranges.
/// </summary>
private static CodePointRange[] ParseRangeList(string a) {
List<CodePointRange> list = new List<CodePointRange>(3);
for (int i = 0; i < a.Length; i++) {
if (!TryParseHex(a, ref i, out var c)) {
throw new FormatException(StringTable.GetLabel(-535401083));
}
int d = c;
if (i < a.Length) {
if (a[i] == '?') {
do {
c *= 16;
d = d * 16 + 15;
i++;
} while (i < a.Length && a[i] == '?' && d <= 1114111);
} else if (a[i] == '-') {
i++;
if (!TryParseHex(a, ref i, out d)) {
throw new FormatException(StringTable.GetLabel(-535401083));
}
}
}
// Rejects a reversed range, an end above 1114111, or an entry followed by anything other than a
// comma or the end of the text.
if (c > d || d > 1114111 || (i < a.Length && a[i] != ',')) {
throw new FormatException(StringTable.GetLabel(-535401083));
}
list.Add(new CodePointRange(c, d));
}
return list.ToArray();
}

ref FontPathResolver ICellStyleHandle.GetStyleData() {
return ref this.source;
}

ElementBase2 ICellStyleHandle.GetStyle() {
return this.style;
}

void ICellStyleHandle.SetStyle(ElementBase2 a) {
this.style = a;
}

bool ICellStyleHandle.IsLocked() {
return this.locked;
}

void ICellStyleHandle.SetLocked(bool a) {
this.locked = a;
}

bool ICellStyleHandle.HasStyle() {
return false;
}

bool IEquatable<ICellStyleHandle>.Equals(ICellStyleHandle a) {
return PackageHelper.AreEqual(this, a);
}

/// <summary>
/// Stores the end as an unsigned span so Contains needs only one comparison: a code point below
/// Start wraps to a large unsigned value and fails. For example, Start 0x20 with Span 0x5E rejects
/// 0x10.
/// </summary>
private readonly struct CodePointRange {
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal readonly int Start;

[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal readonly uint Span;

internal CodePointRange(int a, int b) {
this.Start = a;
this.Span = (uint)(b - a);
}

internal int GetEnd() {
return this.Start + (int)this.Span;
}

internal bool Contains(int a) {
return (uint)(a - this.Start) <= this.Span;
}

public override string ToString() {
return string.Format(null, StringTable.GetLabel(-535401923), this.Start, this.GetEnd());
}
}
}
