/*
 * Holds three separate helpers. The first is a resolver that creates and registers a character
 * style from a text style on first use, and later hangs it under its parent's style. The second is
 * an enumerator that turns a PDF dictionary's pair enumeration into identifier and form-field
 * pairs. The third is a set-map-mode metafile record with a fixed 12-byte size, a one-value body
 * and visitor dispatch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using GemBox.Document;

internal sealed class DefaultCharacterStyleResolver : LinkedStyle<DefaultCharacterStyleResolver>
{
  private TextStyle settings;

  /// <summary>
  /// A null argument is replaced with a fresh TextStyle, so the style methods below can dereference
  /// the settings.
  /// </summary>
  public DefaultCharacterStyleResolver(TextStyle settings) => this.SetSettings(settings ?? new TextStyle());

  public TextStyle GetSettings() => this.settings;

  public void SetSettings(TextStyle settings) => this.settings = settings;

  /// <summary>
  /// The first call builds a character style named by GetStyleName with a format drawn from the
  /// settings. It adds the style to the document and caches it on the settings. Later calls return
  /// the cached style without adding a duplicate.
  /// </summary>
  public override GemBox.Document.Style ResolveStyle(DocumentModel document)
  {
    if (this.GetSettings().GetCharacterStyle() == null)
    {
      CharacterStyle characterStyle = new CharacterStyle(this.GetStyleName(document))
      {
        CharacterFormat = new CharacterFormat((IFormatSource<TextStyle>) this.GetSettings())
      };
      document.Styles.Add((GemBox.Document.Style) characterStyle);
      this.GetSettings().SetCharacterStyle(characterStyle);
    }
    return this.GetSettings().GetCharacterStyle();
  }

  public override void ReleaseResources()
  {
  }

  protected override void ApplyStyle(DocumentModel document, StyleResolver2 resolver)
  {
    // Null when there is no parent; otherwise the parent's style cast to a character style.
    CharacterStyle characterStyle1 = (CharacterStyle) this.GetParent()?.GetStyle();
    // When no style exists yet, the settings just point at the parent's style, or at the
    // document's default character style. A later ResolveStyle then returns that existing style
    // instead of creating a new one.
    if (this.GetSettings().GetCharacterStyle() == null)
    {
      TextStyle characterFormat = this.GetSettings();
      CharacterStyle characterStyle2 = characterStyle1;
      if (characterStyle1 == null)
        characterStyle2 = (CharacterStyle) document.Styles.FirstOrDefault(style => style.StyleType == StyleType.Character && style.IsDefault());
      characterFormat.SetCharacterStyle(characterStyle2);
    }
    else
    {
      // The comparison is by reference: if the own style already sits directly under the parent's
      // style, there is nothing to rewire.
      if ((object) this.GetSettings().GetCharacterStyle() == (object) characterStyle1)
        return;
      this.GetSettings().GetCharacterStyle().BaseStyle = characterStyle1;
      // After reparenting, a style left without a base takes on the settings of the resolver's
      // current footer, when one exists.
      if (this.GetSettings().GetCharacterStyle().BaseStyle == null && resolver.CurrentFooter != null)
        this.GetSettings().MergeFrom(resolver.CurrentFooter.GetSettings());
    }
  }
}

internal sealed class PairEnumerable : EntryCollectionBase<KeyValuePair<Utf8Sequence, FormFieldWrapper>>
{
  public struct PairEnumerator : IEnumerator<KeyValuePair<Utf8Sequence, FormFieldWrapper>>, IDisposable, IEnumerator
  {
    private IEnumerator<ObjectReference> inner;

    public KeyValuePair<Utf8Sequence, FormFieldWrapper> Current
    {
      get
      {
        ObjectReference current = this.inner.Current;
        // Each read builds a new pair from the inner enumerator's current reference: its
        // identifier and its wrapped owner.
        return new KeyValuePair<Utf8Sequence, FormFieldWrapper>(current.GetIdentifier(), FormFieldWrapper.Wrap(current.GetOwner()));
      }
    }

    object IEnumerator.Current => (object) this.Current;

    public bool MoveNext() => this.inner.MoveNext();

    public void Dispose()
    {
    }

    void IEnumerator.Reset() => this.inner.Reset();

    internal PairEnumerator(PdfDictionary dictionary)
    {
      // A null dictionary falls back to the empty instance, so the enumeration yields no pairs.
      this.inner = (dictionary ?? PdfDictionary.EmptyInstance).GetPairEnumerator();
    }
  }
}

internal sealed class MapModeRecord : EmfRecord
{
  private readonly MappingMode2 mode;

  private MapModeRecord(EmfRecordType type, uint size, MappingMode2 mode)
    : base(type, size)
  {
    this.mode = mode;
  }

  protected MapModeRecord(MapModeRecord other)
    : base((EmfRecord) other)
  {
    this.mode = other.mode;
  }

  protected override Type GetRecordType() => typeof (MapModeRecord);

  public MappingMode2 GetModeValue() => this.mode;

  public static MapModeRecord Create(MappingMode2 mode)
  {
    // Size 12 is the 8 bytes of the body-less begin-path record plus one 32-bit mode value.
    return new MapModeRecord(EmfRecordType.EMR_SETMAPMODE, 12U, mode);
  }

  protected override void WriteBody(Stream stream)
  {
    StreamExtensions6.WriteEnum<MappingMode2>(stream, this.GetModeValue());
  }

  public override void Accept(EmfRecordVisitor visitor)
  {
    // The visitor receives only the mode value, not the record itself.
    visitor.VisitSetMapMode(this.GetModeValue());
  }

  public override string ToString()
  {
    StringBuilder output = new StringBuilder(ResourceStrings.GetString(-1865247159));
    output.Append(ResourceStrings.GetString(-1865244562));
    if (this.PrintMembers(output))
      output.Append(' ');
    output.Append('}');
    return output.ToString();
  }

  protected override bool PrintMembers(StringBuilder output)
  {
    // A separator is appended only when the base printed members; the mode always follows.
    if (base.PrintMembers(output))
      output.Append(ResourceStrings.GetString(-1865244128));
    output.Append(ResourceStrings.GetString(-1865247067));
    output.Append(this.GetModeValue().ToString());
    return true;
  }

  public static bool operator !=(MapModeRecord left, MapModeRecord right)
  {
    return !(left == right);
  }

  public static bool operator ==(MapModeRecord left, MapModeRecord right)
  {
    return (object) left == (object) right || (object) left != null && left.Equals(right);
  }

  public override int GetHashCode()
  {
    return base.GetHashCode() * -1521134295 + EqualityComparer<MappingMode2>.Default.GetHashCode(this.mode);
  }

  public override bool Equals(object obj)
  {
    return this.Equals(obj as MapModeRecord);
  }

  public sealed override bool Equals(EmfRecord obj) => this.Equals((object) obj);

  public bool Equals(MapModeRecord other)
  {
    // Equal when the same instance, or when the base records match and the modes are equal.
    return (object) this == (object) other || base.Equals((EmfRecord) other) && EqualityComparer<MappingMode2>.Default.Equals(this.mode, other.mode);
  }

  public override EmfRecord Clone() => (EmfRecord) new MapModeRecord(this);
}
