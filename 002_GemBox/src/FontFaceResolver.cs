/*
 * Picks the font face that draws a PDF font, both for the font as a whole and per character, and
 * caches those choices on the font itself. ResolveGlyphFont stores one face entry per simulation
 * on the font and records the font so Dispose can clear those caches. For a character, it checks
 * the entry's glyph cache before asking the ranked selector. The selector keeps the font's own
 * face when allowed; otherwise it ranks system and standard faces by weighted Panose distance to a
 * key set on a shared metric, and font selection handlers may override the result. ShadowBrush
 * lazily computes inflated glyph-run bounds, and RectangleOperator runs the rectangle operator on
 * four numeric operands.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using GemBox.Pdf;
using GemBox.Pdf.Content;
using GemBox.Pdf.Content.Text;
using GemBox.Pdf.Objects;

internal sealed class FontFaceResolver : IDisposable {

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	readonly FontSelectorBase selector;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	readonly FontTableKind? fontTableKind;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal readonly bool shouldSubstitute;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal readonly bool useCharacterFallback;

	/// <summary>
	/// Fonts whose DefaultFaceEntry or SimulatedFaceEntries this resolver created. A font is added
	/// once, when the first of the two caches is set on it, so Dispose can undo both.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	readonly System.Collections.Generic.List<PdfBasicFont> trackedFonts = new System.Collections.Generic.List<PdfBasicFont>();

	public FontFaceResolver(PdfDocument document, SaveOptions options, FontTableKind? fontTableKind, bool shouldSubstitute, bool useCharacterFallback = false) {
		this.selector = new StandardFontSelector(document, options);
		this.fontTableKind = fontTableKind;
		this.shouldSubstitute = shouldSubstitute;
		this.useCharacterFallback = useCharacterFallback;
	}

	/// <summary>
	/// Clears the face caches on each tracked font. When a font table kind was given, it also
	/// releases each font's descriptor, which GetFontDescriptor may return as null.
	/// </summary>
	public void Dispose() {
		foreach (var font in this.trackedFonts) {
			font.DefaultFaceEntry = null;
			font.SimulatedFaceEntries = null;
		}
		if (this.fontTableKind != null) {
			foreach (var font in this.trackedFonts)
				font.GetFontDescriptor()?.Release();
		}
		this.trackedFonts.Clear();
	}

	/// <summary>
	/// Returns the program of the face chosen for the font and simulation, reusing the entry cached
	/// on the font when present. For a non-negative character the result is per character, and
	/// character is overwritten with the character actually used: a selection handler may change
	/// it, and it becomes -1 when ignoreCharacter is set and no handler changed it.
	/// </summary>
	public FaceSource ResolveGlyphFont(PdfBasicFont font, FontSimulation simulation, bool ignoreCharacter, ref int character) {
		FontFaceEntry entry;
		if (simulation == FontSimulation.Normal) {
			if (font.DefaultFaceEntry == null) {
				font.DefaultFaceEntry = entry = new FontFaceEntry(this.SelectFontFace(font, simulation, ignoreCharacter));
				if (font.SimulatedFaceEntries == null)
					this.trackedFonts.Add(font);
			}
			else {
				entry = font.DefaultFaceEntry;
			}
		}
		else {
			if (font.SimulatedFaceEntries == null) {
				font.SimulatedFaceEntries = new FontFaceEntry[3];
				if (font.DefaultFaceEntry == null)
					this.trackedFonts.Add(font);
			}
			// Non-Normal simulations share a three-slot array indexed by the enum value minus one,
			// so a value of 1 lands in slot 0 and values outside 1 to 3 throw
			// IndexOutOfRangeException.
			ref FontFaceEntry slot = ref font.SimulatedFaceEntries[(int)simulation - 1];
			if (slot == null)
				slot = entry = new FontFaceEntry(this.SelectFontFace(font, simulation, ignoreCharacter));
			else
				entry = slot;
		}
		// A negative character skips per-character resolution and the glyph cache entirely.
		if (character < 0)
			return FontExtensions.ResolveFont(entry.GetFontFace());
		return this.ResolveCharacter(font, simulation, ignoreCharacter, character, entry, out character);
	}

	/// <summary>
	/// Results are cached under the requested character in the entry's lazily created GlyphCache,
	/// so handlers and the fallback search run once per character per entry. The cached result's
	/// Character may differ from its key.
	/// </summary>
	FaceSource ResolveCharacter(PdfBasicFont font, FontSimulation simulation, bool ignoreCharacter, int character, FontFaceEntry entry, out int resolvedCharacter) {
		GlyphFontResult result;
		if (entry.GlyphCache == null) {
			entry.GlyphCache = new Dictionary<int, GlyphFontResult>();
			entry.GlyphCache.Add(character, result = this.selector.ResolveGlyph(font, simulation, ignoreCharacter, character, entry));
		}
		else if (!entry.GlyphCache.TryGetValue(character, out result)) {
			entry.GlyphCache.Add(character, result = this.selector.ResolveGlyph(font, simulation, ignoreCharacter, character, entry));
		}
		resolvedCharacter = result.Character;
		return FontExtensions.ResolveFont(result.FontFace);
	}

	PdfFontFace SelectFontFace(PdfBasicFont font, FontSimulation simulation, bool ignoreCharacter) {
		PdfFontFace? face;
		// Any exception while building the font's own face is swallowed and treated as no face,
		// leaving the selector to pick a substitute.
		try {
			face = font.CreateFontFace(simulation, true, this.fontTableKind);
		}
		catch {
			face = null;
		}
		return this.selector.SelectFace(face, font, simulation, ignoreCharacter);
	}

	/// <summary>
	/// Builds the key used to restyle a substitute. It is the reference face's own key when there
	/// is one, otherwise a key from the simulation flags (italic gives oblique, bold gives bold).
	/// It returns false for Normal with no face, so no restyling happens.
	/// </summary>
	static bool TryGetStyleKey(PdfFontFace? face, FontSimulation simulation, out FontKey2 key) {
		if (face != null) {
			key = face.Key;
			return true;
		} else if (simulation != FontSimulation.Normal) {
			key = new FontKey2(
				(simulation & FontSimulation.ItalicSimulation) == 0 ? default(FontStyle2) : GemBox.Drawing.FontStyles.Oblique
				, (simulation & FontSimulation.BoldSimulation) == 0 ? default(FontWeightValue) : GemBox.Drawing.FontWeights.Bold
				, default);
			return true;
		} else {
			key = default;
			return false;
		}
	}

	static PdfFontFace ApplyStyle(PdfFontFace face, PdfFontFace? styleFace, FontSimulation simulation) {
		if (TryGetStyleKey(styleFace, simulation, out var key))
			return ApplyStyle(face, key);
		else
			return face;
	}

	/// <summary>
	/// Looks in the face's family selection for a face matching the key, and also the character
	/// when one is given. A new face is created only when the match is a different program;
	/// otherwise the input face comes back unchanged.
	/// </summary>
	static PdfFontFace ApplyStyle(PdfFontFace face, FontKey2 key, int character = -1) {
		if (face.Family.Selection is { } selection && selection.GetFaces().FindFace(key, out _, character) is { } source && !ReferenceEquals(face.ActiveProgram, source))
			return new PdfFontFace(face.Family, source.GetFaceName(), source);
		else
			return face;
	}

	sealed class StandardFontSelector : RankedFontSelector<PanoseKey> {
		public StandardFontSelector(PdfDocument document, SaveOptions options)
			: base(document, options, WeightedFontMetric.Create()) { }

		/// <summary>
		/// Fixed Panose keys for fallback programs, looked up by standard name. GetDefaultFace,
		/// GetFallbackFace and StandardFontCandidate index it directly, so a standard name absent
		/// from it throws KeyNotFoundException.
		/// </summary>
		internal static readonly System.Collections.Generic.Dictionary<string, PanoseKey> WidthTable = new System.Collections.Generic.Dictionary<string, PanoseKey>() {
			{ ResourceStrings.ResolveString(1898330733), PanoseKey.FromPanose(new PanoseInfo((byte)2,(byte)11,(byte)6,(byte)4,(byte)2,(byte)2,(byte)2,(byte)2,(byte)2,(byte)4)) }
			, { ResourceStrings.ResolveString(1898201020), PanoseKey.FromPanose(new PanoseInfo((byte)2,(byte)11,(byte)7,(byte)4,(byte)2,(byte)2,(byte)2,(byte)2,(byte)2,(byte)4)) }
			, { ResourceStrings.ResolveString(1898201001), PanoseKey.FromPanose(new PanoseInfo((byte)2,(byte)11,(byte)6,(byte)4,(byte)2,(byte)2,(byte)2,(byte)9,(byte)2,(byte)4)) }
			, { ResourceStrings.ResolveString(1898201041), PanoseKey.FromPanose(new PanoseInfo((byte)2,(byte)11,(byte)7,(byte)4,(byte)2,(byte)2,(byte)2,(byte)9,(byte)2,(byte)4)) }
			, { ResourceStrings.ResolveString(1898200924), PanoseKey.FromPanose(new PanoseInfo((byte)2,(byte)2,(byte)6,(byte)3,(byte)5,(byte)4,(byte)5,(byte)2,(byte)3,(byte)4)) }
			, { ResourceStrings.ResolveString(1898200910), PanoseKey.FromPanose(new PanoseInfo((byte)2,(byte)2,(byte)8,(byte)3,(byte)7,(byte)5,(byte)5,(byte)2,(byte)3,(byte)4)) }
			, { ResourceStrings.ResolveString(1898200959), PanoseKey.FromPanose(new PanoseInfo((byte)2,(byte)2,(byte)5,(byte)3,(byte)5,(byte)4,(byte)5,(byte)9,(byte)3,(byte)4)) }
			, { ResourceStrings.ResolveString(1898200981), PanoseKey.FromPanose(new PanoseInfo((byte)2,(byte)2,(byte)7,(byte)3,(byte)6,(byte)5,(byte)5,(byte)9,(byte)3,(byte)4)) }
			, { ResourceStrings.ResolveString(1898201077), PanoseKey.FromPanose(new PanoseInfo((byte)2,(byte)7,(byte)3,(byte)9,(byte)2,(byte)2,(byte)5,(byte)2,(byte)4,(byte)4)) }
			, { ResourceStrings.ResolveString(1898200938), PanoseKey.FromPanose(new PanoseInfo((byte)2,(byte)7,(byte)6,(byte)9,(byte)2,(byte)2,(byte)5,(byte)2,(byte)4,(byte)4)) }
			, { ResourceStrings.ResolveString(1898201067), PanoseKey.FromPanose(new PanoseInfo((byte)2,(byte)7,(byte)4,(byte)9,(byte)2,(byte)2,(byte)5,(byte)9,(byte)4,(byte)4)) }
			, { ResourceStrings.ResolveString(1898200081), PanoseKey.FromPanose(new PanoseInfo((byte)2,(byte)7,(byte)6,(byte)9,(byte)2,(byte)2,(byte)5,(byte)9,(byte)4,(byte)4)) }
			, { ResourceStrings.ResolveString(1898151265), PanoseKey.FromPanose(new PanoseInfo((byte)5,(byte)5,(byte)1,(byte)2,(byte)1,(byte)7,(byte)6,(byte)2,(byte)5,(byte)7)) }
			, { ResourceStrings.ResolveString(1898151318), PanoseKey.FromPanose(new PanoseInfo((byte)5,(byte)0,(byte)0,(byte)0,(byte)0,(byte)0,(byte)0,(byte)0,(byte)0,(byte)0)) }
		};

		protected override FontCandidate<PanoseKey> CreateCandidate(PdfFontFace face) {
			return new StandardFontCandidate(face);
		}

		/// <summary>
		/// The search key for a whole-font substitute is the font's own Panose key, unless the
		/// face's program is a fallback with a standard name, in which case the fixed table key is
		/// used.
		/// </summary>
		protected override PanoseKey GetDefaultFace(PdfFontFace? face, PdfBasicFont font) {
			var source = face?.ActiveProgram;
			if (source == null || !source.IsFallback() || source.GetStandardName() == null)
				return font.GetPanoseKey();
			return WidthTable[source.GetStandardName()];
		}

		/// <summary>
		/// Key for a per-character fallback search. A non-fallback cache entry widens the font's
		/// Panose key by uniting it with the program's Panose, and other or missing programs use
		/// the font key alone. Fallback programs use the table key for their standard name.
		/// </summary>
		protected override PanoseKey GetFallbackFace(PdfFontFace face, PdfBasicFont font) {
			if (face.ActiveProgram?.IsFallback() is not true)
			{
				if (face.ActiveProgram is not CacheEntry entry)
					return font.GetPanoseKey();
				return font.GetPanoseKey().Union(PanoseKey.FromPanose(entry.GetPanose()));
			}
			return WidthTable[face.ActiveProgram.GetStandardName()];
		}
	}
	abstract class RankedFontSelector<T> : FontSelectorBase {

		/// <summary>
		/// The metric carries a mutable current key shared by every search, so SetCurrentKey must
		/// run before each FindBest or Sort.
		/// </summary>
		readonly FontDistanceMetric<T> metric;
		readonly CandidateComparer<T> comparer;

		/// <summary>
		/// Built on first use and reused; the system list is also reordered in place by the
		/// fallback sort in ResolveGlyph.
		/// </summary>
		FontCandidateList<T>? systemCandidates;
		FontCandidateList<T>? standardCandidates;

		protected abstract FontCandidate<T> CreateCandidate(PdfFontFace face);
		protected abstract T GetDefaultFace(PdfFontFace? face, PdfBasicFont font);
		protected abstract T GetFallbackFace(PdfFontFace face, PdfBasicFont font);

		protected RankedFontSelector(PdfDocument document, SaveOptions options, FontDistanceMetric<T> metric)
			: base(document, options) {
			this.metric = metric;
			this.comparer = new CandidateComparer<T>(this.metric);
		}

		public FontCandidateList<T> GetSystemCandidates() {
			return this.systemCandidates ?? (this.systemCandidates = new FontCandidateList<T>(PdfFonts.SystemFontFaces.Where(IsUsableSystemFace).Select(this.CreateCandidate).ToArray()));
		}

		public FontCandidateList<T> GetStandardCandidates() {
			return this.standardCandidates ?? (this.standardCandidates = new FontCandidateList<T>(PdfFonts.StandardFontFaces.Select(this.CreateCandidate).ToArray()));
		}

		/// <summary>
		/// keepFace holds when the font's face has a program that is not a fallback, or when
		/// selectionArgs does not report HasNoPdfSaveOptions. Otherwise the system candidate
		/// closest to the default key is restyled toward the original face or simulation. With no
		/// system candidate and no program, the best standard candidate is taken; an existing
		/// fallback program is kept.
		/// </summary>
		public sealed override PdfFontFace SelectFace(PdfFontFace? face, PdfBasicFont font, FontSimulation simulation, bool ignoreCharacter) {
			FaceSource? source = null;
			bool keepFace = false;
			if (face != null) {
				source = face.ActiveProgram;
				keepFace = source != null && (!source.IsFallback() || !this.selectionArgs.HasNoPdfSaveOptions());
			}

			if (!keepFace) {
				this.metric.SetCurrentKey(this.GetDefaultFace(face, font));
				if (this.GetSystemCandidates().FindBest(this.metric, out var index, -1) is { } best) {
					face = ApplyStyle(best, face, simulation);
				}
				else if (source == null) {
					face = this.GetStandardCandidates().FindBest(this.metric, out index, -1);
				}
			}
			// Selection handlers see the ranked choice and may replace it; the device-font check
			// below applies to their choice too.
			if (PdfFonts.HasFontSelectionHandlers()) {
				this.selectionArgs.Reset(font, simulation, ignoreCharacter, -1, face);
				PdfFonts.RaiseFontSelection(this.selectionArgs);
				if (this.selectionArgs.IsFontFaceChanged())
					face = this.selectionArgs.FontFace;
			}
			// A face naming a device font is rejected when selectionArgs reports
			// HasNoPdfSaveOptions.
			if (face!.DeviceFontName != null && this.selectionArgs.HasNoPdfSaveOptions())
				throw new InvalidOperationException(ResourceStrings.ResolveString(1898138415));
			return face;
		}

		/// <summary>
		/// Handlers run first and may replace the character, the face or both. A face they supply
		/// is used as is, without the support check below.
		/// </summary>
		public sealed override GlyphFontResult ResolveGlyph(PdfBasicFont font, FontSimulation simulation, bool ignoreCharacter, int character, FontFaceEntry entry) {
			PdfFontFace face = entry.GetFontFace(); PdfFontFace? candidate; bool notFound; FontCandidateList<T> candidates; bool hasCandidate;
			bool characterChanged = false, faceChanged = false;
			if (PdfFonts.HasFontSelectionHandlers()) {
				this.selectionArgs.Reset(font, simulation, ignoreCharacter, character, face);
				PdfFonts.RaiseFontSelection(this.selectionArgs);
				if (this.selectionArgs.IsCharacterChanged()) {
					character = this.selectionArgs.Character;
					characterChanged = true;
				}
				if (this.selectionArgs.IsFontFaceChanged()) {
					face = this.selectionArgs.FontFace;
					faceChanged = true;
				}
			}
			if (ignoreCharacter && !characterChanged)
				character = -1;
			if (character >= 0 && !faceChanged) {
				// Check if font face supports the specified character.
				if (FontExtensions.ResolveFont(face).IsEmpty() || !face.HasCharacter(character)) {
					// First tries another face in the same family that matches the current key and
					// has the character, accepting a fallback program only under the same
					// save-option rule as SelectFace. Matching the active program reuses the
					// current face object.
					if (face.Family.Selection is { } selection && selection.GetFaces().FindFace(face.Key, out _, character) is { } source && !source.IsEmpty() && (!source.IsFallback() || !this.selectionArgs.HasNoPdfSaveOptions()))
					{
						if ((object)source != (object)face.ActiveProgram)
							face = new PdfFontFace(face.Family, source.GetFaceName(), source);
					}
					else
					{
						// Otherwise ranks by Panose distance: the entry's saved fallback list is
						// searched when present, and if not, the single closest system candidate
						// is tried first.
						this.metric.SetCurrentKey(this.GetFallbackFace(face, font));

						notFound = true;

						if (entry.FallbackFaces != null) {
							hasCandidate = true;
							if (entry.TryGetFace(character, out candidate)) {
								face = ApplyStyle(candidate, face.Key, character);
								notFound = false;
							}
						} else {
							candidates = this.GetSystemCandidates();
							candidate = candidates.FindBest(this.metric, out var bestIndex, -1); hasCandidate = candidate != null;
							if (hasCandidate) {
								if (candidate!.HasCharacter(character)) {
									face = ApplyStyle(candidate, face.Key, character);
									notFound = false;
								}
								else {
									if (entry.FallbackFaces == null) {
										// Candidates after bestIndex may hold stale distances if
										// FindBest stopped early at a zero distance. The sort then
										// clears and recomputes every distance, orders the whole
										// system list by closeness, and saves it on the entry for
										// later characters.
										candidates.ResetDistances(bestIndex + 1);
										candidates.Sort(this.comparer, true);
										entry.FallbackFaces = candidates.ToFaces();
									}
									if (entry.TryGetFace(character, out candidate)) {
										face = ApplyStyle(candidate, face.Key, character);
										notFound = false;
									}
								}
							}
						}
						// When nothing matched, a standard candidate that has the character is
						// used if there was no system candidate or the save-option check allows
						// it; otherwise the unsupported face stays.
						if (notFound)
						{
							if (!hasCandidate || !this.selectionArgs.HasNoPdfSaveOptions())
							{
								if (this.GetStandardCandidates().FindBest(this.metric, out _, character) is { } standard)
									face = standard;
							}
						}
					}
				}
			}
			if (face.DeviceFontName != null && this.selectionArgs.HasNoPdfSaveOptions())
				throw new InvalidOperationException(ResourceStrings.ResolveString(1898138415));
			return new GlyphFontResult(character, face);
		}

		/// <summary>
		/// A system face counts only if its program is a non-empty cache entry whose format kind is
		/// 0 and whose name differs from one excluded resource string.
		/// </summary>
		static bool IsUsableSystemFace(PdfFontFace face) {
			if (FontExtensions.ResolveFont(face) is CacheEntry entry && !entry.IsEmpty()) {
				if ((int)entry.GetFormat().GetKind() == 0)
					return entry.GetName()?.ToString() != ResourceStrings.ResolveString(1898103167);
			}
			return false;
		}
	}
	sealed class StandardFontCandidate : FontCandidate<PanoseKey> {
		public StandardFontCandidate(PdfFontFace face)
			: base(face) { }

		/// <summary>
		/// Non-fallback programs are read as cache entries for their Panose, while fallback
		/// programs take the fixed table key by standard name; FontCandidate caches the result.
		/// </summary>
		protected override PanoseKey CreateValue(PdfFontFace face) {
			var source = FontExtensions.ResolveFont(face);
			if (!source.IsFallback())
				return PanoseKey.FromPanose(((CacheEntry)source).GetPanose());
			return StandardFontSelector.WidthTable[source.GetStandardName()];
		}
	}

	abstract class FontDistanceMetric<T> : IComparer<T> {
		public abstract T CurrentKey();
		public abstract void SetCurrentKey(T key);

		public abstract double ComputeDistance(T value);

		protected FontDistanceMetric() { }

		public virtual int Compare(T x, T y) {
			return this.CompareDistances(this.ComputeDistance(x), this.ComputeDistance(y));
		}

		/// <summary>
		/// Sign of the difference: 0.2 against 0.5 gives -1, equal distances give 0, and a NaN
		/// difference makes Math.Sign throw ArithmeticException.
		/// </summary>
		public int CompareDistances(double x, double y) {
			return Math.Sign(x - y);
		}
	}
	sealed class FontCandidateList<T> {

		private readonly FontCandidate<T>[] candidates;

		public FontCandidateList(FontCandidate<T>[] candidates) {
			this.candidates = candidates;
		}

		/// <summary>
		/// Setting every distance to -1 makes CandidateComparer recompute each one lazily, once per
		/// candidate, from the metric's current key.
		/// </summary>
		public void Sort(IComparer<FontCandidate<T>> comparer, bool resetDistances) {
			if (resetDistances)
				System.Array.ForEach(this.candidates, candidate => candidate.distance = -1);
			System.Array.Sort(this.candidates, comparer);
		}

		public void ResetDistances(int startIndex) {
			for (int i = startIndex; i < this.candidates.Length; i++)
				this.candidates[i].distance = -1;
		}

		/// <summary>
		/// Stores each visited candidate's distance and keeps the first strictly smaller one that
		/// has the character (any candidate when character is negative), so ties go to the earlier
		/// one. For distances 0.4, 0.1, 0.1, bestIndex is 1. A zero distance returns at once and
		/// leaves later distances untouched; with no match, best is null and bestIndex is -1.
		/// </summary>
		public PdfFontFace? FindBest(FontDistanceMetric<T> metric, out int bestIndex, int character) {
			var bestDistance = double.MaxValue; bestIndex = -1; PdfFontFace? best = null;
			for (int i = 0; i < this.candidates.Length; i++) {
				var candidate = this.candidates[i];
				if ((candidate.distance = metric.ComputeDistance(candidate.GetValue())) < bestDistance && (character < 0 || candidate.Face.HasCharacter(character))) {
					bestIndex = i;
					if (candidate.distance == 0)
						return candidate.Face;
					bestDistance = candidate.distance;
					best = candidate.Face;
				}
			}
			return best;
		}

		public PdfFontFace[] ToFaces() {
			return System.Array.ConvertAll(this.candidates, candidate => candidate.Face);
		}
	}
	abstract class FontSelectorBase {
		protected readonly PdfFontFaceSelectionEventArgs selectionArgs;

		public abstract PdfFontFace SelectFace(PdfFontFace? face, PdfBasicFont font, FontSimulation simulation, bool ignoreCharacter);
		public abstract GlyphFontResult ResolveGlyph(PdfBasicFont font, FontSimulation simulation, bool ignoreCharacter, int character, FontFaceEntry entry);

		protected FontSelectorBase(PdfDocument document, SaveOptions options) {
			this.selectionArgs = new PdfFontFaceSelectionEventArgs(document, options);
		}
	}
	sealed class WeightedFontMetric : FontDistanceMetric<PanoseKey> {
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		readonly double[] weights;
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private PanoseKey currentKey = WeightedFontMetric.DefaultKey;
		public WeightedFontMetric(double[] weights) {
			// Normalizes the weights in place so they sum to 1, which modifies the caller's array.
			// For Create's array the sum is 47, so the weight 11 becomes about 0.234.
			double sum = weights.Sum(); if (sum != 1) for (int i = 0; i < weights.Length; i++) weights[i] /= sum;
			this.weights = weights;
		}
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		static readonly PanoseKey DefaultKey = new PanoseKey((sbyte)0);
		public static WeightedFontMetric Create() {
			return new WeightedFontMetric(new double[] { 3, 3, 3, 5, 11, 1, 2, 1, 1, 1, 1, 1, 1, 7, 1, 1, 1, 1, 1, 1 });
		}

		[System.Runtime.CompilerServices.SpecialName]
		public override PanoseKey CurrentKey() {
			return this.currentKey;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public override void SetCurrentKey(PanoseKey key) {
			this.currentKey = key;
		}

		public sealed override double ComputeDistance(PanoseKey value) {
			return PanoseKey.WeightedDistance(this.currentKey, value, this.weights);
		}
	}
	abstract class FontCandidate<T> {
		public readonly PdfFontFace Face;
		CachedValue<T> cachedValue;
		protected abstract T CreateValue(PdfFontFace face);
		/// <summary>
		/// A distance of -1 marks it as not yet computed; FindBest and CandidateComparer fill it,
		/// and Sort and ResetDistances clear it.
		/// </summary>
		public double distance = -1;
		public FontCandidate(PdfFontFace face) {
			this.Face = face;
		}

		/// <summary>
		/// The value is created once per candidate and cached.
		/// </summary>
		public T GetValue() {
			if (!this.cachedValue.HasValue())
				this.cachedValue = (CachedValue<T>)CreateValue(this.Face);
			return (T)this.cachedValue;
		}

		public override string ToString() {
			return $"{ResourceStrings.ResolveString(1898103082)}{this.Face}{ResourceStrings.ResolveString(1898103124)}{this.distance}";
		}
	}
	sealed class CandidateComparer<T> : IComparer<FontCandidate<T>> {
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private readonly FontDistanceMetric<T> metric;

		public CandidateComparer(FontDistanceMetric<T> metric) {
			this.metric = metric;
		}

		/// <summary>
		/// Fills missing distances lazily from the metric's current key before comparing, so a sort
		/// computes each candidate's distance once.
		/// </summary>
		public int Compare(FontCandidate<T> x, FontCandidate<T> y) {
			if (x.distance < 0) x.distance = metric.ComputeDistance(x.GetValue());
			if (y.distance < 0) y.distance = metric.ComputeDistance(y.GetValue());
			return metric.CompareDistances(x.distance, y.distance);
		}
	}
}

/// <summary>
/// Holds a glyph run's bounds, widened by half the thickness, and splits the transform's linear
/// part between the outline and the caller. As a struct, the cached outline and mode persist only
/// on the instance they were set on, not on copies.
/// </summary>
internal struct ShadowBrush : BoundsProvider
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	readonly GlyphRun4 glyphRun;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	readonly System.Numerics.Matrix3x2 transform;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	readonly ITextMeasurer? measurer;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	readonly double thickness;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	readonly PreciseRect bounds;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	bool applyTransform;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	PreciseRect outline;
	public ShadowBrush(in GlyphRun4 glyphRun, in System.Numerics.Matrix3x2 transform, ITextMeasurer? measurer, double thickness, PreciseRect bounds) {
		this.glyphRun = glyphRun;
		this.transform = transform;
		this.measurer = measurer;
		this.thickness = thickness;
		this.bounds = bounds;
		this.applyTransform = true;
		this.outline = PreciseRect.Invalid;
	}
	public ShadowBrush(in GlyphRun4 glyphRun, in System.Numerics.Matrix3x2 transform, ITextMeasurer? measurer, double thickness)
		: this(glyphRun, transform, measurer, thickness, PreciseRect.Invalid) { }

	/// <summary>
	/// The transform with its translation removed; the translation is used separately to place the
	/// glyph run bounds.
	/// </summary>
	System.Numerics.Matrix3x2 GetLinearTransform() {
		var m = this.transform;
		m.Translation = default;
		return m;
	}

	public void SetUseIdentity(bool useIdentity) {
		// The outline carries the linear transform when useIdentity is false or the linear part is
		// already identity; otherwise the caller gets it from Transform. A change of mode discards
		// the cached outline.
		if (this.applyTransform != (!useIdentity || this.GetLinearTransform().IsIdentity)) {
			this.applyTransform = !this.applyTransform;
			this.outline = PreciseRect.Invalid;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public PreciseRect Outline() {
		// PreciseRect.Invalid serves as the not-yet-computed marker tested by IsNegative. Explicit
		// bounds are used when valid; otherwise the glyph run is measured at the translation.
		// Either way the rectangle is inflated by half the thickness (1 for a thickness of 2)
		// before the linear part is applied.
		if (this.outline.IsNegative()) {
			this.outline = this.bounds;
			if (this.outline.IsNegative()) {
				this.outline = this.glyphRun.GetBounds(this.transform.Translation, this.measurer ?? DefaultRenderContext.Instance);
			}
			this.outline = PreciseRect.Inflate(this.outline, this.thickness / 2);
			if (this.applyTransform) {
				var m = this.GetLinearTransform();
				MatrixExtensions.ApplyToDoubleBounds(in m, ref this.outline);
			}
		}
		return this.outline;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public System.Numerics.Matrix3x2 Transform() {
		if (!this.applyTransform)
			return this.GetLinearTransform();
		return System.Numerics.Matrix3x2.Identity;
	}
}

sealed class RectangleOperator : IDocumentSource2 {

	public RectangleOperator() { }

	[System.Runtime.CompilerServices.SpecialName]
	public PdfOperator GetMetadata() => PdfOperator.AppendRectangle;
	[System.Runtime.CompilerServices.SpecialName]
	public CompatibilityLevel GetColorSpace()
		=> CompatibilityLevel.PathConstruction;
	[System.Runtime.CompilerServices.SpecialName]
	public int GetObjectCount() => 141;
	/// <summary>
	/// The casts need four PdfNumber operands, the same shape GetObject validates.
	/// </summary>
	public void Execute(PdfOperandList operands, IPdfContentWriter writer)
		=> writer.AppendRectangle(((GemBox.Pdf.Objects.PdfNumber)(object)operands[0]).Value, ((GemBox.Pdf.Objects.PdfNumber)(object)operands[1]).Value, ((GemBox.Pdf.Objects.PdfNumber)(object)operands[2]).Value, ((GemBox.Pdf.Objects.PdfNumber)(object)operands[3]).Value);

	public NamedReference GetObject(PdfOperandList operands)
		=> OperatorDispatch.ValidateOperands(this, operands, GemBox.Pdf.Objects.PdfBasicObjectType.Number, 4);
}
