/*
 * Caches font objects for a document under two keys. Faces with a recognised name go into
 * basicFonts keyed by that name, and everything else goes into loadedFonts keyed by URI, with the
 * fragment included in the comparison. A cache built with a parent fills its misses from the
 * parent and keeps the result, so child caches reuse the parent's instances. An entry reporting
 * IsFinished is replaced on its next lookup by a new object built from the old one. FlushCaches
 * resets every entry unless the cache is suspended; ReleaseCaches completes every entry
 * regardless.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using GemBox.Pdf;
using GemBox.Pdf.Content;
using GemBox.Pdf.Content.Text;
#nullable disable
internal sealed class FontCache
{
  private readonly PdfDocument document;
  private readonly FontCache parent;
  private bool suspended;
  private readonly Dictionary<string, ChainedFont> basicFonts = new Dictionary<string, ChainedFont>();
  private readonly Dictionary<Uri, LoadedFont> loadedFonts = new Dictionary<Uri, LoadedFont>((IEqualityComparer<Uri>) FontCache.UriFragmentComparer.Instance);
  /// <summary>
  /// Shared by all caches, with one slot per StandardFont index, each filled on first use. A width
  /// is the glyph value times 1000, rounded, so 0.278 becomes 278.
  /// </summary>
  private static Dictionary<char, int>[] glyphWidths = new Dictionary<char, int>[15];

  public FontCache(PdfDocument doc, FontCache parentCache = null)
  {
    this.document = doc;
    this.parent = parentCache;
  }

  private static Dictionary<char, int> GetGlyphWidths(StandardFont f, DefaultValues glyphs)
  {
    int index = (int) f;
    Dictionary<char, int> dictionary = FontCache.glyphWidths[index];
    if (dictionary == null)
    {
      // Each glyph's int key is narrowed to char for the lookup table.
      FontCache.glyphWidths[index] = dictionary = ((IEnumerable<KeyValuePair<int, GlyphInfo3>>) glyphs).ToDictionary(
        pair => (char) pair.Key,
        pair => (int) Math.Round(pair.Value.atql() * 1000.0));
    }
    return dictionary;
  }

  public bool IsSuspended() => this.suspended;

  internal void SetSuspended(bool value) => this.suspended = value;

  public TextStateBase GetFont(CidFont face, CacheEntry entry)
  {
    // With a face, the lookup goes by its name. A name that is not cached, has no parent to ask,
    // and is not a standard font falls through to the entry path below.
    if (face != null)
    {
      string key = face.__n8cd2a0c77baf6ced03630a4e();
      ChainedFont font;
      if (this.basicFonts.TryGetValue(key, out font))
      {
        if (font.IsFinished())
          this.basicFonts[key] = font = new ChainedFont(font);
        return font;
      }
      if (this.parent != null)
      {
        // The parent's result is stored under the same key, so later lookups here skip the parent.
        this.basicFonts.Add(key, font = (ChainedFont) this.parent.GetFont(face, entry));
        return font;
      }
      StandardFont f;
      if (ActionTypeNames.TryGetByName(key, out f))
      {
        this.basicFonts.Add(key, font = new ChainedFont(StandardFontMetrics.GetFontMetrics(f), FontCache.GetGlyphWidths(f, face.__n0e740d361e42922c445f0db7())));
        return font;
      }
    }
    // Reached with a null face or an unrecognised name, so entry must be non-null here.
    Uri uri = entry.une().tul();
    LoadedFont loadedFont;
    if (!this.loadedFonts.TryGetValue(uri, out loadedFont))
    {
      if (this.parent == null)
        loadedFont = new LoadedFont(entry.upl(), this.document);
      else
        loadedFont = (LoadedFont) this.parent.GetFont(face, entry);
      this.loadedFonts.Add(uri, loadedFont);
    }
    else if (loadedFont.IsFinished())
      this.loadedFonts[uri] = loadedFont = new LoadedFont(loadedFont);
    return loadedFont;
  }

  public PdfBasicFont GetBasicFont(PdfFontFace face)
  {
    FaceSource source = FontExtensions.ResolveFont(face);
    // A fallback source without a name is replaced by the Helvetica-Bold face before the lookup.
    if (source.IsFallback() && source.__n8cd2a0c77baf6ced03630a4e() == null)
      source = FontExtensions.ResolveFont(new PdfFontFace("Helvetica-Bold"));
    return (source.IsFallback() ? this.GetFont((CidFont) source, (CacheEntry) null) : this.GetFont((CidFont) null, (CacheEntry) source)).__nbce9b55f7c3423a99f586aba();
  }

  public TextStateBase GetFont(PdfFontFace face)
  {
    FaceSource source = FontExtensions.ResolveFont(face);
    return source.IsFallback() ? this.GetFont((CidFont) source, (CacheEntry) null) : this.GetFont((CidFont) null, (CacheEntry) source);
  }

  public void FlushCaches()
  {
    if (this.IsSuspended())
      return;
    foreach (KeyValuePair<string, ChainedFont> keyValuePair in this.basicFonts)
      keyValuePair.Value.ResetState();
    foreach (KeyValuePair<Uri, LoadedFont> keyValuePair in this.loadedFonts)
      keyValuePair.Value.ResetState();
  }

  public void ReleaseCaches()
  {
    foreach (KeyValuePair<string, ChainedFont> keyValuePair in this.basicFonts)
      keyValuePair.Value.Complete();
    foreach (KeyValuePair<Uri, LoadedFont> keyValuePair in this.loadedFonts)
      keyValuePair.Value.Complete();
  }

  private sealed class UriFragmentComparer : IEqualityComparer<Uri>
  {
    public UriFragmentComparer()
    {
    }
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly FontCache.UriFragmentComparer Instance = new FontCache.UriFragmentComparer();

    /// <summary>
    /// Uri's own equality ignores the fragment, so this adds an explicit fragment comparison:
    /// font.ttf#0 and font.ttf#1 become distinct keys.
    /// </summary>
    public bool Equals(Uri x, Uri y) => x == y && x.Fragment == y.Fragment;

    public int GetHashCode(Uri obj)
    {
      // Uri's hash code also ignores the fragment, so a non-empty fragment is mixed in with XOR,
      // keeping the hash consistent with Equals.
      int hashCode = obj.GetHashCode();
      string fragment = obj.Fragment;
      if (!string.IsNullOrEmpty(fragment))
        hashCode ^= fragment.GetHashCode();
      return hashCode;
    }
  }
}
