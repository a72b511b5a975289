/*
 * Writes a language setting as a single namespaced XML attribute, either streamed through an
 * XmlWriter or appended to an existing XmlElement. The ScriptType chosen at construction picks
 * which of three local names the attribute gets, while the prefix and namespace URI are the same
 * for all of them. WriteLanguage skips LanguageCode.Nothing and gets the value text from
 * LanguageMapper.crah, with a resource-string fallback. It builds the attribute on the document
 * held in bwgc, then emits it through bwgb if that is set, or else appends it to element.
 * GetCultureName is a separate switch from LanguageCode to resource strings, with several codes
 * sharing one string.
 */
using External.Office.Doc;
using System.Xml;

internal sealed class LanguageAttributeWriter : XmlAttributeWriterBase, IWriter<LanguageId>
{
    /// <summary>
    /// Target of the DOM path. Only the XmlElement constructor sets it, so it stays null after the
    /// XmlWriter constructor, and WriteLanguage then depends on bwgb alone for output.
    /// </summary>
    private XmlElement element;
    /// <summary>
    /// Selects the attribute's local name in WriteLanguage; any value outside the three enum
    /// members falls back to the same local name as Default.
    /// </summary>
    private LanguageAttributeWriter.ScriptType scriptType;

    /// <summary>
    /// Streaming form: passes the writer to the base and records the script type. This constructor
    /// leaves element null and does not assign bwgc itself.
    /// </summary>
    public LanguageAttributeWriter(XmlWriter writer, LanguageAttributeWriter.ScriptType langAttributeName)
    : base(writer)
    {
        // Stored unchanged with no check that it is a defined ScriptType, because the switch's
        // default arm covers any other value.
        this.scriptType = langAttributeName;
    }

    /// <summary>
    /// DOM form: the base receives a null writer, and both the attribute factory and the target
    /// come from element. A null element makes the first assignment throw NullReferenceException.
    /// </summary>
    public LanguageAttributeWriter(XmlElement element, LanguageAttributeWriter.ScriptType langAttributeName)
    : base(null)
    {
        // Using element.OwnerDocument as the factory keeps each created attribute in the same
        // document as element. XmlAttributeCollection.Append requires this and throws
        // ArgumentException for an attribute from another document.
        this.bwgc = element.OwnerDocument;
        this.element = element;
        this.scriptType = langAttributeName;
    }

    /// <summary>
    /// Emits at most one attribute per call, and each call builds a fresh XmlAttribute instead of
    /// reusing an earlier one.
    /// </summary>
    public void WriteLanguage(LanguageId val)
    {
        // LanguageCode.Nothing means no language is set, so writing is skipped entirely and
        // neither bwgb nor element is touched.
        if (val.Code != LanguageId.LanguageCode.Nothing)
        {
            // The enum's integer value goes to LanguageMapper.crah, and the result is turned into
            // text with ToString. When crah returns null, the null-conditional skips ToString and
            // the null-coalescing operator supplies resource id -1865401833. GetCultureName
            // returns that same id for EnglishUS and for unmatched codes.
            string str = LanguageMapper.crah((int)val.Code)?.ToString() ?? ResourceStrings.GetString(-1865401833);
            // Every switch arm, including default, assigns this variable, so it is definitely
            // assigned before the value is set on it.
            XmlAttribute attribute;
            // All arms pass the same prefix id -1865225572 and namespace URI id -1865396802 to
            // XmlDocument.CreateAttribute(prefix, localName, namespaceURI); only the local-name id
            // depends on the script type.
            switch (this.scriptType)
            {
                // Default and the default arm share local-name id -1865397158. An undefined value
                // cast from an integer, for example (ScriptType)7, therefore produces the same
                // attribute as Default.
                case LanguageAttributeWriter.ScriptType.Default:
                    attribute = this.bwgc.CreateAttribute(ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865397158), ResourceStrings.GetString(-1865396802));
                    break;
                // Example: a writer built with ScriptType.EastAsian that writes any code other
                // than Nothing gets local-name id -1865399731. Its value text is computed exactly
                // as it is for Default.
                case LanguageAttributeWriter.ScriptType.EastAsian:
                    attribute = this.bwgc.CreateAttribute(ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865399731), ResourceStrings.GetString(-1865396802));
                    break;
                // Complex selects local-name id -1865401829, the third distinct name. The value
                // text is the same no matter which arm runs.
                case LanguageAttributeWriter.ScriptType.Complex:
                    attribute = this.bwgc.CreateAttribute(ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865401829), ResourceStrings.GetString(-1865396802));
                    break;
                // Reached only for values other than Default, EastAsian and Complex. It repeats
                // the Default arm instead of throwing, so unexpected script types still produce an
                // attribute.
                default:
                    attribute = this.bwgc.CreateAttribute(ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865397158), ResourceStrings.GetString(-1865396802));
                    break;
            }
            // The value must be set before WriteTo, which serializes the attribute as it is at
            // that moment. On the append path the order would not matter, since the node itself is
            // inserted.
            attribute.Value = str;
            // The writer path takes priority. When bwgb is non-null, the attribute goes out
            // through XmlNode.WriteTo and element is ignored even if it is also set, so the node
            // is never attached to an element.
            if (this.bwgb != null)
            {
                attribute.WriteTo(this.bwgb);
            }
            else
            {
                // When there is neither a writer nor an element, the attribute is built and then
                // dropped without any exception to signal that nothing was written.
                if (this.element == null)
                    return;
                // XmlAttributeCollection.Append replaces any existing attribute with the same
                // qualified name. Calling WriteLanguage twice on one element with the same script
                // type therefore leaves one attribute holding the second value.
                this.element.Attributes.Append(attribute);
            }
        }
    }

    /// <summary>
    /// Maps a language code to a culture-name resource string through a single switch, and every
    /// path returns. Codes with no case, including Nothing, fall to the default arm. WriteLanguage
    /// does not call it and takes its text from LanguageMapper.crah instead, but both use id
    /// -1865401833 as their fallback.
    /// </summary>
    private string GetCultureName(LanguageId val)
    {
        // Only val.Code is inspected, and cases match exact enum values. A code with no case
        // therefore silently gets the default string instead of raising an error.
        switch (val.Code)
        {
            // Each case looks its string up through ResourceStrings.GetString on every call. The
            // ids do not follow the order of the codes, so no arithmetic relation between a code
            // and its id can be relied on.
            case LanguageId.LanguageCode.Afrikaans:
                return ResourceStrings.GetString(-1865401856);
            case LanguageId.LanguageCode.Albanian:
                return ResourceStrings.GetString(-1865401740);
            case LanguageId.LanguageCode.Amharic:
                return ResourceStrings.GetString(-1865401736);
            case LanguageId.LanguageCode.ArabicAlgeria:
                return ResourceStrings.GetString(-1865401748);
            case LanguageId.LanguageCode.ArabicBahrain:
                return ResourceStrings.GetString(-1865401776);
            case LanguageId.LanguageCode.ArabicEgypt:
                return ResourceStrings.GetString(-1865401788);
            case LanguageId.LanguageCode.ArabicIraq:
                return ResourceStrings.GetString(-1865401784);
            case LanguageId.LanguageCode.ArabicJordan:
                return ResourceStrings.GetString(-1865401668);
            case LanguageId.LanguageCode.ArabicKuwait:
                return ResourceStrings.GetString(-1865401696);
            case LanguageId.LanguageCode.ArabicLebanon:
                return ResourceStrings.GetString(-1865401708);
            case LanguageId.LanguageCode.ArabicLibya:
                return ResourceStrings.GetString(-1865401704);
            case LanguageId.LanguageCode.ArabicMorocco:
                return ResourceStrings.GetString(-1865401716);
            case LanguageId.LanguageCode.ArabicOman:
                return ResourceStrings.GetString(-1865401616);
            case LanguageId.LanguageCode.ArabicQatar:
                return ResourceStrings.GetString(-1865401628);
            case LanguageId.LanguageCode.ArabicSaudiArabia:
                return ResourceStrings.GetString(-1865401624);
            case LanguageId.LanguageCode.ArabicSyria:
                return ResourceStrings.GetString(-1865401636);
            case LanguageId.LanguageCode.ArabicTunisia:
                return ResourceStrings.GetString(-1865401664);
            case LanguageId.LanguageCode.ArabicUAE:
                return ResourceStrings.GetString(-1865402060);
            case LanguageId.LanguageCode.ArabicYemen:
                return ResourceStrings.GetString(-1865402056);
            case LanguageId.LanguageCode.Armenian:
                return ResourceStrings.GetString(-1865402068);
            case LanguageId.LanguageCode.Assamese:
                return ResourceStrings.GetString(-1865402096);
            case LanguageId.LanguageCode.AzeriCyrillic:
                return ResourceStrings.GetString(-1865402108);
            case LanguageId.LanguageCode.AzeriLatin:
                return ResourceStrings.GetString(-1865401997);
            case LanguageId.LanguageCode.Basque:
                return ResourceStrings.GetString(-1865402014);
            case LanguageId.LanguageCode.Belarusian:
                return ResourceStrings.GetString(-1865402026);
            case LanguageId.LanguageCode.Bengali:
                return ResourceStrings.GetString(-1865402022);
            case LanguageId.LanguageCode.BengaliBangladesh:
                return ResourceStrings.GetString(-1865402034);
            case LanguageId.LanguageCode.Bulgarian:
                return ResourceStrings.GetString(-1865401934);
            case LanguageId.LanguageCode.Burmese:
                return ResourceStrings.GetString(-1865401946);
            case LanguageId.LanguageCode.Catalan:
                return ResourceStrings.GetString(-1865401942);
            // Case labels stacked without a statement share the next return, so Cherokee yields
            // the same id, -1865401954, as ChineseHongKong. The same pattern recurs below for
            // other groups of codes.
            case LanguageId.LanguageCode.Cherokee:
            case LanguageId.LanguageCode.ChineseHongKong:
                return ResourceStrings.GetString(-1865401954);
            case LanguageId.LanguageCode.ChineseMacao:
                return ResourceStrings.GetString(-1865401982);
            case LanguageId.LanguageCode.ChinesePRC:
                return ResourceStrings.GetString(-1865401866);
            case LanguageId.LanguageCode.ChineseSingapore:
                return ResourceStrings.GetString(-1865401862);
            case LanguageId.LanguageCode.ChineseTaiwan:
                return ResourceStrings.GetString(-1865401874);
            case LanguageId.LanguageCode.Croatian:
                return ResourceStrings.GetString(-1865401902);
            case LanguageId.LanguageCode.Czech:
                return ResourceStrings.GetString(-1865401914);
            case LanguageId.LanguageCode.Danish:
                return ResourceStrings.GetString(-1865401910);
            case LanguageId.LanguageCode.Divehi:
                return ResourceStrings.GetString(-1865402306);
            case LanguageId.LanguageCode.DutchBelgium:
                return ResourceStrings.GetString(-1865402334);
            case LanguageId.LanguageCode.DutchNetherlands:
                return ResourceStrings.GetString(-1865402346);
            // Edo falls through to the EnglishAustralia return and so yields id -1865402342.
            case LanguageId.LanguageCode.Edo:
            case LanguageId.LanguageCode.EnglishAustralia:
                return ResourceStrings.GetString(-1865402342);
            case LanguageId.LanguageCode.EnglishBelize:
                return ResourceStrings.GetString(-1865402354);
            case LanguageId.LanguageCode.EnglishCanada:
                return ResourceStrings.GetString(-1865402254);
            case LanguageId.LanguageCode.EnglishCaribbean:
                return ResourceStrings.GetString(-1865402266);
            case LanguageId.LanguageCode.EnglishHongKong:
                return ResourceStrings.GetString(-1865402262);
            case LanguageId.LanguageCode.EnglishIndia:
                return ResourceStrings.GetString(-1865402274);
            case LanguageId.LanguageCode.EnglishIndonesia:
                return ResourceStrings.GetString(-1865402302);
            case LanguageId.LanguageCode.EnglishIreland:
                return ResourceStrings.GetString(-1865402186);
            case LanguageId.LanguageCode.EnglishJamaica:
                return ResourceStrings.GetString(-1865402182);
            case LanguageId.LanguageCode.EnglishMalaysia:
                return ResourceStrings.GetString(-1865402194);
            case LanguageId.LanguageCode.EnglishNewZealand:
                return ResourceStrings.GetString(-1865402222);
            case LanguageId.LanguageCode.EnglishPhilippines:
                return ResourceStrings.GetString(-1865402234);
            case LanguageId.LanguageCode.EnglishSingapore:
                return ResourceStrings.GetString(-1865402230);
            case LanguageId.LanguageCode.EnglishSouthAfrica:
                return ResourceStrings.GetString(-1865402114);
            case LanguageId.LanguageCode.EnglishTrinidadAndTobago:
                return ResourceStrings.GetString(-1865402142);
            case LanguageId.LanguageCode.EnglishUK:
                return ResourceStrings.GetString(-1865402154);
            // EnglishUS returns id -1865401833, the same string as the default arm and as
            // WriteLanguage's fallback. A result equal to that string therefore cannot distinguish
            // EnglishUS from an unmatched code.
            case LanguageId.LanguageCode.EnglishUS:
                return ResourceStrings.GetString(-1865401833);
            case LanguageId.LanguageCode.EnglishZimbabwe:
                return ResourceStrings.GetString(-1865402150);
            case LanguageId.LanguageCode.Estonian:
                return ResourceStrings.GetString(-1865402162);
            case LanguageId.LanguageCode.Faeroese:
                return ResourceStrings.GetString(-1865400526);
            // Finnish, Farsi and Filipino share one return, and all three yield id -1865400538.
            case LanguageId.LanguageCode.Finnish:
            case LanguageId.LanguageCode.Farsi:
            case LanguageId.LanguageCode.Filipino:
                return ResourceStrings.GetString(-1865400538);
            case LanguageId.LanguageCode.FrenchBelgium:
                return ResourceStrings.GetString(-1865400534);
            case LanguageId.LanguageCode.FrenchCameroon:
                return ResourceStrings.GetString(-1865400546);
            case LanguageId.LanguageCode.FrenchCanada:
                return ResourceStrings.GetString(-1865400574);
            case LanguageId.LanguageCode.FrenchCongoDRC:
                return ResourceStrings.GetString(-1865400458);
            case LanguageId.LanguageCode.FrenchCotedIvoire:
                return ResourceStrings.GetString(-1865400454);
            case LanguageId.LanguageCode.FrenchFrance:
                return ResourceStrings.GetString(-1865400466);
            case LanguageId.LanguageCode.FrenchHaiti:
                return ResourceStrings.GetString(-1865400494);
            case LanguageId.LanguageCode.FrenchLuxembourg:
                return ResourceStrings.GetString(-1865400506);
            case LanguageId.LanguageCode.FrenchMali:
                return ResourceStrings.GetString(-1865400502);
            case LanguageId.LanguageCode.FrenchMonaco:
                return ResourceStrings.GetString(-1865400386);
            case LanguageId.LanguageCode.FrenchMorocco:
                return ResourceStrings.GetString(-1865400414);
            case LanguageId.LanguageCode.FrenchReunion:
                return ResourceStrings.GetString(-1865400426);
            case LanguageId.LanguageCode.FrenchSenegal:
                return ResourceStrings.GetString(-1865400422);
            case LanguageId.LanguageCode.FrenchSwitzerland:
                return ResourceStrings.GetString(-1865400434);
            case LanguageId.LanguageCode.FrenchWestIndies:
                return ResourceStrings.GetString(-1865400334);
            case LanguageId.LanguageCode.FrisianNetherlands:
                return ResourceStrings.GetString(-1865400346);
            // FYROMacedonian and Fulfulde share id -1865400342.
            case LanguageId.LanguageCode.FYROMacedonian:
            case LanguageId.LanguageCode.Fulfulde:
                return ResourceStrings.GetString(-1865400342);
            case LanguageId.LanguageCode.GaelicIreland:
                return ResourceStrings.GetString(-1865400354);
            case LanguageId.LanguageCode.GaelicScotland:
                return ResourceStrings.GetString(-1865400382);
            case LanguageId.LanguageCode.Galician:
                return ResourceStrings.GetString(-1865400778);
            case LanguageId.LanguageCode.Georgian:
                return ResourceStrings.GetString(-1865400774);
            case LanguageId.LanguageCode.GermanAustria:
                return ResourceStrings.GetString(-1865400786);
            case LanguageId.LanguageCode.GermanGermany:
                return ResourceStrings.GetString(-1865400814);
            case LanguageId.LanguageCode.GermanLiechtenstein:
                return ResourceStrings.GetString(-1865400826);
            case LanguageId.LanguageCode.GermanLuxembourg:
                return ResourceStrings.GetString(-1865400822);
            case LanguageId.LanguageCode.GermanSwitzerland:
                return ResourceStrings.GetString(-1865400706);
            case LanguageId.LanguageCode.Greek:
                return ResourceStrings.GetString(-1865400734);
            case LanguageId.LanguageCode.Guarani:
                return ResourceStrings.GetString(-1865400746);
            case LanguageId.LanguageCode.Gujarati:
                return ResourceStrings.GetString(-1865400742);
            case LanguageId.LanguageCode.Hausa:
                return ResourceStrings.GetString(-1865400754);
            // Hebrew and Hawaiian share id -1865400654. The Icelandic/Ibibio and Indonesian/Igbo
            // pairs that follow are grouped the same way.
            case LanguageId.LanguageCode.Hebrew:
            case LanguageId.LanguageCode.Hawaiian:
                return ResourceStrings.GetString(-1865400654);
            case LanguageId.LanguageCode.Hindi:
                return ResourceStrings.GetString(-1865400666);
            case LanguageId.LanguageCode.Hungarian:
                return ResourceStrings.GetString(-1865400662);
            case LanguageId.LanguageCode.Icelandic:
            case LanguageId.LanguageCode.Ibibio:
                return ResourceStrings.GetString(-1865400674);
            case LanguageId.LanguageCode.Indonesian:
            case LanguageId.LanguageCode.Igbo:
                return ResourceStrings.GetString(-1865400702);
            case LanguageId.LanguageCode.Inuktitut:
                return ResourceStrings.GetString(-1865400586);
            case LanguageId.LanguageCode.ItalianItaly:
                return ResourceStrings.GetString(-1865400582);
            case LanguageId.LanguageCode.ItalianSwitzerland:
                return ResourceStrings.GetString(-1865400594);
            case LanguageId.LanguageCode.Japanese:
                return ResourceStrings.GetString(-1865400622);
            case LanguageId.LanguageCode.Kannada:
                return ResourceStrings.GetString(-1865400634);
            // Kanuri and Kashmiri share id -1865400630, while KashmiriArabic has its own id.
            case LanguageId.LanguageCode.Kanuri:
            case LanguageId.LanguageCode.Kashmiri:
                return ResourceStrings.GetString(-1865400630);
            case LanguageId.LanguageCode.KashmiriArabic:
                return ResourceStrings.GetString(-1865401026);
            case LanguageId.LanguageCode.Kazakh:
                return ResourceStrings.GetString(-1865401054);
            // Korean, Khmer and Konkani all resolve to the same id, -1865401066.
            case LanguageId.LanguageCode.Korean:
            case LanguageId.LanguageCode.Khmer:
            case LanguageId.LanguageCode.Konkani:
                return ResourceStrings.GetString(-1865401066);
            case LanguageId.LanguageCode.Kyrgyz:
                return ResourceStrings.GetString(-1865401062);
            case LanguageId.LanguageCode.Lao:
                return ResourceStrings.GetString(-1865401074);
            case LanguageId.LanguageCode.Latin:
                return ResourceStrings.GetString(-1865400974);
            case LanguageId.LanguageCode.Latvian:
                return ResourceStrings.GetString(-1865400967);
            case LanguageId.LanguageCode.Lithuanian:
                return ResourceStrings.GetString(-1865400979);
            case LanguageId.LanguageCode.Malay:
                return ResourceStrings.GetString(-1865401007);
            case LanguageId.LanguageCode.MalayBruneiDarussalam:
                return ResourceStrings.GetString(-1865401019);
            case LanguageId.LanguageCode.Malayalam:
                return ResourceStrings.GetString(-1865401015);
            case LanguageId.LanguageCode.Maltese:
                return ResourceStrings.GetString(-1865400899);
            // Manipuri and Maori share id -1865400927.
            case LanguageId.LanguageCode.Manipuri:
            case LanguageId.LanguageCode.Maori:
                return ResourceStrings.GetString(-1865400927);
            case LanguageId.LanguageCode.Marathi:
                return ResourceStrings.GetString(-1865400939);
            // Mongolian and MongolianMongolian are separate cases that return the identical id
            // -1865400935, so both produce the same string.
            case LanguageId.LanguageCode.Mongolian:
                return ResourceStrings.GetString(-1865400935);
            case LanguageId.LanguageCode.MongolianMongolian:
                return ResourceStrings.GetString(-1865400935);
            case LanguageId.LanguageCode.Nepali:
                return ResourceStrings.GetString(-1865400947);
            case LanguageId.LanguageCode.NepaliIndia:
                return ResourceStrings.GetString(-1865400847);
            case LanguageId.LanguageCode.NorwegianBokmal:
                return ResourceStrings.GetString(-1865400859);
            case LanguageId.LanguageCode.NorwegianNynorsk:
                return ResourceStrings.GetString(-1865400855);
            case LanguageId.LanguageCode.Oriya:
                return ResourceStrings.GetString(-1865400867);
            // Pashto, Oromo and Papiamentu all yield id -1865400895.
            case LanguageId.LanguageCode.Pashto:
            case LanguageId.LanguageCode.Oromo:
            case LanguageId.LanguageCode.Papiamentu:
                return ResourceStrings.GetString(-1865400895);
            case LanguageId.LanguageCode.Polish:
                return ResourceStrings.GetString(-1865401291);
            case LanguageId.LanguageCode.PortugueseBrazil:
                return ResourceStrings.GetString(-1865401287);
            case LanguageId.LanguageCode.PortuguesePortugal:
                return ResourceStrings.GetString(-1865401299);
            case LanguageId.LanguageCode.Punjabi:
                return ResourceStrings.GetString(-1865401327);
            case LanguageId.LanguageCode.PunjabiPakistan:
                return ResourceStrings.GetString(-1865401339);
            case LanguageId.LanguageCode.QuechuaBolivia:
                return ResourceStrings.GetString(-1865401335);
            case LanguageId.LanguageCode.QuechuaEcuador:
                return ResourceStrings.GetString(-1865401219);
            case LanguageId.LanguageCode.QuechuaPeru:
                return ResourceStrings.GetString(-1865401247);
            case LanguageId.LanguageCode.RhaetoRomanic:
                return ResourceStrings.GetString(-1865401259);
            case LanguageId.LanguageCode.RomanianMoldova:
                return ResourceStrings.GetString(-1865401255);
            case LanguageId.LanguageCode.RomanianRomania:
                return ResourceStrings.GetString(-1865401267);
            case LanguageId.LanguageCode.RussianMoldova:
                return ResourceStrings.GetString(-1865401167);
            case LanguageId.LanguageCode.RussianRussia:
                return ResourceStrings.GetString(-1865401179);
            case LanguageId.LanguageCode.SamiLappish:
                return ResourceStrings.GetString(-1865401175);
            case LanguageId.LanguageCode.Sanskrit:
                return ResourceStrings.GetString(-1865401187);
            // Sepedi falls through to SerbianCyrillic's id -1865401215. SerbianLatin and the two
            // Sindhi codes that follow each have their own id.
            case LanguageId.LanguageCode.Sepedi:
            case LanguageId.LanguageCode.SerbianCyrillic:
                return ResourceStrings.GetString(-1865401215);
            case LanguageId.LanguageCode.SerbianLatin:
                return ResourceStrings.GetString(-1865401104);
            case LanguageId.LanguageCode.SindhiArabic:
                return ResourceStrings.GetString(-1865401105);
            case LanguageId.LanguageCode.SindhiDevanagari:
                return ResourceStrings.GetString(-1865401133);
            case LanguageId.LanguageCode.Sinhalese:
                return ResourceStrings.GetString(-1865401145);
            case LanguageId.LanguageCode.Slovak:
                return ResourceStrings.GetString(-1865401141);
            case LanguageId.LanguageCode.Slovenian:
                return ResourceStrings.GetString(-1865403585);
            case LanguageId.LanguageCode.Somali:
                return ResourceStrings.GetString(-1865403613);
            // Sorbian shares SpanishArgentina's id -1865403625.
            case LanguageId.LanguageCode.Sorbian:
            case LanguageId.LanguageCode.SpanishArgentina:
                return ResourceStrings.GetString(-1865403625);
            case LanguageId.LanguageCode.SpanishBolivia:
                return ResourceStrings.GetString(-1865403621);
            case LanguageId.LanguageCode.SpanishChile:
                return ResourceStrings.GetString(-1865403633);
            case LanguageId.LanguageCode.SpanishColombia:
                return ResourceStrings.GetString(-1865403533);
            case LanguageId.LanguageCode.SpanishCostaRica:
                return ResourceStrings.GetString(-1865403545);
            case LanguageId.LanguageCode.SpanishDominicanRepublic:
                return ResourceStrings.GetString(-1865403541);
            case LanguageId.LanguageCode.SpanishEcuador:
                return ResourceStrings.GetString(-1865403553);
            case LanguageId.LanguageCode.SpanishElSalvador:
                return ResourceStrings.GetString(-1865403581);
            case LanguageId.LanguageCode.SpanishGuatemala:
                return ResourceStrings.GetString(-1865403465);
            case LanguageId.LanguageCode.SpanishHonduras:
                return ResourceStrings.GetString(-1865403461);
            case LanguageId.LanguageCode.SpanishMexico:
                return ResourceStrings.GetString(-1865403473);
            case LanguageId.LanguageCode.SpanishNicaragua:
                return ResourceStrings.GetString(-1865403501);
            case LanguageId.LanguageCode.SpanishPanama:
                return ResourceStrings.GetString(-1865403513);
            case LanguageId.LanguageCode.SpanishParaguay:
                return ResourceStrings.GetString(-1865403509);
            case LanguageId.LanguageCode.SpanishPeru:
                return ResourceStrings.GetString(-1865403393);
            case LanguageId.LanguageCode.SpanishPuertoRico:
                return ResourceStrings.GetString(-1865403421);
            // Both Spain sort orders return id -1865403433, so the result cannot distinguish
            // modern sort from traditional sort.
            case LanguageId.LanguageCode.SpanishSpainModernSort:
                return ResourceStrings.GetString(-1865403433);
            case LanguageId.LanguageCode.SpanishSpainTraditionalSort:
                return ResourceStrings.GetString(-1865403433);
            case LanguageId.LanguageCode.SpanishUruguay:
                return ResourceStrings.GetString(-1865403429);
            case LanguageId.LanguageCode.SpanishVenezuela:
                return ResourceStrings.GetString(-1865403441);
            // Sutu and Swahili share id -1865403853. Below, Tajik/Syriac and
            // Tamil/Tamazight/TamazightLatin are grouped the same way.
            case LanguageId.LanguageCode.Sutu:
            case LanguageId.LanguageCode.Swahili:
                return ResourceStrings.GetString(-1865403853);
            case LanguageId.LanguageCode.SwedishFinland:
                return ResourceStrings.GetString(-1865403865);
            case LanguageId.LanguageCode.SwedishSweden:
                return ResourceStrings.GetString(-1865403861);
            case LanguageId.LanguageCode.Tajik:
            case LanguageId.LanguageCode.Syriac:
                return ResourceStrings.GetString(-1865403873);
            case LanguageId.LanguageCode.Tamil:
            case LanguageId.LanguageCode.Tamazight:
            case LanguageId.LanguageCode.TamazightLatin:
                return ResourceStrings.GetString(-1865403901);
            case LanguageId.LanguageCode.Tatar:
                return ResourceStrings.GetString(-1865403785);
            case LanguageId.LanguageCode.Telugu:
                return ResourceStrings.GetString(-1865403781);
            // Every code with no case above, including Nothing, returns id -1865401833, the same
            // id as EnglishUS.
            default:
                return ResourceStrings.GetString(-1865401833);
        }
    }

    /// <summary>
    /// Chooses which of three attribute local names WriteLanguage uses. The members take the
    /// implicit values 0, 1 and 2, so default(ScriptType) is Default.
    /// </summary>
    internal enum ScriptType
    {
        /// <summary>
        /// Value 0; its local-name id is also used by the switch's default arm.
        /// </summary>
        Default,
        EastAsian,
        Complex,
    }
}
