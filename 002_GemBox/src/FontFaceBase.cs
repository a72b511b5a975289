/*
 * Abstract font face that reads its metric tables through abstract getters and derives line
 * metrics from them. It also creates native SkiaSharp typefaces and HarfBuzz faces from its source
 * stream on first use and caches them. Each native object is published with
 * Interlocked.CompareExchange, so a thread that loses the race disposes its own copy. Non-embedded
 * faces are then registered in thread-static releasers; their ReleaseAll disposes the objects and
 * clears the fields, so the next getter call reloads them. The face's index in its collection
 * selects which face of a multi-face file is loaded and extends its URI. IsPreferredOver ranks
 * duplicate faces.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading;
using HarfBuzzSharp;
using SkiaSharp;

internal abstract class FontFaceBase : FontResource
{
	/// <summary>
	/// Cached result of GetFaceInfo. It is null until the first call.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private FaceInfo? faceInfo;

	/// <summary>
	/// Per-thread set of faces whose typeface was created on this thread. GetTypeface creates it
	/// lazily, so each thread keeps its own set.
	/// </summary>
	[ThreadStatic]
	internal static TypefaceReleaser threadTypefaceReleaser;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private SKTypeface typeface;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private FontVariant2 fontVariant;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private TextFontInfo textFontInfo;

	/// <summary>
	/// Per-thread set of faces whose HarfBuzz face was created on this thread. GetHarfBuzzFace
	/// creates it lazily.
	/// </summary>
	[ThreadStatic]
	internal static FaceReleaser threadFaceReleaser;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Face harfBuzzFace;

	/// <summary>
	/// Pulls the numeric part out of the version name string for GetVersionNumber. The match must
	/// parse as an invariant-culture double.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly Regex versionRegex = new Regex(ResourceStrings.ResolveString(1898190223), RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant);

	protected abstract FontCollectionBase GetFontCollection();

	protected abstract bool UsesTypoMetrics();

	internal abstract int GetTypoAscender();

	internal abstract int GetTypoDescender();

	protected abstract int GetTypoLineGap();

	protected abstract int GetWinAscent();

	protected abstract int GetWinDescent();

	protected abstract int GetHheaLineGap();

	protected abstract int GetHheaAscender();

	protected abstract int GetHheaDescender();

	public abstract int GetUnitsPerEm();

	public abstract int GetXHeight();

	public abstract int GetCapHeight();

	public abstract int GetUnderlinePosition();

	public abstract int GetUnderlineThickness();

	public abstract int GetGlyphCount();

	public abstract bool IsFixedPitch();

	public abstract bool UseWinMetrics();

	public abstract int GetWeight();

	public abstract int GetStyle();

	public abstract CharacterMap2 GetNameTable();

	internal abstract bool TryMapGlyph(ushort platformId, ushort encodingId, bool allowFallback, out CharacterMap2 map);

	internal abstract bool TryGetTableSegments(out ArraySegment<byte>[] segments);

	internal abstract bool TryGetBlockSegments(out ArraySegment<byte>[] segments);

	internal abstract bool TryGetLocaOffsets(out int[] offsets);

	internal abstract void ReadHeaderTables(out FontStyle2 style, out FontWeightValue weight, out FontStretchValue stretch, out bool isBold, out bool isItalic, out FontSimulation simulation);

	public abstract IEnumerable<KeyValuePair<CultureInfo, string>> GetLocalizedNames(FontNameId nameId);

	internal abstract WidthTable GetCmapTable();

	public abstract WidthTable GetHeadTable();

	public abstract WidthTable GetHheaTable();

	public abstract WidthTable GetHmtxTable();

	public abstract WidthTable GetOs2Table();

	public abstract WidthTable GetPostTable();

	public abstract WidthTable GetGlyfTable();

	public abstract WidthTable GetLocaTable();

	internal abstract bool TryGetGlyphMetrics(int glyphIndex, out int advanceWidth, out int leftSideBearing, out int advanceHeight, out int topSideBearing);

	public abstract PanoseInfo GetPanose();

	public abstract byte GetEmbeddingFlags();

	public abstract FontFaceBase CreateSubset(ICollection<ushort> glyphIds);

	public abstract void WriteSubset(Stream stream, bool writeAll, ICollection<int> glyphIds);

	protected abstract TextFontInfo CreateMetricsTable();

	/// <summary>
	/// Parses face info from the source stream once and caches it. A standalone face takes the
	/// first result, and a collection member resolves every face and takes the one at its own
	/// index. An index of -1 makes ElementAt throw, and any exception caches a fallback info, so a
	/// failed parse is not retried.
	/// </summary>
	internal FaceInfo GetFaceInfo()
	{
		FaceInfo? info = faceInfo;
		if (!info.HasValue)
		{
			CultureAwareStore store = new CultureAwareStore();
			using (Stream stream = Source().OpenStream())
			{
				try
				{
					if (GetCollection() == null)
					{
						store.Resolve(stream);
						faceInfo = store.GetResults().ElementAt(0);
					}
					else
					{
						store.ResolveAll(stream);
						faceInfo = store.GetResults().ElementAt(GetIndexInCollection());
					}
				}
				catch (Exception)
				{
					faceInfo = ItemHost.CreateFaceInfo(ResourceStrings.ResolveString(1898334708));
				}
			}
		}
		return faceInfo.Value;
	}

	internal SKTypeface GetTypeface()
	{
		if (typeface == null)
		{
			// An index of -1 means there is no collection or the face is not in it; in that case
			// the first face of the stream is loaded.
			int index = GetIndexInCollection();
			if (index < 0)
			{
				index = 0;
			}
			SKTypeface sKTypeface;
			using (Stream stream = Source().OpenStream())
			{
				sKTypeface = SKTypeface.FromStream(stream, index);
			}
			// The new typeface is stored only if no other thread stored one first. Otherwise this
			// copy is disposed and the winner's typeface is returned.
			if (Interlocked.CompareExchange(ref typeface, sKTypeface, null) != null)
			{
				sKTypeface.Dispose();
				return typeface;
			}
			// Embedded fonts are not registered with the thread's releaser, so its ReleaseAll
			// leaves their typeface cached.
			if (!(GetUri() is EmbeddedUri))
			{
				(threadTypefaceReleaser ?? (threadTypefaceReleaser = new TypefaceReleaser())).Add(this);
			}
		}
		return typeface;
	}

	/// <summary>
	/// Clears the field before disposing, so a later GetTypeface call reloads the typeface instead
	/// of returning a disposed object.
	/// </summary>
	internal void ReleaseTypeface()
	{
		SKTypeface sKTypeface = typeface;
		typeface = null;
		sKTypeface?.Dispose();
	}

	/// <summary>
	/// Creates one FontVariant2 for this face on first use and returns that same object afterwards.
	/// </summary>
	public FontVariant2 GetCache()
	{
		return fontVariant ?? (fontVariant = new FontVariant2(this));
	}

	[SpecialName]
	public sealed override bool IsSubset()
	{
		return base.IsSubset();
	}

	[SpecialName]
	public sealed override bool IsSymbolic()
	{
		return true;
	}

	public FontCollectionBase GetCollection()
	{
		return GetFontCollection();
	}

	/// <summary>
	/// Searches the collection linearly by reference. Returns -1 when the face has no collection or
	/// is not one of its entries.
	/// </summary>
	public int GetIndexInCollection()
	{
		FontCollectionBase collection = GetCollection();
		if (collection == null)
		{
			return -1;
		}
		int index = 0;
		for (int count = collection.GetCount(); index < count; index++)
		{
			if (collection[index] == this)
			{
				return index;
			}
		}
		return -1;
	}

	/// <summary>
	/// A face after the first in a collection gets a distinct URI: the base absolute URI, a
	/// separator string and the index, so index 2 appends "2". Index 0 and standalone faces keep
	/// the base URI.
	/// </summary>
	[SpecialName]
	public sealed override Uri GetUri()
	{
		if (GetCollection() != null && base.GetUri() != null)
		{
			int index = GetIndexInCollection();
			if (index > 0)
			{
				return new Uri(base.GetUri().GetComponents(UriComponents.AbsoluteUri, UriFormat.SafeUnescaped) + ResourceStrings.ResolveString(1898374950) + index.ToString(CultureInfo.InvariantCulture));
			}
		}
		return base.GetUri();
	}

	/// <summary>
	/// Extra height of the Win metrics beyond the hhea line box, clamped at 0. For example,
	/// winAscent 1000, winDescent -250, line gap 50, hhea ascender 900 and descender 250 give 1000
	/// + 250 + 50 - 1150 = 150.
	/// </summary>
	protected virtual int GetLeading()
	{
		return Math.Max(GetWinAscent() - GetWinDescent() + GetHheaLineGap() - (GetHheaAscender() + GetHheaDescender()), 0);
	}

	/// <summary>
	/// The typo descender is subtracted from the ascender, while the hhea descender is added to its
	/// ascender.
	/// </summary>
	public virtual int GetLineHeight()
	{
		if (!UsesTypoMetrics())
		{
			return GetHheaAscender() + GetHheaDescender();
		}
		return GetTypoAscender() - GetTypoDescender();
	}

	public virtual int GetAscent()
	{
		if (!UsesTypoMetrics())
		{
			return GetHheaAscender();
		}
		return GetTypoAscender();
	}

	/// <summary>
	/// Puts the baseline half the extra gap below the ascender. For example, typo ascender 800 with
	/// line gap 200 gives 900.0; on the hhea path the gap is GetLeading.
	/// </summary>
	public virtual double GetBaseline()
	{
		if (!UsesTypoMetrics())
		{
			return (double)GetHheaAscender() + (double)GetLeading() * 0.5;
		}
		return (double)GetTypoAscender() + (double)GetTypoLineGap() * 0.5;
	}

	/// <summary>
	/// Full line box, which is the line height plus the typo line gap or the hhea leading.
	/// </summary>
	public virtual int GetBottom()
	{
		if (!UsesTypoMetrics())
		{
			return GetHheaAscender() + GetHheaDescender() + GetLeading();
		}
		return GetTypoAscender() - GetTypoDescender() + GetTypoLineGap();
	}

	/// <summary>
	/// Returns the line height and outputs the ascent. With UseWinMetrics, TrueType fonts that use
	/// typo metrics take typo ascender plus gap, and all other fonts take hhea values;
	/// ApplyExtraSpacing then enlarges both results. Without UseWinMetrics, TrueType fonts take
	/// typo ascender plus gap, or an hhea ascent raised to cover the Win box. Non-TrueType fonts
	/// take hhea values unchanged.
	/// </summary>
	public virtual int GetMetricsWithAscent(out int ascent)
	{
		int height;
		if (UseWinMetrics())
		{
			if (UsesTypoMetrics() && GetFormat() == FontFormat.TrueType)
			{
				ascent = GetTypoAscender() + GetTypoLineGap();
				height = ascent - GetTypoDescender();
			}
			else
			{
				ascent = GetHheaAscender();
				height = ascent + GetHheaDescender();
			}
			ApplyExtraSpacing(ref ascent, ref height);
			return height;
		}
		if (GetFormat() == FontFormat.TrueType)
		{
			if (UsesTypoMetrics())
			{
				ascent = GetTypoAscender() + GetTypoLineGap();
				return ascent - GetTypoDescender();
			}
			height = GetHheaDescender();
			// For example, hhea ascender 800, descender 200, winAscent 1000, winDescent -100 and
			// line gap 0 give max(800, 1000 + 100 + 0 - 200) = 900 and a height of 1100.
			ascent = Math.Max(GetHheaAscender(), GetWinAscent() - GetWinDescent() + GetHheaLineGap() - height);
			return ascent + height;
		}
		ascent = GetHheaAscender();
		return ascent + GetHheaDescender();
	}

	[SpecialName]
	private protected static void ApplyExtraSpacing(ref int ascent, ref int height)
	{
		ascent += (int)((double)height * 0.15 + 0.5);
		height += (int)((double)height * 0.3 + 0.5);
	}

	/// <summary>
	/// Same choice of paths as the non-Win branch of GetMetricsWithAscent, but without the line
	/// gaps. An hhea ascent is raised to winAscent - winDescent - hheaDescender when that is
	/// larger.
	/// </summary>
	public virtual int GetAscentAndDescent(out int ascent)
	{
		if (GetFormat() == FontFormat.TrueType)
		{
			if (UsesTypoMetrics())
			{
				ascent = GetTypoAscender();
				return ascent - GetTypoDescender();
			}
			int descent = GetHheaDescender();
			ascent = Math.Max(GetHheaAscender(), GetWinAscent() - GetWinDescent() - descent);
			return ascent + descent;
		}
		ascent = GetHheaAscender();
		return ascent + GetHheaDescender();
	}

	/// <summary>
	/// Ignores the font format and the Win flag. Only the typo flag decides between typo metrics
	/// with gap and plain hhea metrics.
	/// </summary>
	public virtual int GetFallbackMetrics(out int ascent)
	{
		if (UsesTypoMetrics())
		{
			ascent = GetTypoAscender() + GetTypoLineGap();
			return ascent - GetTypoDescender();
		}
		ascent = GetHheaAscender();
		return ascent + GetHheaDescender();
	}

	public virtual bool CanEmbed()
	{
		return false;
	}

	public virtual ushort GetFsType()
	{
		return 0;
	}

	public virtual FontEmbeddingPermission GetEmbeddingLicense()
	{
		return FontEmbeddingPermission.RestrictedLicense;
	}

	/// <summary>
	/// Takes the version name entry chosen by SelectCultureEntry, finds the first regex match and
	/// parses it. An empty string or no match returns 0.0, so such faces compare as version 0.
	/// </summary>
	public double GetVersionNumber()
	{
		string value = CultureDictionaryExtensions.SelectCultureEntry(GetLocalizedNames(FontNameId.VersionString), true, false).Value;
		if (!string.IsNullOrEmpty(value))
		{
			Match match = versionRegex.Match(value);
			if (match.Success)
			{
				return double.Parse(match.Value, NumberStyles.Float, CultureInfo.InvariantCulture);
			}
		}
		return 0.0;
	}

	/// <summary>
	/// Builds a subset face holding only the given glyph IDs and saves it into memory. ToArray
	/// returns a copy, so the bytes stay valid after the stream is disposed.
	/// </summary>
	public byte[] GetSubsetBytes(ICollection<ushort> glyphIds)
	{
		FontFaceBase subset = CreateSubset(glyphIds);
		MemoryStream memoryStream = new MemoryStream();
		try
		{
			subset.Save(memoryStream);
			return memoryStream.ToArray();
		}
		finally
		{
			((IDisposable)memoryStream)?.Dispose();
		}
	}

	/// <summary>
	/// Higher version wins first. On a tie, the face whose URI sorts greater under CompareUris
	/// wins, and after that the lower collection index wins. A face is never preferred over itself.
	/// For example, equal versions and URIs with indices 0 and 2 give 0 - 2 &lt; 0, so index 0 is
	/// preferred.
	/// </summary>
	public bool IsPreferredOver(FontFaceBase other)
	{
		if (this == other)
		{
			return false;
		}
		int comparison = Math.Sign(GetVersionNumber() - other.GetVersionNumber());
		if (comparison > 0)
		{
			return true;
		}
		if (comparison < 0)
		{
			return false;
		}
		StreamSource source = Source();
		StreamSource otherSource = other.Source();
		comparison = CompareUris(source.GetUri(), otherSource.GetUri());
		if (comparison > 0)
		{
			return true;
		}
		if (comparison < 0)
		{
			return false;
		}
		comparison = GetIndexInCollection() - other.GetIndexInCollection();
		return comparison < 0;
	}

	/// <summary>
	/// Compares the absolute URIs without their extensions first, ignoring case, and compares the
	/// extensions only on a tie. For names ending in font-b.ttf and font.otf in one folder,
	/// "font-b" sorts after "font", although the full strings would sort the other way.
	/// </summary>
	private static int CompareUris(Uri first, Uri second)
	{
		string components = first.GetComponents(UriComponents.AbsoluteUri, UriFormat.SafeUnescaped);
		string components2 = second.GetComponents(UriComponents.AbsoluteUri, UriFormat.SafeUnescaped);
		string extension = Path.GetExtension(components);
		string extension2 = Path.GetExtension(components2);
		if (!string.IsNullOrEmpty(extension))
		{
			components = components.Substring(0, components.Length - extension.Length);
		}
		if (!string.IsNullOrEmpty(extension2))
		{
			components2 = components2.Substring(0, components2.Length - extension2.Length);
		}
		int result = string.Compare(components, components2, StringComparison.OrdinalIgnoreCase);
		if (result == 0)
		{
			result = string.Compare(extension, extension2, StringComparison.OrdinalIgnoreCase);
		}
		return result;
	}

	/// <summary>
	/// Creates the metrics table on first use and returns the same instance afterwards.
	/// </summary>
	internal TextFontInfo GetCachedTable()
	{
		if (textFontInfo == null)
		{
			textFontInfo = CreateMetricsTable();
		}
		return textFontInfo;
	}

	/// <summary>
	/// Reads the whole font into memory, pins it and wraps it in a blob in Duplicate mode, so
	/// HarfBuzz keeps its own copy of the data. That is why the buffer can be unpinned and the blob
	/// disposed right after the face is built.
	/// </summary>
	internal Face GetHarfBuzzFace()
	{
		if (harfBuzzFace == null)
		{
			byte[] array;
			using (Stream stream = Source().OpenStream())
			{
				array = StreamExtensions3.ReadAllBytes(stream);
			}
			Face face;
			using (PinnedBuffer buffer = new PinnedBuffer(array))
			{
				Blob blob = new Blob(buffer.GetAddress(), array.Length, MemoryMode.Duplicate);
				try
				{
					int index = GetIndexInCollection();
					if (index < 0)
					{
						index = 0;
					}
					face = new Face(blob, index);
				}
				finally
				{
					blob.Dispose();
				}
			}
			// Same publish race as GetTypeface. A losing thread disposes its own face and returns
			// the one already stored.
			if (Interlocked.CompareExchange(ref harfBuzzFace, face, null) != null)
			{
				face.Dispose();
			}
			else if (!(GetUri() is EmbeddedUri))
			{
				(threadFaceReleaser ?? (threadFaceReleaser = new FaceReleaser())).Add(this);
			}
		}
		return harfBuzzFace;
	}

	internal void ReleaseHarfBuzzFace()
	{
		Face face = harfBuzzFace;
		harfBuzzFace = null;
		face?.Dispose();
	}

	/// <summary>
	/// Collects the faces whose typeface was loaded on the owning thread; the HashSet keeps each
	/// face once however often it is added. ReleaseAll disposes each typeface, empties the set and
	/// purges Skia's global font cache.
	/// </summary>
	internal sealed class TypefaceReleaser
	{
		private readonly HashSet<FontFaceBase> fonts = new HashSet<FontFaceBase>();

		internal void Add(FontFaceBase font)
		{
			fonts.Add(font);
		}

		internal void ReleaseAll()
		{
			foreach (FontFaceBase font in fonts)
			{
				font.ReleaseTypeface();
			}
			fonts.Clear();
			SKGraphics.PurgeFontCache();
		}

		/// <summary>
		/// Other threads may still render with these typefaces, so the finalizer leaves them to be
		/// freed together with their faces.
		/// </summary>
		~TypefaceReleaser()
		{
			fonts.Clear();
		}
	}

	/// <summary>
	/// Does for HarfBuzz faces what TypefaceReleaser does for typefaces, without purging a cache.
	/// Unlike TypefaceReleaser, its finalizer still releases the faces it holds.
	/// </summary>
	internal sealed class FaceReleaser
	{
		private readonly HashSet<FontFaceBase> fonts = new HashSet<FontFaceBase>();

		internal void Add(FontFaceBase font)
		{
			fonts.Add(font);
		}

		internal void ReleaseAll()
		{
			foreach (FontFaceBase font in fonts)
			{
				font.ReleaseHarfBuzzFace();
			}
			fonts.Clear();
		}

		~FaceReleaser()
		{
			ReleaseAll();
		}
	}
}
