/*
 * Groups several small internal types: an elliptic-curve point with affine addition and hex
 * encoding, a key/weight pair ordered by weight, extension overloads that forward to one Canvas2
 * method, a row-major grid enumerator, a font provider that gathers font files from two folders,
 * part of a complex-script shaper, and a stream base that refuses seeking. The shaper carries most
 * of the logic. ApplyFeatures runs feature passes in a fixed order, and one of those passes
 * carries ReorderSyllables. ReorderSyllables walks the glyph sequence one syllable at a time,
 * picks a base glyph, and moves pre-base matras, reph and pre-base forms relative to it.
 * ApplyMarkAdjustments separately splits glyphs into parts taken from lookup tables.
 */
using System;
using System.Numerics;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Text;

/// <summary>
/// Immutable affine point whose arithmetic is reduced modulo the curve's cppe value. The point
/// (0,0) stands for the point at infinity, so a real curve point at the origin cannot be told apart
/// from it.
/// </summary>
internal readonly struct EcPoint : IEquatable<EcPoint>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] public readonly BigInteger X;[DebuggerBrowsable(DebuggerBrowsableState.Never)] public readonly BigInteger Y;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] public readonly dje_z7ZBT654QTUVQ2BQRY5YJEY4SEHK8PKUK3W_ejd Curve;
	public EcPoint(BigInteger a, BigInteger b, dje_z7ZBT654QTUVQ2BQRY5YJEY4SEHK8PKUK3W_ejd c) { X = a; Y = b; Curve = c; }
	/// <summary>
	/// The infinity sentinel has a null Curve, so anything that reads Curve from it, such as
	/// ToString or Encode's length lookup, must first check IsInfinity.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private static EcPoint infinity = new EcPoint(BigInteger.Zero, BigInteger.Zero, null);public bool IsOnCurve() => Curve.cppm(this);
	/// <summary>
	/// Infinity is the identity, so either side returns the other unchanged. Equal X with different
	/// Y is P + (-P), which gives infinity. Equal X and equal Y falls through to doubling, which
	/// uses the tangent slope.
	/// </summary>
	public static EcPoint operator +(in EcPoint a, in EcPoint b)
	{
		if (a.IsInfinity()) return b;if (b.IsInfinity()) return a;
		BigInteger modulus; var d = a.Curve; modulus = d.cppe; BigInteger x,dy = b.Y - a.Y,dx = b.X - a.X;
		if (dx.IsZero && !dy.IsZero) return EcPoint.GetInfinityRef();
		// Doubling uses (3x² + cppc)/(2y), with cppc in the place of the a coefficient of the
		// standard short Weierstrass formula. Distinct points use dy/dx. For example, a=(1,2),
		// b=(3,5) and modulus 7 give dy=3, dx=2, inverse 4 and slope 12 mod 7 = 5.
		BigInteger slope = dx.IsZero ? BigIntMath.Mod((3 * a.X * a.X + d.cppc) * BigIntMath.ModInverse(2 * a.Y, modulus), modulus)
	     : BigIntMath.Mod(dy * BigIntMath.ModInverse(dx, modulus), modulus);x = slope * slope - a.X - b.X;
		// Continuing that example: x = 25-1-3 = 21, which is 0 mod 7, and y = 5*(1-0)-2 = 3, so
		// the result is (0,3). Only the final coordinates are reduced; the intermediate values
		// stay as unreduced BigIntegers.
		BigInteger y = slope * (a.X - x) - a.Y;return new EcPoint(BigIntMath.Mod(x, modulus), BigIntMath.Mod(y, modulus),d);
	}
	/// <summary>
	/// Equality compares coordinates only and ignores Curve, so equal coordinates on different
	/// curves count as equal. The hash is X hash XOR Y hash, which matches this equality.
	/// </summary>
	public static bool operator ==(in EcPoint a, in EcPoint b) => a.X == b.X && a.Y == b.Y;public static bool operator !=(in EcPoint a, in EcPoint b) => a.X != b.X || a.Y != b.Y;
	public override int GetHashCode() => X.GetHashCode() ^ Y.GetHashCode();
	public override bool Equals(object a) { if (a is EcPoint b) return X == b.X && Y == b.Y; return false; }
	/// <summary>
	/// In Encode, the flag selects the compressed form: a prefix chosen by Y's parity, then X
	/// alone. Otherwise a different prefix is followed by both X and Y. Each coordinate is written
	/// as hex padded to the curve's cppk length, and infinity has its own fixed string.
	/// </summary>
	public bool Equals(EcPoint a) => X == a.X && Y == a.Y;public string Encode(bool a)
	{if(IsInfinity())return ResourceStrings.GetString(-1865220398);long length=Curve.cppk;if(a){StringBuilder builder=new StringBuilder();if(Y.IsEven)builder.Append(ResourceStrings.GetString(-1865220852));else builder.Append(ResourceStrings.GetString(-1865220783));builder.Append(BigIntMath.ToHexString(X, length));return builder.ToString();}
	else return ResourceStrings.GetString(-1865220698)+BigIntMath.ToHexString(X, length)+BigIntMath.ToHexString(Y, length);}
	/// <summary>
	/// GetInfinityRef hands out a reference to the one shared static sentinel instead of a copy.
	/// </summary>
	public bool IsInfinity() => X.IsZero && Y.IsZero;public override string ToString() => $"{ ResourceStrings.GetString(-1865048247) }{ BigIntMath.ToHexString(X, Curve.cppk) }{ ResourceStrings.GetString(-1865048130) }{ BigIntMath.ToHexString(Y, Curve.cppk) }{ ResourceStrings.GetString(-1865225910) }";	public static ref EcPoint GetInfinityRef() => ref infinity;
}
/// <summary>
/// Pairs a ColorValue2 key with a double weight. Equality and hashing use both parts, but ordering
/// uses only the weight, so two unequal values with the same weight compare as 0.
/// </summary>
internal readonly struct ChildDrawing : IComparable<ChildDrawing>, IEquatable<ChildDrawing>, IFormattable
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly ColorValue2 key;[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly double weight;
	public ChildDrawing(ColorValue2 a, double b) { key = a; weight = b; }
	public ColorValue2 GetKey() { return key; }
	public double GetWeight() { return weight; }
	/// <summary>
	/// CompareTo returns the sign of the weight difference, for example 0.7 vs 0.2 gives +1.
	/// HashInto feeds the same two hashes, in the same order, as GetHashCode.
	/// </summary>
	internal void HashInto(ref HashCombiner a) { a.Add(GetKey().GetHashCode());a.Add(GetWeight().GetHashCode()); }		public int CompareTo(ChildDrawing a) => Math.Sign(GetWeight() - a.GetWeight());public override int GetHashCode() => HashCombiner.Of(GetKey().GetHashCode(), GetWeight().GetHashCode());
	public bool Equals(ChildDrawing a) => GetKey() == a.GetKey() && GetWeight() == a.GetWeight();public override bool Equals(object a) { if (a is ChildDrawing) { ChildDrawing other = (ChildDrawing)a;return Equals(other); } return false; }

	public override string ToString() => ToString(null, null);
	/// <summary>
	/// Formats key, then a resource separator, then weight, passing the same format and provider to
	/// both. ToString() passes nulls, which gives the default formatting.
	/// </summary>
	public string ToString(string a, IFormatProvider b) => $"{GetKey().ToString(a, b)}{ResourceStrings.GetString(-1864919620)}{GetWeight().ToString(a, b)}";
	public static bool operator ==(ChildDrawing a, ChildDrawing b) { return a.GetKey() == b.GetKey() && a.GetWeight() == b.GetWeight(); }
	public static bool operator !=(ChildDrawing a, ChildDrawing b) { return !(a == b); }
}
/// <summary>
/// Each overload builds a BokehBlurOptions, either default or from the three numbers, and forwards
/// it, plus the Context when one is given, to the same Canvas2 method.
/// </summary>
internal static class DfpExtensions
{	public static Canvas2 ApplyLayout(this Canvas2 a) => a.__n06625523b0600d6e1f3bf54b(new BokehBlurOptions());
	public static Canvas2 ApplyLayout(this Canvas2 a, int b, int c, float d) { return a.__n06625523b0600d6e1f3bf54b(new BokehBlurOptions(b, c, d)); }
	public static Canvas2 ApplyLayout(this Canvas2 a, Context b) { return a.__n06625523b0600d6e1f3bf54b(new BokehBlurOptions(), b); }
	public static Canvas2 ApplyLayout(this Canvas2 a, int b, int c, float d, Context e) { return a.__n06625523b0600d6e1f3bf54b(new BokehBlurOptions(b, c, d), e); }
}
/// <summary>
/// Walks a Grid row by row. Column starts at -1, so the first MoveNext lands on (0,0). Current
/// reads the grid at the current row and column, so it is meaningful only after MoveNext has
/// returned true.
/// </summary>
internal sealed class MatrixEnumerator : IEnumerator<object>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly Grid grid;[DebuggerBrowsable(DebuggerBrowsableState.Never)] private int row;[DebuggerBrowsable(DebuggerBrowsableState.Never)] private int column = -1;
	public MatrixEnumerator(Grid a) { grid = a; } public int GetRow() => row;private void SetRow(int a) { row = a; }public int GetColumn() => column; private void SetColumn(int a) { column = a; }
	/// <summary>
	/// MoveNext advances the column until the last one, then wraps to column 0 of the next row. For
	/// 2 rows by 3 columns it visits (0,0),(0,1),(0,2),(1,0),(1,1),(1,2) and then returns false.
	/// </summary>
	public void Dispose() { } public bool MoveNext() { if (GetColumn() < grid.__n0acad58483633e3f2b2f8a57() - 1) { var b = GetColumn(); SetColumn(b + 1); return true; } if (GetRow() < grid.GetRowCount() - 1) { SetColumn(0); var a = GetRow(); SetRow(a + 1); return true; } return false; }
	/// <summary>
	/// Reset restores the before-first position, so the next MoveNext starts again at (0,0).
	/// </summary>
	public void Reset() { SetRow(0); SetColumn(-1); } public object Current => grid[GetRow(), GetColumn()];object System.Collections.IEnumerator.Current => Current;
}

/// <summary>
/// Supplies font files from a base folder and from a fixed subfolder of the user's local
/// application data folder. Lookups that find nothing fall back to the base provider.
/// </summary>
internal sealed class SystemFontProvider : oj
{
	/// <summary>
	/// basePath is also turned into an absolute Uri, so it must be a rooted path or the Uri
	/// constructor throws.
	/// </summary>
	private readonly string basePath;internal SystemFontProvider(string a) { basePath = a; }internal override IEnumerable<ResolvedTypeInfo> GetFontFamilies()
	{var files = new Dictionary<string, ResourceSource>(StringComparer.OrdinalIgnoreCase);
	// The base folder is scanned first. The dictionary compares paths case-insensitively and
	// AddFiles skips keys it already holds, so a path already added keeps its first entry.
	AddFiles(GetFiles(basePath, ResourceStrings.GetString(-1865220933)), files); AddFiles(GetFiles(System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), ResourceStrings.GetString(-1865146897)) + ResourceStrings.GetString(-1865222459), ResourceStrings.GetString(-1865220933)), files);
	// Every collected file is returned under a single entry keyed by the base path.
	return new[] { new ResolvedTypeInfo(new Uri(basePath, UriKind.Absolute), files.Values) };}
	/// <summary>
	/// The indexer result is used when non-null; otherwise the base class decides. TryMatchFallback
	/// follows the same pattern with a different key.
	/// </summary>
	internal override FontCollection MatchFont(buw a) { return a[ResourceStrings.GetString(-1865297379)] ?? base.MatchFont(a); }
	internal override FontCollection TryMatchFallback(buw a) { return a[ResourceStrings.GetString(-1865146943)] ?? base.TryMatchFallback(a); }
	/// <summary>
	/// A missing folder yields an empty array instead of an exception. Only the top level is
	/// searched, with no recursion into subfolders.
	/// </summary>
	private static string[] GetFiles(string a, string b) { if (!System.IO.Directory.Exists(a)) return Array.Empty<string>();return System.IO.Directory.GetFiles(a, b, System.IO.SearchOption.TopDirectoryOnly);}
	/// <summary>
	/// A path is added only if it is new, passes the aija check and still exists on disk at the
	/// time of the call.
	/// </summary>
	private static void AddFiles(IList<string> a, Dictionary<string, ResourceSource> b)
	{foreach(string p in a){if(!b.ContainsKey(p)&&AssemblyResolverBase.aija(p)&&System.IO.File.Exists(p))b.Add(p,new FileResource(p));}}
}
internal sealed partial class ComplexScriptShaper : ihb
{
	/// <summary>
	/// Looks up per-script settings by LayoutOwner and uses jqp.jqr.cfjz when the script has no
	/// entry. reorderEnabled requires the config's cfka flag and a CaptureSet whose text does not
	/// end with a resource suffix.
	/// </summary>
	public ComplexScriptShaper(LayoutOwner a, CaptureSet b, ItemNodeBase c) : base(a, LayoutContext2.None, c)
	{itemNode=c;if (jqp.czbq.ContainsKey(a))scriptConfig=jqp.czbq[a];else scriptConfig=jqp.jqr.cfjz;reorderEnabled = scriptConfig.cfka && !b.ToString().EndsWith(ResourceStrings.GetString(-1865220836));}private readonly ItemNodeBase itemNode;
	/// <summary>
	/// The token state machine is static and built once from the three jqp tables, so every
	/// instance shares it.
	/// </summary>
	private jqp.jqr scriptConfig;private readonly bool reorderEnabled;private static readonly TokenStateMachine stateMachine = new TokenStateMachine(jqp.cfjw(), jqp.cfjx(), jqp.cfjy());
	private static readonly CaptureSet Feature01 = CaptureSet.axlz(ResourceStrings.GetString(-1865259912)), Feature02 = CaptureSet.axlz(ResourceStrings.GetString(-1865259923)), Feature03 = CaptureSet.axlz(ResourceStrings.GetString(-1865259950));
	private static readonly CaptureSet Feature04 = CaptureSet.axlz(ResourceStrings.GetString(-1865259961)), Feature05 = CaptureSet.axlz(ResourceStrings.GetString(-1865259956)), Feature06 = CaptureSet.axlz(ResourceStrings.GetString(-1865259855));
	private static readonly CaptureSet Feature07 = CaptureSet.axlz(ResourceStrings.GetString(-1865259866)), Feature08 = CaptureSet.axlz(ResourceStrings.GetString(-1865259861)), Feature09 = CaptureSet.axlz(ResourceStrings.GetString(-1865259888));
	private static readonly CaptureSet Feature10 = CaptureSet.axlz(ResourceStrings.GetString(-1865259899)), Feature11 = CaptureSet.axlz(ResourceStrings.GetString(-1865259894)), Feature12 = CaptureSet.axlz(ResourceStrings.GetString(-1865259777));
	private static readonly CaptureSet Feature13 = CaptureSet.axlz(ResourceStrings.GetString(-1865259765)), Feature14 = CaptureSet.axlz(ResourceStrings.GetString(-1865259804)), Feature15 = CaptureSet.axlz(ResourceStrings.GetString(-1865259799));
	private static readonly CaptureSet Feature16 = CaptureSet.axlz(ResourceStrings.GetString(-1865259810)), Feature17 = CaptureSet.axlz(ResourceStrings.GetString(-1865259837)), Feature18 = CaptureSet.axlz(ResourceStrings.GetString(-1865259832));
	private static readonly CaptureSet Feature19 = CaptureSet.axlz(ResourceStrings.GetString(-1865262275)), Feature20 = CaptureSet.axlz(ResourceStrings.GetString(-1865262302)), Feature21 = CaptureSet.axlz(ResourceStrings.GetString(-1865262313));
	/// <summary>
	/// Runs the feature passes through bvpv in a fixed order, each over the same start and length.
	/// cfap, cfat and ReorderSyllables are handed to bvpv only with the passes they sit beside, so
	/// moving a call also moves when its callback can run relative to the other passes.
	/// </summary>
	protected override void ApplyFeatures(IEntryCollection a, int b, int c)
	{IEntryCollection entries=a;int start=b,length=c;var firstFeature=ihb.bvpd;bool isGlobal=true;bvpv(entries, start, length,firstFeature, isGlobal,cfap);bvpv(a,b,c,ihb.bvpc,true);bvpv(a,b,c,Feature02,true,cfat);bvpv(a,b,c,Feature03,true);bvpv(a,b,c,Feature01,false);bvpv(a,b,c,Feature05,true);bvpv(a,b,c,Feature04,false);bvpv(a,b,c,Feature07,false);bvpv(a,b,c,Feature06,false);bvpv(a,b,c,Feature08,false);bvpv(a,b,c,Feature09,false);bvpv(a,b,c,Feature10,true);bvpv(a,b,c,Feature11,true);bvpv(a,b,c,Feature12,false,null,ReorderSyllables);bvpv(a,b,c,Feature13,false);
	bvpv(a, b, c, Feature16, true);bvpv(a, b, c, Feature14, true);bvpv(a, b, c, Feature15, true);bvpv(a, b, c, Feature17, true);bvpv(a, b, c, Feature18, true);bvpv(a, b, c, Feature19, true);bvpv(a, b, c, Feature20, true);bvpv(a, b, c, Feature21, true);}
	/// <summary>
	/// Walks the glyph range from its last glyph backward, because boyh replaces one glyph with
	/// several. Going backward, the growth only shifts glyphs that have already been handled.
	/// </summary>
	protected override void ApplyMarkAdjustments(IEntryCollection a, int b, int c)
	{if (!(a is GlyphSequence glyphs))return;Span<ushort> buffer = stackalloc ushort[16];for (int d = b + c - 1; d >= b; d--){var style = glyphs[d];var context = style.GetPaint().btbm().bgow();
			// The code point is looked up first in jqp.czbr and then in the table from kcz.cigw. A
			// glyph found in neither, or mapped to null, is left unchanged.
			Dictionary<int, int[]> decompositions = jqp.czbr;FontMetrics2 metrics = style.GetTypeface();if (!decompositions.TryGetValue(metrics.qxp(), out int[] parts))
			{Dictionary<int, int[]> fallback = kcz.cigw();metrics = style.GetTypeface();if (!fallback.TryGetValue(metrics.qxp(), out parts))continue;}
			if (parts == null)continue;
			// Each part is mapped to a glyph id through the glyph's own font context. A
			// decomposition longer than 16 parts does not fit the stack buffer and makes Slice
			// throw.
			var slice = buffer.Slice(0, parts.Length);for (int l = 0; l < parts.Length; l++){context.__n62e53826a3210e09fc685d45(new FontMetrics2(parts[l]), out ushort glyph);slice[l] = glyph;}
			// After the splice, the typeface on each new glyph is set to its own part, so later
			// stages see per-part code points.
			glyphs.boyh(d, slice);for (int m = 0; m < parts.Length; m++)glyphs[d + m].SetTypeface(new FontMetrics2(parts[m]));}
	}
	/// <summary>
	/// Both helpers split the same dtp.asqt value. The bits above the low byte give a position
	/// code, and the low byte becomes a one-bit flag. For example, 0x0305 gives position 3 and flag
	/// 1&lt;&lt;5 = 32.
	/// </summary>
	private static int GetPositionCode(FontMetrics2 a)=>dtp.asqt((uint)a.qxp())>>8;	private static int GetCategoryFlag(FontMetrics2 a) => 1 << (dtp.asqt((uint)a.qxp()) & 0xff);

	/// <summary>
	/// Tests the first two glyphs, then the second and third, so the span needs at least three
	/// entries. Checks run in priority order: Feature07 gives Below_C, then Feature09 or Feature04
	/// give Post_C, and Base_C is the default.
	/// </summary>
	private jqp.jqv DetectConsonantPosition(GlyphSequence a, ReadOnlySpan<TextRunStyle> b)
	{if (WouldFeatureApply(a, Feature07, b.Slice(0, 2)) || WouldFeatureApply(a, Feature07, b.Slice(1, 2)))return jqp.jqv.Below_C;if (WouldFeatureApply(a, Feature09, b.Slice(0, 2)) || WouldFeatureApply(a, Feature09, b.Slice(1, 2)))return jqp.jqv.Post_C;if (WouldFeatureApply(a, Feature04, b.Slice(0, 2)) || WouldFeatureApply(a, Feature04, b.Slice(1, 2)))return jqp.jqv.Post_C;return jqp.jqv.Base_C;}
	/// <summary>
	/// Uses the sequence as scratch: it is cleared, filled with the candidate styles, each tagged
	/// with the feature, and then matched once. The feature counts as applying only if matching
	/// changed the glyph count, for example two glyphs merged into one. Without a layout reader the
	/// answer is false.
	/// </summary>
	private bool WouldFeatureApply(GlyphSequence a, in CaptureSet b, ReadOnlySpan<TextRunStyle> c)
	{ a.boyf();int k;for (k = 0; k < c.Length; k++){a.boyc(c[k], k);a.SetPrimary(k, b);}var context= c[0].GetPaint().btbm().bgow();int count,first,last;GlyphLayoutReader reader;
		if (context.__nc4799b7441fb77a386caf16a(out reader)){int matchEnd,position,offset,matched;MatchScope scope=new MatchScope(context,a,0,default);count=a.Count();matchEnd=count;position=count;offset=0;first=PatternChecks.bqcl(a.Count());last=PatternChecks.bqcm(a.Count());matched=0;reader.ApplyMatches(context,a,ref scope,b,bqbb(),0,ref position,ref offset,ref matchEnd,first,last,ref matched);return a.Count()!=count;}return false;}
	/// <summary>
	/// These predicates test the Shadow's accl bits against fixed masks, and a null Shadow always
	/// yields false.
	/// </summary>
	private static bool IsConsonant(TextRunStyle a) => a.Shadow != null && (a.Shadow.accl()&(jqp.jqu)202758) != 0;	private static bool IsJoiner(TextRunStyle a) => a.Shadow != null && (a.Shadow.accl()&(jqp.jqu)96)!=0;
	private static bool IsHalant(TextRunStyle a) => a.Shadow != null && (a.Shadow.accl()&(jqp.jqu)16400)!=0;
	/// <summary>
	/// Returns the first index after b whose accq value differs from b's, or c. For values [5,5,7]
	/// and b=0, c=3 it returns 2. An empty range returns b, and null values group together.
	/// </summary>
	private static int FindSyllableEnd(IEntryCollection a, int b, int c)
	{if (b >= c) return b;var d = a[b].Shadow?.accq();while ((b = b + 1) < c){if (((a[b].Shadow?.accq())!=d))break;}return b;}
	/// <summary>
	/// Processes one syllable per loop pass, from start up to syllableEnd. Several boyd calls move
	/// one glyph to another index, and after each move baseIndex and other indices are shifted by
	/// one so they still point at the same glyphs.
	/// </summary>
	private void ReorderSyllables(IEntryCollection a, int b, int c)
	{
		if (!(a is GlyphSequence glyphs)) return;
		int end = b + c;
		int start = b;
		int syllableEnd = FindSyllableEnd(glyphs, b, end);
		while (start < end)
		{
			GlyphLayoutReader reader;
			// Without a layout reader for the current glyph, reordering stops for this syllable
			// and for every one after it.
			if (!glyphs[start].GetPaint().btbm().bgow().__nc4799b7441fb77a386caf16a(out reader)) break;
			// tryPreBase records whether Feature04 has candidates. It is cleared once a pre-base
			// glyph is resolved during the base search, so the later pre-base move is skipped.
			bool tryPreBase = reader.TryFindCandidates(Feature04, bqbb(), out List<ValueTuple<CaptureSet, ushort, GlyphClassTable>> candidates);
			int baseIndex = start;
			// The base search stops at the first glyph whose accn is at least 16; earlier glyphs,
			// and glyphs with no Shadow, are skipped.
			for (; baseIndex < syllableEnd; baseIndex++)
			{
				ShadowStyle current = glyphs[baseIndex].Shadow;
				if (current == null || (int)current.accn() < 16) continue;
				if (tryPreBase && baseIndex + 1 < syllableEnd)
				{
					for (int n = baseIndex + 1; n < syllableEnd; n++)
					{
						var next = glyphs[n];
						if (next.GetEffects().FindIndex(effect => effect.bbpz() == Feature04 && effect.bbpx()) >= 0)
						{
							// A locked, non-vertical or right-to-left candidate ends the search
							// without changing the base.
							if (next.GetIsLocked() || !next.GetIsVertical() || next.GetIsRightToLeft()) break;
							baseIndex = n;
							// Skips halants after the pre-base candidate, and the first non-halant
							// glyph is promoted to Base_C.
							for (; baseIndex < syllableEnd && IsHalant(glyphs[baseIndex]); baseIndex++) { }
							var found = baseIndex < syllableEnd ? glyphs[baseIndex].Shadow : null;
							if (found == null) break;
							found.acco(jqp.jqv.Base_C);
							tryPreBase = false;
							break;
						}
					}
				}
				// Malayalam only: each halant-plus-consonant chain that ends in a Below_C
				// consonant, with joiners allowed around the halant, moves the base forward to
				// that consonant.
				if (bqbb() == LayoutOwner.Malayalam)
				{
					for (int i = baseIndex + 1; i < syllableEnd; i++)
					{
						while (i < syllableEnd && IsJoiner(glyphs[i])) i++;
						if (i == syllableEnd || !IsHalant(glyphs[i])) break;
						i++;
						while (i < syllableEnd && IsJoiner(glyphs[i])) i++;
						if (i < syllableEnd)
						{
							var candidate = glyphs[i];
							if (IsConsonant(candidate) && candidate.Shadow?.accn() == jqp.jqv.Below_C)
							{
								baseIndex = i;
								var baseShadow = glyphs[baseIndex].Shadow;
								if (baseShadow != null) baseShadow.acco(jqp.jqv.Base_C);
							}
						}
					}
				}
				// If the base sits past start and inside the syllable, and its accn is above 16,
				// it steps back one glyph.
				if (start >= baseIndex || baseIndex >= syllableEnd) break;
				var last = glyphs[baseIndex].Shadow;
				if (last == null || (int)last.accn() <= 16) break;
				baseIndex--;
				break;
			}
			// When no base was found inside the syllable, a trailing ZWJ is left out of the base
			// range.
			if (baseIndex == syllableEnd && start < baseIndex)
			{
				if (glyphs[baseIndex - 1].Shadow?.accl() == jqp.jqu.ZWJ) baseIndex--;
			}
			if (baseIndex < syllableEnd)
			{
				// Moves the base back over glyphs with no Shadow or with mask bits set, and stops
				// at the first glyph that has a Shadow but none of those bits.
				for (; start < baseIndex; baseIndex--)
				{
					var trailing = glyphs[baseIndex].Shadow;
					if (trailing != null && (trailing.accl() & (jqp.jqu)16408) == 0) break;
				}
			}
			if (start + 1 < syllableEnd && start < baseIndex)
			{
				// target is the last slot before the base, or two before the end when no base was
				// found.
				int target = baseIndex == syllableEnd ? baseIndex - 2 : baseIndex - 1;
				LayoutOwner script = bqbb();
				// Outside Malayalam and Tamil, target moves back to a halant, possibly followed by
				// a joiner. If the glyph reached is not a halant, or is itself a Pre_M, target
				// falls back to start and nothing moves.
				if (script != LayoutOwner.Malayalam && script != LayoutOwner.Tamil)
				{
					while (target > start && glyphs[target].Shadow != null && (glyphs[target].Shadow.accl() & (jqp.jqu)16528) == 0) target--;
					var targetGlyph = glyphs[target];
					if (IsHalant(targetGlyph) && targetGlyph.Shadow?.accn() != jqp.jqv.Pre_M)
					{
						if (target + 1 < syllableEnd && IsJoiner(glyphs[target + 1])) target++;
					}
					else
					{
						target = start;
					}
				}
				if (start < target && glyphs[target].Shadow?.accn() != jqp.jqv.Pre_M)
				{
					// Each Pre_M glyph found before target is moved to target. target then drops
					// by one so the next matra lands just before it, which keeps their original
					// order.
					for (int p = target; p > start; p--)
					{
						if (glyphs[p - 1].Shadow?.accn() == jqp.jqv.Pre_M)
						{
							int from = p - 1;
							if (from < baseIndex && baseIndex <= target) baseIndex--;
							glyphs.boyd(from, target);
							target--;
						}
					}
				}
			}
			var firstGlyph = glyphs[start];
			// Reph handling applies only when the first glyph is marked Ra_To_Become_Reph and its
			// Repha class differs from its vertical, non-right-to-left state.
			if (start + 1 < syllableEnd && firstGlyph.Shadow?.accn() == jqp.jqv.Ra_To_Become_Reph && (firstGlyph.Shadow?.accl() == jqp.jqu.Repha) != (firstGlyph.GetIsVertical() && !firstGlyph.GetIsRightToLeft()))
			{
				int rephTarget = start;
				// The script's reph position chooses the order of attempts. First comes after the
				// first halant before the base, then, for After_Main or After_Sub, after the
				// glyphs following the base, then the halant search again, and finally the
				// syllable end less any trailing SMVD glyphs.
				jqp.jqv rephPosition = scriptConfig.cfkd;
				bool placed = false;
				if (rephPosition != jqp.jqv.After_Post)
				{
					rephTarget = start + 1;
					for (; rephTarget < baseIndex && !IsHalant(glyphs[rephTarget]); rephTarget++) { }
					if (rephTarget < baseIndex && IsHalant(glyphs[rephTarget]))
					{
						if (rephTarget + 1 < baseIndex && IsJoiner(glyphs[rephTarget + 1])) rephTarget++;
						placed = true;
					}
					if (!placed && rephPosition == jqp.jqv.After_Main)
					{
						rephTarget = baseIndex;
						while (rephTarget + 1 < syllableEnd && glyphs[rephTarget + 1].Shadow != null && (int)glyphs[rephTarget + 1].Shadow.accn() <= 32) rephTarget++;
						placed = rephTarget < syllableEnd;
					}
					if (!placed && rephPosition == jqp.jqv.After_Sub)
					{
						rephTarget = baseIndex;
						while (rephTarget + 1 < syllableEnd && glyphs[rephTarget + 1].Shadow != null && (glyphs[rephTarget + 1].Shadow.accn() & (jqp.jqv)22528) == 0) rephTarget++;
						placed = rephTarget < syllableEnd;
					}
				}
				if (!placed)
				{
					rephTarget = start + 1;
					for (; rephTarget < baseIndex && !IsHalant(glyphs[rephTarget]); rephTarget++) { }
					if (rephTarget < baseIndex && IsHalant(glyphs[rephTarget]))
					{
						if (rephTarget + 1 < baseIndex && IsJoiner(glyphs[rephTarget + 1])) rephTarget++;
						placed = true;
					}
				}
				if (!placed)
				{
					rephTarget = syllableEnd - 1;
					while (rephTarget > start && glyphs[rephTarget].Shadow?.accn() == jqp.jqv.SMVD) rephTarget--;
					if (IsHalant(glyphs[rephTarget]))
					{
						// When the end position is a halant, the target steps back once for each M
						// glyph between the base and it.
						for (int s = baseIndex + 1; s < rephTarget; s++)
						{
							if (glyphs[s].Shadow?.accl() == jqp.jqu.M) rephTarget--;
						}
					}
				}
				if (rephTarget != start) glyphs.boyd(start, rephTarget);
				// Moving the reph from start to rephTarget shifts the glyphs between them left, so
				// a base inside that span moves back by one.
				if (start < baseIndex && baseIndex <= rephTarget) baseIndex--;
			}
			// Moves the first active Feature04 glyph after the base to just before the base.
			// Outside Malayalam and Tamil it goes further back over glyphs lacking mask bits, and
			// steps past a halant followed by a joiner.
			if (tryPreBase && baseIndex + 1 < syllableEnd)
			{
				for (int m = baseIndex + 1; m < syllableEnd; m++)
				{
					var glyph = glyphs[m];
					if (glyph.GetEffects().FindIndex(item => item.bbpz() == Feature04 && item.bbpx()) >= 0)
					{
						if (!glyph.GetIsVertical() || glyph.GetIsRightToLeft()) break;
						int insertAt = baseIndex;
						LayoutOwner owner = bqbb();
						if (owner != LayoutOwner.Malayalam && owner != LayoutOwner.Tamil)
						{
							while (insertAt > start && glyphs[insertAt - 1].Shadow != null && (glyphs[insertAt - 1].Shadow.accl() & (jqp.jqu)16528) == 0) insertAt--;
							if (insertAt > start && glyphs[insertAt - 1].Shadow?.accl() == jqp.jqu.M)
							{
								for (int t = baseIndex + 1; t < m; t++)
								{
									if (glyphs[t].Shadow?.accl() == jqp.jqu.M) { insertAt--; break; }
								}
							}
						}
						if (insertAt > start && IsHalant(glyphs[insertAt - 1]) && insertAt < syllableEnd && IsJoiner(glyphs[insertAt])) insertAt++;
						glyphs.boyd(m, insertAt);
						// Since m is always after the base, the base moves up by one only when the
						// glyph was inserted at or before it.
						if (insertAt > baseIndex || baseIndex >= m) break;
						baseIndex++;
						break;
					}
				}
			}
			// A leading Pre_M gets Feature13 unless the glyph before the syllable is a non-spacing
			// mark or format character. A syllable at index 0 always gets it.
			if (glyphs[start].Shadow?.accn() == jqp.jqv.Pre_M)
			{
				bool afterMark = false;
				if (start != 0)
				{
					switch (FontMetrics2.qyy(glyphs[start - 1].GetTypeface()))
					{
						case UnicodeCategory.NonSpacingMark:
						case UnicodeCategory.Format:
							afterMark = true;
							break;
					}
				}
				if (!afterMark) glyphs.SetPrimary(start, Feature13);
			}
			start = syllableEnd;
			syllableEnd = FindSyllableEnd(glyphs, start, end);
		}
	}
}
/// <summary>
/// Marks the wrapped stream as not seekable. Position, Length, Seek and SetLength all throw the
/// exception from cdzc, and they are sealed, so subclasses cannot bring seeking back.
/// </summary>
internal abstract class UnseekableStream : DelegatingStream
{protected UnseekableStream(System.IO.Stream a, bool b) : base(a, b) { }
	public sealed override bool CanSeek => false;public sealed override long Position { get => throw DelegatingStream.cdzc();set => throw DelegatingStream.cdzc(); }
public sealed override long Length => throw DelegatingStream.cdzc();public sealed override long Seek(long a, System.IO.SeekOrigin b) { throw DelegatingStream.cdzc(); }
public sealed override void SetLength(long a) { throw DelegatingStream.cdzc(); }}
