/*
 * Supplies data for the standard PDF fonts: TryGetReplacementFontFace maps a font name to a system
 * family and style, and GetInfo parses and caches each font's metrics resource.
 * ReadStandardFontInfo reads the resource line by line, splitting each line at its first space
 * into a key and a value. StartCharMetrics and StartKernData hand the reader to sub-parsers that
 * consume lines up to their end markers, and every other key goes to ReadFontDescriptorAttribute.
 * The result is wrapped in a PdfStandardFontInfo, which freezes the descriptor for sharing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using GemBox.Compression;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Text;

namespace GemBox.Pdf.Content.Text
{
    internal static class PdfStandardFonts
    {
        #region Methods (public static only)

        /// <summary>
        /// Only values 1 to 12 map. (value - 1) / 4 picks the family, and (value - 1) % 4 picks the
        /// style: 0 regular, 1 bold, 2 italic, 3 bold italic. For example, 6 gives 5, which is
        /// Arial bold.
        /// </summary>
        public static bool TryGetReplacementFontFace(this PdfStandardFontName baseFont, out string familyName, out bool isItalic, out bool isBold)
        {
            var baseFontInt = (int)baseFont;

            if (baseFontInt < 1 || baseFontInt > 12)
            {
                familyName = null;
                isItalic = false;
                isBold = false;

                return false;
            }

            var nameInt = baseFontInt - 1;

            switch (nameInt / 4)
            {
                case 0:
                    familyName = "Times New Roman";
                    break;
                case 1:
                    familyName = "Arial";
                    break;
                case 2:
                    familyName = "Courier New";
                    break;
                default:
                    familyName = null;
                    break;
            }

            switch (nameInt % 4)
            {
                case 0:
                    isItalic = false;
                    isBold = false;
                    break;
                case 1:
                    isItalic = false;
                    isBold = true;
                    break;
                case 2:
                    isItalic = true;
                    isBold = false;
                    break;
                case 3:
                    isItalic = true;
                    isBold = true;
                    break;
                default:
                    isItalic = false;
                    isBold = false;
                    break;
            }

            return true;
        }


        public static PdfStandardFontInfo GetInfo(this PdfStandardFontName name)
        {
            if (name == PdfStandardFontName.None)
                return null;

            // Concurrent first calls may each parse the resource. Interlocked.Exchange stores one
            // result atomically, and each caller returns the instance it built.
            var info = infos[(int)name];
            if (info == null)
                Interlocked.Exchange(ref infos[(int)name], info = ReadStandardFontInfo(name));

            return info;
        }


        private static PdfStandardFontInfo ReadStandardFontInfo(PdfStandardFontName name)
        {
            var resourceStream = name.GetManifestResourceStream();

            PdfSimpleFontEncoding encoding = null;
            PdfSimpleFontWidths widths = null;
            // Flags are reset to None, so only IsFixedPitch and EncodingScheme lines set bits
            // afterwards.
            var fontDescriptor = PdfFontDescriptor.Create();

            fontDescriptor.Flags = PdfFontDescriptorFlags.None;

            using (TextReader reader = new StreamReader(resourceStream, System.Text.Encoding.ASCII))
            {
                string line = null;
                while ((line = reader.ReadLine()) != null)
                {
                    // Lines are trimmed before splitting; a line with no space becomes a key with
                    // a null value.
                    var keyValuePair = GetKeyValuePair(line.Trim());
                    switch (keyValuePair.Key)
                    {
                        case "StartCharMetrics":
                            widths = ReadCharMetrics(reader);
                            break;
                        case "StartKernData":
                            ReadKernData(reader);
                            break;
                        default:
                            ReadFontDescriptorAttribute(fontDescriptor, keyValuePair.Key, keyValuePair.Value, ref encoding);
                            break;
                    }
                }

                // When the metrics have no Ascender, Ascent and Descent fall back to the FontBBox
                // top and bottom.
                if (fontDescriptor.Ascent == null)
                {
                    var bbox = fontDescriptor.FontBBox;
                    fontDescriptor.Ascent = bbox.Top;
                    fontDescriptor.Descent = bbox.Bottom;
                }
            }

            // widths stays null without a StartCharMetrics section, and encoding stays null unless
            // EncodingScheme matched one of the cases in ReadFontDescriptorAttribute.
            return new PdfStandardFontInfo(widths, fontDescriptor, encoding);
        }


        /// <summary>
        /// Unknown keys are ignored. Numbers are parsed with the invariant culture, so '.' is the
        /// decimal separator whatever the thread culture.
        /// </summary>
        private static void ReadFontDescriptorAttribute(PdfFontDescriptor fontDescriptor, string key, string value, ref PdfSimpleFontEncoding encoding)
        {
            switch (key)
            {
                case "FontName":
                    fontDescriptor.FontName = new PdfFontName(value);
                    break;
                case "FamilyName":
                    fontDescriptor.FontFamily = value;
                    break;
                case "Weight":
                    // A weight name that matches no PdfFontWeight falls back to
                    // PdfFontWeight._400.
                    fontDescriptor.FontWeight = PdfEnum.GetEnum<PdfFontWeight>(PdfName.Create(value)) ?? PdfFontWeight._400;
                    break;
                case "ItalicAngle":
                    fontDescriptor.ItalicAngle = Double.Parse(value, CultureInfo.InvariantCulture);
                    break;
                case "IsFixedPitch":
                    if (Boolean.Parse(value))
                        fontDescriptor.Flags |= PdfFontDescriptorFlags.FixedPitch;
                    break;
                case "FontBBox":
                    // Expects four space-separated numbers, passed in order to
                    // PdfRectangle.Create.
                    var bbox = value.Split(' ').Select(item => Double.Parse(item, CultureInfo.InvariantCulture)).ToArray();
                    fontDescriptor.FontBBox = PdfRectangle.Create(bbox[0], bbox[1], bbox[2], bbox[3]);
                    break;
                case "EncodingScheme":
                    switch (value)
                    {
                        case "AdobeStandardEncoding":
                            encoding = PdfSimpleFontEncodings.Standard;
                            fontDescriptor.Flags = fontDescriptor.Flags.SetSymbolic(false);
                            break;

                        case "FontSpecific":
                            // Relies on FontName having been read from an earlier line. Fonts
                            // other than Symbol and ZapfDingbats keep a null encoding but are
                            // still flagged symbolic.
                            switch (fontDescriptor.FontName.ToString())
                            {
                                case "Symbol":
                                    encoding = PdfSimpleFontEncodings.Symbol;
                                    break;
                                case "ZapfDingbats":
                                    encoding = PdfSimpleFontEncodings.ZapfDingbats;
                                    break;
                            }
                            fontDescriptor.Flags = fontDescriptor.Flags.SetSymbolic(true);
                            break;
                    }
                    break;
                case "CapHeight":
                    fontDescriptor.CapHeight = Double.Parse(value, CultureInfo.InvariantCulture);
                    break;
                case "XHeight":
                    fontDescriptor.XHeight = Double.Parse(value, CultureInfo.InvariantCulture);
                    break;
                case "Ascender":
                    fontDescriptor.Ascent = Double.Parse(value, CultureInfo.InvariantCulture);
                    break;
                case "Descender":
                    fontDescriptor.Descent = Double.Parse(value, CultureInfo.InvariantCulture);
                    break;
                case "StdHW":
                    fontDescriptor.StemH = Double.Parse(value, CultureInfo.InvariantCulture);
                    break;
                case "StdVW":
                    fontDescriptor.StemV = Double.Parse(value, CultureInfo.InvariantCulture);
                    break;
            }
        }


        /// <summary>
        /// Each line looks like "C 65 ; WX 722 ; ...": the first ';' item gives the code and the
        /// second gives the width, so that line stores 722 at index 65. Codes that do not parse as
        /// a byte, such as -1, are skipped. The result covers only the smallest to the largest code
        /// read, and codes in between that have no line stay NaN.
        /// </summary>
        private static PdfSimpleFontWidths ReadCharMetrics(TextReader reader)
        {
            byte startIndex = byte.MaxValue;
            byte endIndex = 0;
            var widths = Enumerable.Repeat(Double.NaN, byte.MaxValue + 1).ToArray();
            string line = null;
            while ((line = reader.ReadLine()) != null)
            {
                // The end marker is compared untrimmed, unlike the data items.
                if (line == "EndCharMetrics")
                    break;

                var items = line.Split(';');
                var keyValuePair = GetKeyValuePair(items[0].Trim());
                byte index;
                if (Byte.TryParse(keyValuePair.Value, out index))
                {
                    if (index < startIndex)
                        startIndex = index;
                    if (index > endIndex)
                        endIndex = index;

                    keyValuePair = GetKeyValuePair(items[1].Trim());
                    widths[index] = Double.Parse(keyValuePair.Value, CultureInfo.InvariantCulture);
                }
            }

            var subWidths = new double[endIndex - startIndex + 1];
            Array.Copy(widths, startIndex, subWidths, 0, subWidths.Length);
            return new PdfSimpleFontWidths(startIndex, endIndex, subWidths);
        }


        /// <summary>
        /// Kerning pairs are discarded. The lines are still consumed so they do not reach
        /// ReadFontDescriptorAttribute as attributes.
        /// </summary>
        private static void ReadKernData(TextReader reader)
        {
            string line = null;
            while ((line = reader.ReadLine()) != null)
            {
                if (line == "EndKernData")
                    break;
            }
        }


        /// <summary>
        /// Splits at the first space and trims both parts, so "ItalicAngle -12" gives
        /// ("ItalicAngle", "-12").
        /// </summary>
        private static KeyValuePair<string, string> GetKeyValuePair(string item)
        {
            var spaceIndex = item.IndexOf(' ');
            if (spaceIndex < 0)
                return new KeyValuePair<string, string>(item, null);

            return new KeyValuePair<string, string>(item.Substring(0, spaceIndex).Trim(), item.Substring(spaceIndex + 1).Trim());
        }

        #endregion


        #region Fields and constants

        /// <summary>
        /// One cache slot per PdfStandardFontName value, filled by GetInfo.
        /// </summary>
        private static readonly PdfStandardFontInfo[] infos = new PdfStandardFontInfo[EnumHelper.GetLength<PdfStandardFontName>()];

        #endregion
    }
}
