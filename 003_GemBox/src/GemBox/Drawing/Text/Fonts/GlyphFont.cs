/*
 * Base class for glyph fonts. Derived classes supply raw font data: metrics, name strings, glyph
 * tables and subsetting. This class turns that data into line metrics, choosing either the
 * typographic or the Win32 ascender/descender set. It also parses a numeric version, ranks
 * duplicate fonts against each other and builds a HarfBuzz face from the whole font file.
 * AdjustedData, PdfFontInfo, FontDescriptor and the HarfBuzz face are each created on first use
 * and cached; ResetHarfBuzz drops only the HarfBuzz pair.
 */
using GemBox.Drawing.Legacy;
using GemBox.Drawing.Text.Fonts.IO;
using GemBox.IO;
using HarfBuzzSharp;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;
using FontDescriptor = GemBox.Drawing.Legacy.FontDescriptor;

namespace GemBox.Drawing.Text.Fonts
{
	internal abstract class GlyphFont : Font
	{
		#region Fields

		/// <summary>
		/// Matches either a whole string of the form digits.digits, or whitespace followed by a
		/// number at the very end. For "Version 2.15" the match is " 2.15", and Float parsing
		/// accepts the leading space.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly Regex versionRegex = new(@"((\A\d+\.\d+)|(\s\d+(\.\d+)?))\z",
			RegexOptions.IgnoreCase | RegexOptions.CultureInvariant | RegexOptions.Compiled);

		/// <summary>
		/// Kept alongside the face so ResetHarfBuzz can dispose both together.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		Blob? harfBuzzBlob;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		HarfBuzzSharp.Face? harfBuzzFace;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		GlyphFontAdjustedData? adjustedData;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		PdfFontInfo? pdfFontInfo;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		FontDescriptor? fontDescriptor;

		#endregion

		#region Constructors

		protected GlyphFont()
		{
		}

		#endregion

		#region Properties

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected abstract CollectionGlyphFont? CollectionCore { get; }

		protected abstract bool UseTypographicLineMetrics { get; }

		internal abstract int Ascender { get; }

		internal abstract int Descender { get; }

		protected abstract int LineGap { get; }

		protected abstract int MacAscender { get; }

		protected abstract int MacDescender { get; }

		protected abstract int MacLineGap { get; }

		protected abstract int Win32Ascender { get; }

		protected abstract int Win32Descender { get; }

		public GlyphFontAdjustedData AdjustedData => adjustedData ??= new GlyphFontAdjustedData(this);

		public sealed override bool IsCollection => base.IsCollection;

		public sealed override bool IsGlyph => true;

		public CollectionGlyphFont? Collection => CollectionCore;

		/// <summary>
		/// Finds this font in its collection by reference identity with a linear scan. Returns -1
		/// when there is no collection or the font is not in it.
		/// </summary>
		public int IndexInCollection
		{
			get
			{
				var collection = Collection;
				if (collection == null) return -1;

				for (int i = 0, count = collection.FontCount; i < count; i++)
					if (ReferenceEquals(collection[i], this))
						return i;

				return -1;
			}
		}

		public sealed override Uri? FontUri
		{
			get
			{
				if (Collection != null && base.FontUri != null)
				{
					var collectionIndex = IndexInCollection;

					if (collectionIndex > 0)
					{
						return new Uri(base.FontUri.GetComponents(UriComponents.AbsoluteUri, UriFormat.SafeUnescaped) +
							"#" + collectionIndex.ToString(CultureInfo.InvariantCulture));
					}
				}

				return base.FontUri;
			}
		}

		public abstract int CapsHeight { get; }

		public abstract int XHeight { get; }

		public abstract int UnderlinePosition { get; }

		public abstract int UnderlineThickness { get; }

		public abstract int StrikethroughPosition { get; }

		public abstract int StrikethroughThickness { get; }

		public abstract bool Symbol { get; }

		public abstract int UnitsPerEm { get; }

		public abstract int GlyphCount { get; }

		public abstract ICharacterToGlyphProvider CharacterToGlyph { get; }

		internal abstract void ExtractStyleWeightStretch(
			out FontStyle style, out FontWeight weight, out FontStretch stretch,
			out bool isWWSConformant, out bool isMalformed, out StyleSimulations win32Styles
		);

		/// <summary>
		/// Extra gap so that Win32 line spacing equals the Mac total, clamped at 0. For example,
		/// with Mac values 900, -200 and 100 the total is 1200; Win32 values 950 + 250 give 1200,
		/// so the gap is 0.
		/// </summary>
		protected virtual int Win32LineGap
		{
			get => Math.Max(MacAscender - MacDescender + MacLineGap - (Win32Ascender + Win32Descender), 0);
		}

		/// <summary>
		/// The Win32 descender is added, while the typographic descender is subtracted, so the two
		/// sets use opposite sign conventions.
		/// </summary>
		public virtual int Height => UseTypographicLineMetrics
			? Ascender - Descender
			: Win32Ascender + Win32Descender;

		public virtual int Baseline => UseTypographicLineMetrics ? Ascender : Win32Ascender;

		/// <summary>
		/// The baseline lowered by half the line gap, which centers the gap around the line.
		/// </summary>
		public virtual double BaselineWithHalfLineGap => UseTypographicLineMetrics
			? Ascender + LineGap * 0.5
			: Win32Ascender + Win32LineGap * 0.5;

		public virtual int LineSpacing => UseTypographicLineMetrics
			? Ascender - Descender + LineGap
			: Win32Ascender + Win32Descender + Win32LineGap;

		public abstract IEnumerable<KeyValuePair<CultureInfo, string>> GetStrings(FontStringId stringId);

		public virtual bool IsVariable => false;

		/// <summary>
		/// Reads the English version string, or the highest entry if there is none. Returns 0 when
		/// that string is empty or has no trailing number.
		/// </summary>
		public double Version
		{
			get
			{
				var str = LocalizedStringsHelper
					.GetEnglishOrHighestEntry(GetStrings(FontStringId.VersionString), true, false).Value;

				if (!string.IsNullOrEmpty(str))
				{
					var match = versionRegex.Match(str);
					if (match.Success)
						return double.Parse(match.Value, NumberStyles.Float, CultureInfo.InvariantCulture);
				}

				return 0;
			}
		}

		internal abstract IGlyphMetricsProvider? NumberOfContours { get; }

		public abstract IGlyphMetricsProvider AdvanceWidths { get; }

		public abstract IGlyphMetricsProvider AdvanceHeights { get; }

		public abstract IGlyphMetricsProvider LeftSideBearings { get; }

		public abstract IGlyphMetricsProvider RightSideBearings { get; }

		public abstract IGlyphMetricsProvider TopSideBearings { get; }

		public abstract IGlyphMetricsProvider BottomSideBearings { get; }

		public abstract IGlyphMetricsProvider DistancesFromHorizontalBaselineToBlackBoxBottom { get; }

		public virtual ushort EmbeddingRightsOpenType => 0;

		public virtual FontEmbeddingRight EmbeddingRights => FontEmbeddingRight.RestrictedLicense;

		public abstract Panose1 Panose { get; }

		public abstract byte Charset { get; }

		#endregion

		#region Methods

		public abstract GlyphFont Subset(ICollection<ushort> glyphs);

		/// <summary>
		/// Builds the subset font object, then serializes it to a byte array through a memory
		/// stream.
		/// </summary>
		public byte[] ComputeSubset(ICollection<ushort> glyphs)
		{
			var subsetObj = this.Subset(glyphs);

			using var ms = new MemoryStream();
			subsetObj.Save(ms);
			return ms.ToArray();
		}

		/// <summary>
		/// Tie-breakers in order: higher Version, then later file write time, then the greater file
		/// URI by CompareUri, then the lower collection index. Returns false for the same instance
		/// and when every criterion ties. A font outside any collection has index -1 and so beats
		/// index 0.
		/// </summary>
		public bool IsOfHigherPriorityThan(GlyphFont other)
		{
			if (ReferenceEquals(this, other)) return false;

			// Prioritize higher version.
			var result = Math.Sign(Version - other.Version);
			if (result > 0) return true;
			if (result < 0) return false;

			// Prioritize newer file date.
			FontFile thisFile = this.File, otherFile = other.File;
			result = DateTime.Compare(thisFile.LastWriteTimeUtc, otherFile.LastWriteTimeUtc);
			if (result > 0) return true;
			if (result < 0) return false;

			result = CompareUri(thisFile.Uri, otherFile.Uri);
			if (result > 0) return true;
			if (result < 0) return false;

			// Prioritize lower index in collection.
			result = IndexInCollection - other.IndexInCollection;
			return result < 0;
		}

		/// <summary>
		/// Compares the paths with extensions stripped, then the extensions alone, both ordinal and
		/// case-insensitive. For example, "a.ttf" against "a.otf" has equal stems, so ".ttf" versus
		/// ".otf" decides and x is greater.
		/// </summary>
		static int CompareUri(Uri x, Uri y)
		{
			var xPath = x.GetComponents(UriComponents.AbsoluteUri, UriFormat.SafeUnescaped);
			var yPath = y.GetComponents(UriComponents.AbsoluteUri, UriFormat.SafeUnescaped);

			var xExtension = Path.GetExtension(xPath);
			var yExtension = Path.GetExtension(yPath);

			if (!string.IsNullOrEmpty(xExtension))
				xPath = xPath[..^xExtension.Length];

			if (!string.IsNullOrEmpty(yExtension))
				yPath = yPath[..^yExtension.Length];

			var result = string.Compare(xPath, yPath, CultureInfo.InvariantCulture, CompareOptions.OrdinalIgnoreCase);

			if (result == 0)
				result = string.Compare(xExtension, yExtension, CultureInfo.InvariantCulture, CompareOptions.OrdinalIgnoreCase);

			return result;
		}

		public abstract void SaveSubsetPdf(Stream fileStream,
			bool isSimpleFont, ICollection<int> glyphs);

		/// <summary>
		/// Created by the derived class on first access, then cached.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal PdfFontInfo PdfFontInfo => pdfFontInfo ??= CreatePdfFontInfo();

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal FontDescriptor FontDescriptor => fontDescriptor ??= CreateFontDescriptor();

		protected abstract PdfFontInfo CreatePdfFontInfo();

		protected abstract FontDescriptor CreateFontDescriptor();

		/// <summary>
		/// Returns the same face on every call until ResetHarfBuzz runs.
		/// </summary>
		internal HarfBuzzSharp.Face GetHarfBuzz()
		{
			if (harfBuzzFace == null)
			{
				byte[] faceData;
				// The whole font file is read, so a collection file is loaded in full even for one
				// face.
				using (var stream = File.Open())
					faceData = stream.ToArray();

				// Pinning only has to last for the Blob constructor, because Duplicate mode makes
				// HarfBuzz copy the bytes.
				var handle = GCHandle.Alloc(faceData, GCHandleType.Pinned);
				var blob = new Blob(handle.AddrOfPinnedObject(), faceData.Length, MemoryMode.Duplicate);
				handle.Free();

				var indexInCollection = IndexInCollection;
				// Fonts outside a collection use face 0.
				if (indexInCollection < 0) indexInCollection = 0;

				var face = new HarfBuzzSharp.Face(blob, indexInCollection);

				// If another thread has already published a face, this one is discarded with its
				// blob, so only one face is kept.
				if (Interlocked.CompareExchange(ref harfBuzzFace, face, null) != null)
				{
					blob.Dispose();
					face.Dispose();
				}
				else
					harfBuzzBlob = blob;
			}

			return harfBuzzFace;
		}

		/// <summary>
		/// Disposes the blob and face and clears both. The next GetHarfBuzz call rebuilds them from
		/// the file.
		/// </summary>
		internal void ResetHarfBuzz()
		{
			harfBuzzBlob?.Dispose();
			harfBuzzFace?.Dispose();

			harfBuzzBlob = null;
			harfBuzzFace = null;
		}

		#endregion
	}
}
