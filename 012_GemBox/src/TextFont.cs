/*
 * Describes a font as a family handle, an em size, a requested style and two flags. The matching
 * typeface and family name are resolved lazily on first use, and the resolved typeface can differ
 * from the requested style through fallback. The TryShape overloads fill in defaults and pass to
 * one core method. That method asks the typeface for drawable items and wraps each item with this
 * font's size. Kerning offsets are scaled from the typeface's units to the font size.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Numerics;

internal sealed class TextFont
{
  private readonly FontHandle font;
  private readonly float size;
  private readonly FontStyles2 style;
  private readonly bool useSynthetic;
  private readonly bool useKerning;
  private readonly Lazy<string?> familyName;
  private readonly Lazy<ElementProcessor?> typeface;

  public TextFont(FontHandle fontFamily, float emSize)
    : this(fontFamily, emSize, FontStyles2.Regular)
  {
  }

  public TextFont(FontHandle fontFamily, float emSize, FontStyles2 style)
    : this(fontFamily, emSize, style, false, false)
  {
  }

  internal TextFont(FontHandle fontFamily, float emSize, FontStyles2 style, bool syntheticBold, bool syntheticOblique)
  {
    // Rejects the default handle, so every instance has a family to resolve from.
    if (fontFamily == default(FontHandle))
      throw new ArgumentException(StringResources.GetString(1104342687), StringResources.GetString(1104342744));
    this.font = fontFamily;
    this.style = style;
    this.useSynthetic = syntheticBold;
    this.useKerning = syntheticOblique;
    this.size = emSize;
    // ResolveTypeface runs on the first Typeface or FamilyName call, not here. The family name
    // lazy reads the typeface lazy, so the family name forces the typeface to resolve.
    this.typeface = new Lazy<ElementProcessor>(new Func<ElementProcessor>(this.ResolveTypeface));
    this.familyName = new Lazy<string>(new Func<string>(this.ResolveFamilyName));
  }

  /// <summary>
  /// Copies only the family and style; the two flags fall back to false.
  /// </summary>
  public TextFont(TextFont typeface, float newSize)
    : this(typeface.Font(), newSize, typeface.Style())
  {
  }

  public FontHandle Font() => this.font;

  public string FamilyName() => this.familyName.Value;

  public float Size() => this.size;

  /// <summary>
  /// Throws when fallback finds no face at all, so every member that calls it can throw
  /// ConfigException.
  /// </summary>
  public ElementProcessor Typeface() => this.typeface.Value ?? throw new ConfigException(StringResources.GetString(1104342779));

  /// <summary>
  /// Reads the style of the face that was actually resolved, not the requested one, so after
  /// fallback a Bold request can report false.
  /// </summary>
  public bool IsBold() => (this.Typeface().GetContext().ammg() & FontStyles2.Bold) == FontStyles2.Bold;

  public bool IsItalic() => (this.Typeface().GetContext().ammg() & FontStyles2.Italic) == FontStyles2.Italic;

  internal FontStyles2 Style() => this.style;

  internal bool UseSynthetic() => this.useSynthetic;

  internal bool UseKerning() => this.useKerning;

  public bool TryGetPath([NotNullWhen(true)] out string? value)
  {
    if (this.Typeface() is FontFile fontFile)
    {
      value = fontFile.GetFilePath();
      return true;
    }
    value = (string) null;
    return false;
  }

  public bool TryShape(
    CodePointSource c,
    [NotNullWhen(true)] out IReadOnlyList<ScaledPaint>? points)
  {
    return this.TryShape(c, ElementGeometry.None, ResolveOptions.None, out points);
  }

  public bool TryShape(
    CodePointSource c,
    ResolveOptions textSelectionHighlightOptions,
    [NotNullWhen(true)] out IReadOnlyList<ScaledPaint>? points)
  {
    return this.TryShape(c, ElementGeometry.None, textSelectionHighlightOptions, out points);
  }

  public bool TryShape(
    CodePointSource c,
    ElementGeometry typo,
    ResolveOptions textSelectionHighlightOptions,
    [NotNullWhen(true)] out IReadOnlyList<ScaledPaint>? points)
  {
    // Shorter overloads default to ElementGeometry.None, ElementSize.None,
    // FilterSettings.HorizontalTopBottom and ResolveOptions.None.
    return this.TryShape(c, typo, ElementSize.None, FilterSettings.HorizontalTopBottom, textSelectionHighlightOptions, out points);
  }

  public bool TryShape(
    CodePointSource c,
    ElementGeometry typo,
    FilterSettings anchor,
    ResolveOptions textSelectionHighlightOptions,
    [NotNullWhen(true)] out IReadOnlyList<ScaledPaint>? points)
  {
    return this.TryShape(c, typo, ElementSize.None, anchor, textSelectionHighlightOptions, out points);
  }

  public bool TryShape(
    CodePointSource c,
    ElementGeometry typo,
    ElementSize paint,
    FilterSettings anchor,
    ResolveOptions textSelectionHighlightOptions,
    [NotNullWhen(true)] out IReadOnlyList<ScaledPaint>? points)
  {
    // A single state object is built once and reused for every element in the loop below.
    Paint3 state = new Paint3();
    state.amka(0);
    state.amkc(1);
    state.amke(this);
    state.amkg(typo);
    state.amki(paint);
    List<ScaledPaint>? paints;
    if (this.Typeface().TryBuildItems(c, typo, paint, anchor, textSelectionHighlightOptions, out IReadOnlyList<DrawableElement> fonts))
    {
      paints = new List<ScaledPaint>();
      foreach (DrawableElement element in (IEnumerable<DrawableElement>) fonts)
        paints.Add(new ScaledPaint(element.__n226a170fa964be0eb32c50ef(state), this.Size()));
      points = (IReadOnlyList<ScaledPaint>) paints;
      return true;
    }
    // On failure the output is null and no list is allocated.
    points = (IReadOnlyList<ScaledPaint>) null;
    return false;
  }

  public bool TryGetKerning(ScaledPaint p1, ScaledPaint p2, float strengthFactor, out Vector2 offset)
  {
    if (this.Typeface().__nc7c9e782494ffeabdd59a380(p1.GetBrush().sqy(), p2.GetBrush().sqy(), out offset))
    {
      // The offset is scaled component by component by size times strength divided by the second
      // paint's sqz vector. For example, size 12, strength 1 and sqz (1000, 1000) multiply the
      // offset by 0.012.
      Vector2 vector2_1 = new Vector2(this.Size() * strengthFactor);
      Vector2 vector2_2 = p2.GetBrush().sqz();
      offset = offset * (vector2_1 / vector2_2);
      return true;
    }
    return false;
  }

  /// <summary>
  /// Falls back to an empty string when no typeface resolved, so FamilyName never returns null.
  /// </summary>
  private string ResolveFamilyName() => this.typeface.Value?.GetContext().ammk(this.Font().ijx()) ?? string.Empty;

  /// <summary>
  /// Fallback order: the exact style, then plain Italic if italic was asked for, then plain Bold if
  /// bold was asked for, then Regular if the family has it, else the family's first style. A
  /// BoldItalic request on a family with only Bold and Regular gets Bold.
  /// </summary>
  private ElementProcessor? ResolveTypeface()
  {
    ElementProcessor processor;
    if (this.Font().ikb(this.Style(), out processor))
      return processor;
    if ((this.Style() & FontStyles2.Italic) == FontStyles2.Italic && this.Font().ikb(FontStyles2.Italic, out processor))
      return processor;
    if ((this.Style() & FontStyles2.Bold) == FontStyles2.Bold && this.Font().ikb(FontStyles2.Bold, out processor))
      return processor;
    IEnumerable<FontStyles2> source = this.Font().ijz();
    // First throws if the family lists no styles at all.
    FontStyles2 key = source.Contains<FontStyles2>(FontStyles2.Regular) ? FontStyles2.Regular : source.First<FontStyles2>();
    this.Font().ikb(key, out processor);
    return processor;
  }
}
