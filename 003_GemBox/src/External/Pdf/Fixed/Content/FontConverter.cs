/*
 * Turns a font dictionary and its optional descriptor into an External.Fixed.Content.Font that
 * combines a WPF Typeface, an embedded GlyphTypeface, a width map, a Unicode map and an encoding.
 * Convert branches on the subtype string. The composite branch follows the first entry of a
 * descendant array and passes the outer dictionary's Unicode map down, while the other branches
 * build widths, Unicode map and encoding from the same dictionary. CreateFont then reads embedded
 * font data through the supplied GlyphTypefaceReader and builds the Typeface from the font name,
 * with descriptor values overriding what the name suggests. The style, weight and stretch name
 * tables are filled once in the static constructor and then only read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using System.Windows.Resources;

namespace External.Pdf.Fixed.Content
{
    internal static class FontConverter
    {
        /// <summary>
        /// When non-null, CreateTypeface builds every FontFamily relative to this URI, with a fixed
        /// prefix placed before the family name; when null, a plain family name is used.
        /// </summary>
        internal static Uri baseUri;
        /// <summary>
        /// Case-insensitive maps from the public static property names of FontStyles, FontWeights
        /// and FontStretches to their values; DoParts searches font-name words for these keys.
        /// </summary>
        private static readonly IDictionary<string, FontStyle> fontStyles;
        private static readonly IDictionary<string, FontWeight> fontWeights;
        private static readonly IDictionary<string, FontStretch> fontStretches;
        /// <summary>
        /// Reverse lookup from OpenType weight number to FontWeight, used for the descriptor's
        /// numeric weight. Bold, for example, is stored under 700, and only exact numbers match.
        /// </summary>
        private static readonly IDictionary<double, FontWeight> fontWeightsByValue;
        static FontConverter()
        {
            FontConverter.fontStyles = FontConverter.GetStaticProperties<FontStyle>(typeof(FontStyles));
            FontConverter.fontWeights = FontConverter.GetStaticProperties<FontWeight>(typeof(FontWeights));
            FontConverter.fontStretches = FontConverter.GetStaticProperties<FontStretch>(typeof(FontStretches));
            FontConverter.fontWeightsByValue = new Dictionary<double, FontWeight>();
            // Several FontWeights names share one number (Normal and Regular are both 400), so the
            // first name seen is kept and the ContainsKey check stops Add from throwing on the
            // duplicate.
            foreach (FontWeight fontWeight in FontConverter.fontWeights.Values)
            {
                int openTypeWeight = fontWeight.ToOpenTypeWeight();
                if (!FontConverter.fontWeightsByValue.ContainsKey(openTypeWeight))
                {
                    FontConverter.fontWeightsByValue.Add(openTypeWeight, fontWeight);
                }
            }
            // These extra name keys are added after the reverse map is built, so they affect name
            // parsing only and never change fontWeightsByValue.
            FontConverter.fontWeights[Class15.smethod_0(-1943260368)] = System.Windows.FontWeights.SemiBold;
            FontConverter.fontWeights[Class15.smethod_0(-1943260217)] = System.Windows.FontWeights.Light;
            FontConverter.fontStretches[Class15.smethod_0(-1943260204)] = System.Windows.FontStretches.Condensed;
            // Uses the same key as the Light weight entry above, so one matching word can set both
            // weight and stretch.
            FontConverter.fontStretches[Class15.smethod_0(-1943260217)] = System.Windows.FontStretches.ExtraCondensed;
        }
        /// <summary>
        /// Returns null when the subtype matches none of the five handled values, and also when a
        /// composite font's descendant has an unhandled subtype, so callers must allow a null font.
        /// baseFont and descriptor are read once here and may be null.
        /// </summary>
        public static External.Fixed.Content.Font Convert(Dictionary fontDictionary, GlyphTypefaceReader glyphTypefaceReader)
        {
            string baseFont = fontDictionary.GetString(Class15.smethod_0(-1943260183));
            Dictionary descriptor = fontDictionary.GetDictionary(Class15.smethod_0(-1943260168));
            string subtype = fontDictionary.GetString(Class15.smethod_0(-1943260283));
            if (subtype == Class15.smethod_0(-1943260265))
            {
                return FontConverter.ProcessCompositeFont(fontDictionary, baseFont, descriptor, glyphTypefaceReader);
            }
            if (subtype == Class15.smethod_0(-1943260245))
            {
                return FontConverter.ProcessType1(fontDictionary, baseFont, descriptor, glyphTypefaceReader, false);
            }
            if (subtype == Class15.smethod_0(-1943260225))
            {
                return FontConverter.ProcessType1(fontDictionary, baseFont, descriptor, glyphTypefaceReader, true);
            }
            if (subtype == Class15.smethod_0(-1943260239))
            {
                return FontConverter.ProcessMappedFont(fontDictionary, baseFont, descriptor, glyphTypefaceReader);
            }
            if (subtype == Class15.smethod_0(-1943260603))
            {
                return FontConverter.ProcessUnmappedFont(fontDictionary, baseFont, descriptor, glyphTypefaceReader);
            }
            return null;
        }
        private static External.Fixed.Content.Font ProcessCompositeFont(Dictionary fontDictionary, string baseFont, Dictionary descriptor, GlyphTypefaceReader glyphTypefaceReader)
        {
            // Only the first element of the descendant array is used, cast to Dictionary. The
            // Unicode map comes from the outer dictionary, not from the descendant.
            return FontConverter.ProcessDescendantFont((Dictionary)fontDictionary.GetArray(Class15.smethod_0(-1943260588))[0], glyphTypefaceReader,
                FontConverter.GetUnicodeMap(fontDictionary));
        }
        private static External.Fixed.Content.Font ProcessType1(Dictionary fontDictionary, string baseFont, Dictionary descriptor, GlyphTypefaceReader glyphTypefaceReader, bool isStandard)
        {
            // Passes true for mapTypeface, so the family name goes through MapTypeface, and false
            // for isComposite; widths, Unicode map and encoding all come from this one dictionary.
            return FontConverter.CreateFont(baseFont, descriptor, glyphTypefaceReader, true, FontConverter.GetCharWidthMap(fontDictionary, descriptor), 
                FontConverter.GetUnicodeMap(fontDictionary), FontConverter.GetFontEncoding(fontDictionary), false);
        }
        private static External.Fixed.Content.Font ProcessMappedFont(Dictionary fontDictionary, string baseFont, Dictionary descriptor, GlyphTypefaceReader glyphTypefaceReader)
        {
            // Takes the same arguments as ProcessType1, including family-name mapping.
            return FontConverter.CreateFont(baseFont, descriptor, glyphTypefaceReader, true, FontConverter.GetCharWidthMap(fontDictionary, descriptor), 
                FontConverter.GetUnicodeMap(fontDictionary), FontConverter.GetFontEncoding(fontDictionary), false);
        }
        private static External.Fixed.Content.Font ProcessUnmappedFont(Dictionary fontDictionary, string baseFont, Dictionary descriptor, GlyphTypefaceReader glyphTypefaceReader)
        {
            // Differs from the mapped branch only by passing false for mapTypeface, so the parsed
            // family name is used as it stands.
            return FontConverter.CreateFont(baseFont, descriptor, glyphTypefaceReader, false, FontConverter.GetCharWidthMap(fontDictionary, descriptor), 
                FontConverter.GetUnicodeMap(fontDictionary), FontConverter.GetFontEncoding(fontDictionary), false);
        }
        private static External.Fixed.Content.Font ProcessDescendantFont(Dictionary fontDictionary, GlyphTypefaceReader glyphTypefaceReader, External.Fixed.Content.UnicodeMap unicodeMap)
        {
            // Reads the same three entries as Convert, but from the descendant dictionary, and
            // returns null for any subtype other than the two handled ones.
            string baseFont = fontDictionary.GetString(Class15.smethod_0(-1943260183));
            Dictionary descriptor = fontDictionary.GetDictionary(Class15.smethod_0(-1943260168));
            string subtype = fontDictionary.GetString(Class15.smethod_0(-1943260283));
            if (subtype == Class15.smethod_0(-1943260546))
            {
                return FontConverter.ProcessMappedDescendantFont(fontDictionary, baseFont, descriptor, glyphTypefaceReader, unicodeMap);
            }
            if (subtype == Class15.smethod_0(-1943260659))
            {
                return FontConverter.ProcessUnmappedDescendantFont(fontDictionary, baseFont, descriptor, glyphTypefaceReader, unicodeMap);
            }
            return null;
        }
        private static External.Fixed.Content.Font ProcessMappedDescendantFont(Dictionary fontDictionary, string baseFont, Dictionary descriptor, GlyphTypefaceReader glyphTypefaceReader, External.Fixed.Content.UnicodeMap unicodeMap)
        {
            // Descendant fonts get no width map and no encoding (both null) and are flagged
            // composite; the Unicode map is the parent's.
            return FontConverter.CreateFont(baseFont, descriptor, glyphTypefaceReader, true, null, unicodeMap, null, true);
        }
        private static External.Fixed.Content.Font ProcessUnmappedDescendantFont(Dictionary fontDictionary, string baseFont, Dictionary descriptor, GlyphTypefaceReader glyphTypefaceReader, External.Fixed.Content.UnicodeMap unicodeMap)
        {
            // Like the mapped descendant case, but without family-name mapping.
            return FontConverter.CreateFont(baseFont, descriptor, glyphTypefaceReader, false, null, unicodeMap, null, true);
        }
        private static External.Fixed.Content.Font CreateFont(string baseFont, Dictionary descriptor, GlyphTypefaceReader glyphTypefaceReader, bool mapTypeface, External.Fixed.Content.CharWidthMap charWidthMap, External.Fixed.Content.UnicodeMap unicodeMap, External.Fixed.Content.FontEncoding fontEncoding, bool isComposite)
        {
            // Without a descriptor, GetGlyphTypeface returns null and both metrics stay null, so
            // the Font gets only the Typeface built from the name.
            GlyphTypeface glyphTypeface = FontConverter.GetGlyphTypeface(descriptor, glyphTypefaceReader);
            double? firstMetric = null;
            double? secondMetric = null;
            if (descriptor != null)
            {
                firstMetric = descriptor.GetNumberOrNull(Class15.smethod_0(-1943260648));
                secondMetric = descriptor.GetNumberOrNull(Class15.smethod_0(-1943260627));
            }
            return new External.Fixed.Content.Font(FontConverter.CreateTypeface(baseFont, mapTypeface, descriptor), glyphTypeface,
                charWidthMap, unicodeMap, fontEncoding, firstMetric, secondMetric, isComposite);
        }
        private static External.Fixed.Content.CharWidthMap GetCharWidthMap(Dictionary fontDictionary, Dictionary descriptor)
        {
            // A width map is built only when both character bounds and the widths array are
            // present; otherwise null is returned, even if a missing width is given.
            int? firstChar = fontDictionary.GetIntegerOrNull(Class15.smethod_0(-1943260609));
            int? lastChar = fontDictionary.GetIntegerOrNull(Class15.smethod_0(-1943260465));
            Array widths = fontDictionary.GetArray(Class15.smethod_0(-1943260450));
            double? missingWidth = (descriptor != null) ? descriptor.GetNumberOrNull(Class15.smethod_0(-1943260461)) : null;
            if (firstChar.HasValue && lastChar.HasValue && widths != null)
            {
                // The int bounds are cast to char unchecked, so values outside 0..65535 wrap
                // around.
                return new External.Fixed.Content.CharWidthMap((char)firstChar.Value, (char)lastChar.Value, PdfContentConvert.ToNumberArray(widths), missingWidth);
            }
            return null;
        }
        private static External.Fixed.Content.UnicodeMap GetUnicodeMap(Dictionary fontDictionary)
        {
            // Returns null when the entry is absent; otherwise the stream of that dictionary is
            // parsed with UnicodeMap.Read.
            Dictionary dictionary = fontDictionary.GetDictionary(Class15.smethod_0(-1943260418));
            if (dictionary == null)
            {
                return null;
            }
            return External.Fixed.Content.UnicodeMap.Read(dictionary.GetStream());
        }
        private static External.Fixed.Content.FontEncoding GetFontEncoding(Dictionary fontDictionary)
        {
            // The as-cast yields null whenever the entry is not a Dictionary, and that null is
            // passed on to FontEncoding.Read.
            return External.Fixed.Content.FontEncoding.Read(fontDictionary[Class15.smethod_0(-1943260530)] as Dictionary);
        }
        private static GlyphTypeface GetGlyphTypeface(Dictionary descriptor, GlyphTypefaceReader glyphTypefaceReader)
        {
            if (descriptor == null)
            {
                return null;
            }
            // The first font-data entry is used whenever it is present. The second is used only
            // when its subtype equals one fixed value; any other form yields null.
            Dictionary dictionary = descriptor.GetDictionary(Class15.smethod_0(-1943260543));
            if (dictionary != null)
            {
                return glyphTypefaceReader.Read(dictionary.GetStream());
            }
            dictionary = descriptor.GetDictionary(Class15.smethod_0(-1943260527));
            if (dictionary != null && dictionary.GetString(Class15.smethod_0(-1943260283)) == Class15.smethod_0(-1943260511))
            {
                return glyphTypefaceReader.Read(dictionary.GetStream());
            }
            return null;
        }
        private static Typeface CreateTypeface(string fontName, bool mapTypeface, Dictionary descriptor)
        {
            // The name is resolved in order: the given font name, then, while it is still empty,
            // two descriptor entries in turn.
            if (string.IsNullOrEmpty(fontName) && descriptor != null)
            {
                fontName = descriptor.GetString(Class15.smethod_0(-1943260496));
                if (string.IsNullOrEmpty(fontName))
                {
                    fontName = descriptor.GetString(Class15.smethod_0(-1943260861));
                }
            }
            // Style, weight and stretch start at Normal, are first guessed from the name, and then
            // are overridden by any descriptor values that match.
            FontStyle fontStyle = System.Windows.FontStyles.Normal;
            FontWeight fontWeight = System.Windows.FontWeights.Normal;
            FontStretch fontStretch = System.Windows.FontStretches.Normal;
            string familyName = FontConverter.ParseStyleWeightStretch(fontName, ref fontStyle, ref fontWeight, ref fontStretch);
            if (descriptor != null)
            {
                string stretchName = descriptor.GetString(Class15.smethod_0(-1943260848));
                // An unknown stretch name leaves the stretch that was parsed from the name.
                if (!string.IsNullOrEmpty(stretchName) && FontConverter.fontStretches.ContainsKey(stretchName))
                {
                    fontStretch = FontConverter.fontStretches[stretchName];
                }
                double? weight = descriptor.GetNumberOrNull(Class15.smethod_0(-1943260802));
                // Only numbers present in fontWeightsByValue apply: 700 maps to Bold, while 650
                // keeps the weight parsed from the name.
                if (weight.HasValue && FontConverter.fontWeightsByValue.ContainsKey(weight.Value))
                {
                    fontWeight = FontConverter.fontWeightsByValue[weight.Value];
                }
                double? italicAngle = descriptor.GetNumberOrNull(Class15.smethod_0(-1943260913));
                // Any non-zero angle, positive or negative, means italic. The style is never reset
                // to normal here, so an italic guessed from the name survives a zero angle.
                if (italicAngle.HasValue && italicAngle.Value != 0.0)
                {
                    fontStyle = System.Windows.FontStyles.Italic;
                }
                int? flags = descriptor.GetIntegerOrNull(Class15.smethod_0(-1943260899));
                // The bit with value 64 also forces italic, independently of the angle.
                if (flags.HasValue && ((flags.Value & 64) != 0))
                {
                    fontStyle = System.Windows.FontStyles.Italic;
                }
            }
            // Mapping runs after parsing, so it sees the family part without the prefix or the
            // style suffix.
            if (mapTypeface)
            {
                familyName = FontConverter.MapTypeface(familyName);
            }
            // With baseUri set, the family is resolved relative to that URI under a fixed prefix;
            // otherwise it is resolved as a plain family name.
            return new Typeface((FontConverter.baseUri != null) ? new FontFamily(FontConverter.baseUri, Class15.smethod_0(-1943183252) + familyName) : new FontFamily(familyName),
                fontStyle, fontWeight, fontStretch);
        }
        /// <summary>
        /// For a name like "ABCDEF+Family Bold-Italic", the text up to the plus is dropped and the
        /// rest is split at the first hyphen or comma into "Family Bold" and "Italic". Trailing
        /// family words are scanned right to left while they match, so "Bold" sets the weight, and
        /// the style part sets Italic. The returned family still contains the matched words:
        /// "Family Bold".
        /// </summary>
        private static string ParseStyleWeightStretch(string fontName, ref FontStyle fontStyle, ref FontWeight fontWeight, ref FontStretch fontStretch)
        {
            int index = fontName.IndexOf('+');
            // A plus at position 0 is kept, because only an index above 0 strips the prefix.
            if (index > 0)
            {
                fontName = fontName.Substring(index + 1);
            }
            index = fontName.IndexOfAny(new char[] { '-', ',' });
            string familyPart;
            string stylePart;
            if (index >= 0)
            {
                familyPart = fontName.Substring(0, index);
                stylePart = fontName.Substring(index + 1);
            }
            else
            {
                familyPart = fontName;
                stylePart = string.Empty;
            }
            string[] words = familyPart.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // The loop stops at index 1, so the first word always stays part of the family and is
            // never parsed. Scanning ends at the first word that matches nothing.
            for (int i = words.Length - 1; i >= 1; i--)
            {
                if (!FontConverter.DoParts(words[i], ref fontStyle, ref fontWeight, ref fontStretch))
                {
                    break;
                }
            }
            // Called even when no separator was found.
            FontConverter.DoParts(stylePart, ref fontStyle, ref fontWeight, ref fontStretch);
            return familyPart;
        }
        /// <summary>
        /// Matches keys as case-insensitive substrings. Weight only ever rises, so "ExtraBold",
        /// which contains both "Bold" and "ExtraBold", ends at 800 whichever key is seen first.
        /// Style and stretch take the last match in enumeration order. Returns true if any value
        /// was applied.
        /// </summary>
        private static bool DoParts(string part, ref FontStyle fontStyle, ref FontWeight fontWeight, ref FontStretch fontStretch)
        {
            bool result = false;
            foreach (KeyValuePair<string, FontStyle> pair in FontConverter.fontStyles)
            {
                if (part.IndexOf(pair.Key, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    fontStyle = pair.Value;
                    result = true;
                }
            }
            foreach (KeyValuePair<string, FontWeight> pair in FontConverter.fontWeights)
            {
                // A matching weight no heavier than the current one is ignored and does not count
                // as a match: "Light" seen after "Bold" leaves Bold.
                if (part.IndexOf(pair.Key, StringComparison.OrdinalIgnoreCase) >= 0 && pair.Value.ToOpenTypeWeight() > fontWeight.ToOpenTypeWeight())
                {
                    fontWeight = pair.Value;
                    result = true;
                }
            }
            foreach (KeyValuePair<string, FontStretch> pair2 in FontConverter.fontStretches)
            {
                if (part.IndexOf(pair2.Key, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    fontStretch = pair2.Value;
                    result = true;
                }
            }
            return result;
        }
        private static IDictionary<string, T> GetStaticProperties<T>(Type type)
        {
            // Collects every public static property whose type is exactly T, keyed by property
            // name. The case-insensitive comparer also covers keys added later and all lookups.
            Dictionary<string, T> dictionary = new Dictionary<string, T>(StringComparer.OrdinalIgnoreCase);
            PropertyInfo[] properties = type.GetProperties(BindingFlags.Static | BindingFlags.Public);
            for (int i = 0; i < properties.Length; i++)
            {
                PropertyInfo propertyInfo = properties[i];
                if (propertyInfo.PropertyType == typeof(T))
                {
                    dictionary[propertyInfo.Name] = (T)propertyInfo.GetValue(null, null);
                }
            }
            return dictionary;
        }
        private static string MapTypeface(string fontName)
        {
            // Names are compared exactly and case-sensitively. Two names share one substitute,
            // three others each have their own, and any other name is returned unchanged.
            if (fontName == Class15.smethod_0(-1943260911) || fontName == Class15.smethod_0(-1943183238))
            {
                return Class15.smethod_0(-1943183354);
            }
            if (fontName == Class15.smethod_0(-1943260891))
            {
                return Class15.smethod_0(-1943174477);
            }
            if (fontName == Class15.smethod_0(-1943260875))
            {
                return Class15.smethod_0(-1943175993);
            }
            if (fontName == Class15.smethod_0(-1943260729))
            {
                return Class15.smethod_0(-1943260718);
            }
            return fontName;
        }
    }
}
