/*
 * Holds the optional settings of one list level as nullable fields behind getter and setter pairs:
 * numbering, prefix, format, text, bullet, alignment, and paragraph and character formatting.
 * Every setter calls ThrowIfCompleted before it assigns. There are two comparisons. Equals needs
 * the same paragraph style and bullet picture instances and the same cgdz() reference.
 * IsEquivalentTo accepts referenced objects that their own comparison methods consider equivalent.
 * Clone copies the fields into a new instance, and the two-argument overload can take most
 * numbering values from a ListLevelFormat instead.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using GemBox.Document;

internal sealed partial class ListLevelStyle : SelfBound<ListLevelStyle>
{
  public ListLevelStyle()
  {
  }

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  internal object Tag
  {
    get => this.tag;
    set => this.tag = value;
  }

  public int? GetLevelNumber() => this.levelNumber;

  public void SetLevelNumber(int? a)
  {
    // ThrowIfCompleted runs before the assignment in this setter and in every other setter, so
    // each change goes through the same completion check.
    this.ThrowIfCompleted();
    this.levelNumber = a;
  }

  public bool? GetIsEnabled() => this.isEnabled;

  public void SetIsEnabled(bool? a)
  {
    this.ThrowIfCompleted();
    this.isEnabled = a;
  }

  public int? GetStartAt() => this.startAt;

  public void SetStartAt(int? a)
  {
    this.ThrowIfCompleted();
    this.startAt = a;
  }

  public NumberStyle? GetNumberStyle() => this.numberStyle;

  public void SetNumberStyle(NumberStyle? a)
  {
    this.ThrowIfCompleted();
    this.numberStyle = a;
  }

  public string GetPrefix() => this.prefix;

  public void SetPrefix(string a)
  {
    this.ThrowIfCompleted();
    this.prefix = a;
  }

  public string GetFormat() => this.format;

  public void SetFormat(string a)
  {
    this.ThrowIfCompleted();
    this.format = a;
  }

  public int? GetRestartAfterLevel() => this.restartAfterLevel;

  public void SetRestartAfterLevel(int? a)
  {
    this.ThrowIfCompleted();
    this.restartAfterLevel = a;
  }

  public ParagraphStyle GetParagraphStyle() => this.paragraphStyle;

  public void SetParagraphStyle(ParagraphStyle a)
  {
    this.ThrowIfCompleted();
    this.paragraphStyle = a;
  }

  public bool? GetIsLegal() => this.isLegal;

  public void SetIsLegal(bool? a)
  {
    this.ThrowIfCompleted();
    this.isLegal = a;
  }

  public ListTrailingCharacter? GetTrailingCharacter() => this.trailingCharacter;

  public void SetTrailingCharacter(ListTrailingCharacter? a)
  {
    this.ThrowIfCompleted();
    this.trailingCharacter = a;
  }

  public string GetText() => this.text;

  public void SetText(string a)
  {
    this.ThrowIfCompleted();
    this.text = a;
  }

  public bool? GetHasBulletFont() => this.hasBulletFont;

  public void SetHasBulletFont(bool? a)
  {
    this.ThrowIfCompleted();
    this.hasBulletFont = a;
  }

  public Picture GetBulletPicture() => this.bulletPicture;

  public void SetBulletPicture(Picture a)
  {
    this.ThrowIfCompleted();
    this.bulletPicture = a;
  }

  public HorizontalAlignment? GetAlignment() => this.alignment;

  public void SetAlignment(HorizontalAlignment? a)
  {
    this.ThrowIfCompleted();
    this.alignment = a;
  }

  public ParagraphProperties GetIndentation() => this.indentation;

  public void SetIndentation(ParagraphProperties a)
  {
    this.ThrowIfCompleted();
    this.indentation = a;
  }

  public TextStyle GetShading() => this.shading;

  public void SetShading(TextStyle a)
  {
    this.ThrowIfCompleted();
    this.shading = a;
  }

  [SpecialName]
  protected override Style CreateStyleInstance() => (Style) null;

  [SpecialName]
  protected override void ApplyStyleSettings(Style a)
  {
  }

  [SpecialName]
  protected override StyleDescriptor<ListLevelStyle> GetStyleCollection() => (StyleDescriptor<ListLevelStyle>) null;

  [SpecialName]
  public override ListLevelStyle CreateNewInstance() => (ListLevelStyle) null;

  /// <summary>
  /// This always reports false, so which fields are null never makes the style count as empty.
  /// </summary>
  [SpecialName]
  public override bool IsStyleEmpty() => false;

  /// <summary>
  /// Compares only the value-typed and string fields. Lifted equality treats two nulls as equal, so
  /// two levels that both leave startAt unset still match. The paragraph style, bullet picture,
  /// indentation and shading are left to the callers. A null argument returns false, which also
  /// guards the callers' later reads of a's fields.
  /// </summary>
  private bool HasEqualValues(ListLevelStyle a)
  {
    return a != null && this.levelNumber == a.levelNumber && this.isEnabled == a.isEnabled && this.startAt == a.startAt && this.numberStyle == a.numberStyle && this.prefix == a.prefix && this.format == a.format && this.restartAfterLevel == a.restartAfterLevel && this.isLegal == a.isLegal && this.trailingCharacter == a.trailingCharacter && this.text == a.text && this.hasBulletFont == a.hasBulletFont && this.alignment == a.alignment;
  }

  internal bool IsEquivalentTo(ListLevelStyle a)
  {
    // Each reference member matches when both sides are the same object, including both null. It
    // also matches when this side is non-null and its own method accepts the other. A null here
    // against a non-null there fails.
    return this.HasEqualValues(a) && ((object) this.paragraphStyle == (object) a.paragraphStyle || this.paragraphStyle != null && this.paragraphStyle.__n47b410b69e33f36e51f64010(a.paragraphStyle)) && ((object) this.bulletPicture == (object) a.bulletPicture || this.bulletPicture != null && this.bulletPicture.cmiw(a.bulletPicture)) && ((object) this.indentation == (object) a.indentation || this.indentation != null && this.indentation.IsEquivalent(a.indentation)) && ((object) this.shading == (object) a.shading || this.shading != null && this.shading.HasEquivalentCharacterStyle(a.shading));
  }

  public override bool Equals(ListLevelStyle a)
  {
    // Stricter than IsEquivalentTo. Paragraph style and bullet picture must be the same instances,
    // indentation and shading are compared with their Equals, and the cgdz() values must be the
    // same reference.
    return this.HasEqualValues(a) && (object) this.paragraphStyle == (object) a.paragraphStyle && (object) this.bulletPicture == (object) a.bulletPicture && ((object) this.indentation == (object) a.indentation || this.indentation != null && this.indentation.Equals(a.indentation)) && ((object) this.shading == (object) a.shading || this.shading != null && this.shading.Equals(a.shading)) && (object) this.cgdz() == (object) a.cgdz();
  }

  public override int GetHashCode()
  {
    // Feeds every field into the hash, including all four references but not cgdz(). A null string
    // or reference contributes a null int?.
    HashBuilder hashBuilder = default (HashBuilder);
    hashBuilder.bocq(this.levelNumber.GetHashCode());
    hashBuilder.bocq(this.isEnabled.GetHashCode());
    hashBuilder.bocq(this.startAt.GetHashCode());
    hashBuilder.bocq(this.numberStyle.GetHashCode());
    hashBuilder.bocq(this.prefix?.GetHashCode());
    hashBuilder.bocq(this.format?.GetHashCode());
    hashBuilder.bocq(this.restartAfterLevel.GetHashCode());
    hashBuilder.bocq(this.paragraphStyle?.GetHashCode());
    hashBuilder.bocq(this.isLegal.GetHashCode());
    hashBuilder.bocq(this.trailingCharacter.GetHashCode());
    hashBuilder.bocq(this.text?.GetHashCode());
    hashBuilder.bocq(this.hasBulletFont.GetHashCode());
    hashBuilder.bocq(this.bulletPicture?.GetHashCode());
    hashBuilder.bocq(this.alignment.GetHashCode());
    hashBuilder.bocq(this.indentation?.GetHashCode());
    hashBuilder.bocq(this.shading?.GetHashCode());
    return (int) hashBuilder;
  }

  public override ListLevelStyle Clone()
  {
    // A shallow copy: the clone shares the paragraph style, bullet picture, indentation and
    // shading objects with the original.
    ListLevelStyle listLevelStyle = new ListLevelStyle()
    {
      levelNumber = this.levelNumber,
      isEnabled = this.isEnabled,
      startAt = this.startAt,
      numberStyle = this.numberStyle,
      prefix = this.prefix,
      format = this.format,
      restartAfterLevel = this.restartAfterLevel,
      paragraphStyle = this.paragraphStyle,
      isLegal = this.isLegal,
      trailingCharacter = this.trailingCharacter,
      text = this.text,
      hasBulletFont = this.hasBulletFont,
      bulletPicture = this.bulletPicture,
      alignment = this.alignment,
      indentation = this.indentation,
      shading = this.shading
    };
    // The clone receives the original's cgdz() value, which Equals compares by reference.
    listLevelStyle.cgea(this.cgdz());
    return listLevelStyle;
  }

  public ListLevelStyle Clone(
    bool a,
    ListLevelFormat listLevelFormat)
  {
    // With false this is the plain Clone. With true, the numbering values come from
    // listLevelFormat, while the level number, enabled flag, prefix, paragraph style, indentation
    // and shading stay from this instance.
    if (!a)
      return this.Clone();
    // Both format and text are filled from the same cljg() result. listLevelFormat is read without
    // a null check, so it must be non-null whenever a is true.
    ListLevelStyle listLevelStyle = new ListLevelStyle()
    {
      levelNumber = this.levelNumber,
      isEnabled = this.isEnabled,
      startAt = new int?(listLevelFormat.StartAt),
      numberStyle = new NumberStyle?(listLevelFormat.NumberStyle),
      prefix = this.prefix,
      format = listLevelFormat.cljg(),
      restartAfterLevel = new int?(listLevelFormat.RestartAfterLevel),
      paragraphStyle = this.paragraphStyle,
      isLegal = new bool?(listLevelFormat.IsLegal),
      trailingCharacter = new ListTrailingCharacter?(listLevelFormat.TrailingCharacter),
      text = listLevelFormat.cljg(),
      hasBulletFont = new bool?(listLevelFormat.clji()),
      bulletPicture = listLevelFormat.BulletPicture,
      alignment = new HorizontalAlignment?(listLevelFormat.Alignment),
      indentation = this.indentation,
      shading = this.shading
    };
    listLevelStyle.cgea(this.cgdz());
    return listLevelStyle;
  }

  protected override void ReleaseChildren()
  {
    // Completes the indentation and shading if they are still open. The paragraph style and bullet
    // picture are not touched here.
    FinishableBase.CompleteIfOpen(this.indentation);
    FinishableBase.CompleteIfOpen(this.shading);
  }

  void IFormatHolder<ParagraphProperties>.__n254d1824f3274692bd10ec9a(
    ParagraphProperties a)
  {
    // The action given to InvokeAndDetach calls SetIndentation, so the completion check in that
    // setter also applies on this path.
    NodeHelpers.InvokeAndDetach<ListLevelStyle>(this, (Action<ListLevelStyle>) (b => b.SetIndentation(a)));
  }

  StyleDescriptor<ParagraphProperties> IFormatHolder<ParagraphProperties>.__nb6c0f718c0a5b18e8e5542bb()
  {
    return (StyleDescriptor<ParagraphProperties>) null;
  }

  void IFormatHolder<TextStyle>.__n254d1824f3274692bd10ec9a(
    TextStyle a)
  {
    // Same pattern for character formatting: the action calls SetShading and goes through its
    // completion check.
    NodeHelpers.InvokeAndDetach<ListLevelStyle>(this, (Action<ListLevelStyle>) (b => b.SetShading(a)));
  }

  StyleDescriptor<TextStyle> IFormatHolder<TextStyle>.__nb6c0f718c0a5b18e8e5542bb()
  {
    return (StyleDescriptor<TextStyle>) null;
  }
}
