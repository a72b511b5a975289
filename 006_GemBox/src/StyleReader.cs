/*
 * Builds a TextStyle from one XML element's attributes, starting from the resolver's default
 * style. Most attributes set a style property as soon as they are read. Language, comment,
 * category, font and underline values are only collected during the loop and applied afterwards,
 * because each combines two or more attributes. CreateStyle reads the style when a matching child
 * name is present and registers the result with the resolver, under a name or as the current
 * footer.
 */
using System.Collections.Generic;
using System.Globalization;
using GemBox.Document;
using GemBox.Document.StyleImplementation;

internal static class StyleReader
{
  public static TextStyle ReadStyle(
    XmlElementReader element,
    StyleResolver2 resolver,
    out bool? isEnabled)
  {
    TextStyle newStyle = new TextStyle();
    newStyle.SetBaseStyle(resolver.GetDefaultStyle());
    TextStyle style = newStyle;
    // Stays null unless its attribute appears.
    isEnabled = new bool?();
    string asciiFont = (string) null;
    string eastAsianFont = (string) null;
    string complexFont = (string) null;
    string language = (string) null;
    string comments = (string) null;
    string category = (string) null;
    string languageAlt = (string) null;
    string commentsAlt = (string) null;
    string categoryAlt = (string) null;
    string underlineColor = (string) null;
    string underlineWeight = (string) null;
    string underlineStyle = (string) null;
    foreach (KeyValuePair<string, string> keyValuePair in element.GetAttributes())
    {
      switch (keyValuePair.Key)
      {
        // An unparseable color is ignored. An existing brush keeps its other settings and takes
        // the new color. Otherwise a brush is created with only its third argument set to the
        // color.
        case string key when key == ResourceStrings.GetString(-1864975711):
          Color? shadingColor = DocumentConverters.ParseColor(keyValuePair.Value, new Color?());
          if (shadingColor.HasValue)
          {
            PatternBrush2? brush = style.GetTextDirection();
            style.SetTextDirection(brush.HasValue ? brush.GetValueOrDefault().WithColor(shadingColor.Value) : new PatternBrush2(null, new Color?(), new Color?(shadingColor.Value)));
            continue;
          }
          continue;
        case string key when key == ResourceStrings.GetString(-1864985366):
          style.SetFontColor(DocumentConverters.ParseColor(keyValuePair.Value, new Color?()));
          continue;
        case string key when key == ResourceStrings.GetString(-1864985381):
          languageAlt = keyValuePair.Value;
          continue;
        case string key when key == ResourceStrings.GetString(-1864985398):
          asciiFont = DocumentConverters.StripQuotes(keyValuePair.Value);
          continue;
        case string key when key == ResourceStrings.GetString(-1864987888):
          language = keyValuePair.Value;
          continue;
        case string key when key == ResourceStrings.GetString(-1864987890):
          style.SetFontSize(DocumentConverters.ParseMeasure(keyValuePair.Value));
          continue;
        case string key when key == ResourceStrings.GetString(-1864987800):
          style.SetContour(keyValuePair.Value == ResourceStrings.GetString(-1865412241));
          continue;
        case string key when key == ResourceStrings.GetString(-1864987836):
          style.SetAllCaps(keyValuePair.Value == ResourceStrings.GetString(-1865344448));
          continue;
        case string key when key == ResourceStrings.GetString(-1864987756):
          style.SetSmallCaps(keyValuePair.Value == ResourceStrings.GetString(-1865344336));
          continue;
        case string key when key == ResourceStrings.GetString(-1864987867):
          style.SetShadow(keyValuePair.Value == ResourceStrings.GetString(-1865412288));
          continue;
        case string key when key == ResourceStrings.GetString(-1864987781):
          // Any value except one fixed resource string counts as enabled.
          isEnabled = new bool?(keyValuePair.Value != ResourceStrings.GetString(-1865187463));
          continue;
        case string key when key == ResourceStrings.GetString(-1864987716):
          style.SetSpacing(DocumentConverters.ParseMeasure(keyValuePair.Value));
          continue;
        case string key when key == ResourceStrings.GetString(-1864985442):
          commentsAlt = keyValuePair.Value;
          continue;
        case string key when key == ResourceStrings.GetString(-1864987656):
          comments = keyValuePair.Value;
          continue;
        case string key when key == ResourceStrings.GetString(-1864988110):
          categoryAlt = keyValuePair.Value;
          continue;
        case string key when key == ResourceStrings.GetString(-1864988150):
          category = keyValuePair.Value;
          continue;
        case string key when key == ResourceStrings.GetString(-1864988051):
          eastAsianFont = DocumentConverters.StripQuotes(keyValuePair.Value);
          continue;
        case string key when key == ResourceStrings.GetString(-1864987999):
          complexFont = DocumentConverters.StripQuotes(keyValuePair.Value);
          continue;
        case string key when key == ResourceStrings.GetString(-1864987762):
          // These three attributes name a list entry whose font replaces the collected font. An
          // unknown name leaves the font as it was. Because a later attribute overwrites an
          // earlier one, attribute order decides between a direct font and a referenced one.
          if (resolver.GetLists().TryGetValue(keyValuePair.Value, out NamedStyle listStyle1))
            asciiFont = listStyle1.GetFontName();
          continue;
        case string key when key == ResourceStrings.GetString(-1864988138):
          if (resolver.GetLists().TryGetValue(keyValuePair.Value, out NamedStyle listStyle2))
            eastAsianFont = listStyle2.GetFontName();
          continue;
        case string key when key == ResourceStrings.GetString(-1864988081):
          if (resolver.GetLists().TryGetValue(keyValuePair.Value, out NamedStyle listStyle3))
            complexFont = listStyle3.GetFontName();
          continue;
        case string key when key == ResourceStrings.GetString(-1864987683):
          // bool.Parse accepts only true or false, case-insensitively, and throws FormatException
          // otherwise. True sets kerning to 14, false to 0.
          style.SetKerning((double) (bool.Parse(keyValuePair.Value) ? 14 : 0));
          continue;
        case string key when key == ResourceStrings.GetString(-1864987935):
          underlineColor = keyValuePair.Value;
          continue;
        case string key when key == ResourceStrings.GetString(-1864987968):
          underlineWeight = keyValuePair.Value;
          continue;
        case string key when key == ResourceStrings.GetString(-1864988031):
          underlineStyle = keyValuePair.Value;
          continue;
        case string key when key == ResourceStrings.GetString(-1864988369):
          // One attribute drives both bold and italic, each true only for its own keyword. A value
          // matching neither sets both false.
          style.SetBold(keyValuePair.Value == ResourceStrings.GetString(-1865404439));
          style.SetItalic(keyValuePair.Value == ResourceStrings.GetString(-1865404480));
          continue;
        case string key when key == ResourceStrings.GetString(-1864985356):
          // Only the first space-separated token is used. Two keywords select double or single
          // strikethrough with position zero. Any other token is parsed as a measure and
          // multiplied by 16, so 0.5 becomes 8.
          string[] positionParts = keyValuePair.Value.Split(' ');
          string positionValue = positionParts[0];
          if (!(positionValue == ResourceStrings.GetString(-1865342546)))
          {
            if (!(positionValue == ResourceStrings.GetString(-1865341867)))
            {
              style.SetPosition(DocumentConverters.ParseMeasure(positionParts[0]) * 16.0);
              continue;
            }
            style.SetStrikethrough(true);
            style.SetPosition(0.0);
            continue;
          }
          style.SetDoubleStrikethrough(true);
          style.SetPosition(0.0);
          continue;
        case string key when key == ResourceStrings.GetString(-1864988404):
          // Only a value of digits followed by '%' sets scaling, so "150%" gives 150. Anything
          // else is ignored.
          if (StringExtensions.EndsWithChar(keyValuePair.Value, '%') && int.TryParse(keyValuePair.Value.Substring(0, keyValuePair.Value.Length - 1), out int scale))
          {
            style.SetScaling(scale);
            continue;
          }
          continue;
        case string key when key == ResourceStrings.GetString(-1864986610):
          if (keyValuePair.Value == ResourceStrings.GetString(-1865193199))
          {
            style.SetHidden(true);
            continue;
          }
          continue;
        case string key when key == ResourceStrings.GetString(-1864988315):
          style.SetFontColor(new Color?(Color.Preset));
          continue;
        default:
          // Unrecognised keys are passed to Touch and otherwise ignored.
          DocumentExtensions6.Touch(keyValuePair.Key);
          continue;
      }
    }
    // The underline type is parsed from style and weight together whenever either one was seen.
    if (underlineStyle != null || underlineWeight != null)
    {
      UnderlineType? underlineType = DocumentConverters.ParseUnderlineType(underlineStyle, underlineWeight);
      style.SetUnderline(underlineType);
    }
    if (underlineColor != null)
      style.SetUnderlineColor(DocumentConverters.ParseColor(underlineColor, style.GetFontColor()));
    // The primary and alternate language tags are joined. A null culture leaves the language
    // unchanged.
    CultureInfo culture = DocumentConverters.ToCultureInfo(DocumentConverters.JoinLocaleTag(language, languageAlt));
    if (culture != null)
      style.SetLanguage(culture);
    style.SetComments(DocumentConverters.JoinLocaleTag(comments, commentsAlt));
    style.SetCategory(DocumentConverters.JoinLocaleTag(category, categoryAlt));
    // The font set is written only when at least one font was collected. The ASCII font fills the
    // first two name slots.
    if (asciiFont != null || eastAsianFont != null || complexFont != null)
      style.SetFontSet(new FontsData?(new FontsData(new FontScript?(), asciiFont, asciiFont, eastAsianFont, complexFont)));
    return style;
  }

  public static IElementResult CreateStyle(
    XmlElementReader element,
    StyleResolver2 resolver,
    string styleName)
  {
    TextStyle textStyle = (TextStyle) null;
    // Each matching child name rereads the same element, so the last read wins. With no match,
    // textStyle stays null.
    foreach (string childName in element.GetChildContents())
    {
      if (childName == ResourceStrings.GetString(-1864974380))
        textStyle = StyleReader.ReadStyle(element, resolver, out bool? _);
    }
    DefaultCharacterStyleResolver result = new DefaultCharacterStyleResolver(textStyle);
    // A named result overwrites any footer already stored under that name. An unnamed one becomes
    // the current footer.
    if (styleName != null)
    {
      resolver.GetFooters()[styleName] = result;
      return result;
    }
    resolver.CurrentFooter = result;
    return result;
  }
}
