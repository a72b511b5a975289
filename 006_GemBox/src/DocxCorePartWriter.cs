/*
 * Writes every part of a word-processing package from a DocumentModel: document properties, custom
 * XML, the main document, footnotes and endnotes, settings, note groups, VBA, comments, style
 * defaults, custom parts and theme resources. The constructor may clone the model, then builds a
 * DocxWriterContext that holds the document, options, package relations and note collections, and
 * most methods reach the model through it. WriteContent runs a fixed order: property parts first,
 * then one PackageArchive shared by the custom XML, main document and note writers, then the
 * remaining parts, and finally archive.avuw() plus vjm when the document has digital signatures.
 * Small scope objects capture the state a part needs and hand one of their methods as a delegate
 * to vjl or writer.pgr. WriteNoteGroupsPart sets usesDefaultParts, which WriteCustomParts reads,
 * so note groups must be written before custom parts.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using GemBox;
using GemBox.Document;
using GemBox.Document.Drawing;
using GemBox.Document.Vba;

internal sealed partial class DocxCorePartWriter : DocumentWriterBase
{
    /// <summary>
    /// When DocumentCloner.axov reports true, the model is deep-cloned and axou acts on the copy
    /// rather than on the caller's instance. The context is built last so that it receives the
    /// possibly cloned document.
    /// </summary>
    public DocxCorePartWriter(OpcPackage package, DocumentModel document, DocxSaveOptions options, IProgressTracker progressTracker)
        : base(package)
    {
        if (DocumentCloner.axov(document))
        {
            document = document.Clone(true);
            DocumentCloner.axou(document);
        }

        this.progressTracker = progressTracker;
        // One progress task is added per paragraph found recursively, so a model with 40 nested
        // paragraphs adds 40 tasks before anything is written.
        GetProgressTracker().IncrementTotalTasks(document.GetChildElements(true, ElementType.Paragraph).Count());
        writer = new DocxWriterContext(this, options, document, progressTracker);
    }

    private DocumentModel GetDocument()
    {
        return writer.pgt();
    }

    private PackageRelations GetPackageRelations()
    {
        return writer.phf();
    }

    private IProgressTracker GetProgressTracker()
    {
        return progressTracker;
    }

    /// <summary>
    /// The order matters in places: the archive must exist before custom XML, main document and
    /// note parts, which all take it, and archive.avuw() runs only after every part that uses it.
    /// </summary>
    public override void WriteContent()
    {
        WriteCorePropertiesPart();
        WriteCustomPropertiesPart();
        WriteExtendedPropertiesPart();
        PackageArchive archive = CreateArchive();
        WriteCustomXmlParts(archive);
        WriteMainDocumentPart(archive);
        // A null collection and an empty one both skip the footnote part; only a collection with
        // at least one note produces it.
        if (writer.phk() != null && writer.phk().Count > 0)
        {
            WriteNotes(NoteType.Footnote, archive);
        }
        if (writer.phl() != null && writer.phl().Count > 0)
        {
            WriteNotes(NoteType.Endnote, archive);
        }
        // Settings come after the note parts; WriteSettings checks the same phk and phl
        // collections to decide whether note settings are emitted.
        WriteSettingsPart();
        WriteNoteGroupsPart();
        WriteVbaProject();
        WriteComments();
        DocumentValidator.znb(writer);
        NumberStyleNames.pev(writer);
        WriteStyleDefaults();
        WriteCustomParts();
        WriteThemeResources();
        archive.avuw();
        if (writer.pgs().DigitalSignatures.Count > 0)
        {
            vjm();
        }
    }

    private void WriteCorePropertiesPart()
    {
        vjl(StringTable.bhao(-1629943325), StringTable.bhao(-1629547007), StringTable.bhao(-1629546942), StringTable.bhao(-1629938570), new Action<Stream>(WriteCorePropertiesStream), true);
    }

    /// <summary>
    /// Each built-in property is mapped to an element name by EnumNames.aafz, and keys with no name
    /// are skipped. After that, any elements preserved in the package relations (arrl) are replayed
    /// verbatim.
    /// </summary>
    private void WriteCoreProperties(XmlStreamWriter xml)
    {
        foreach (KeyValuePair<BuiltInDocumentProperty, string> property in GetDocument().DocumentProperties.BuiltIn)
        {
            string name = EnumNames.aafz(property.Key);
            if (name == null)
            {
                continue;
            }

            switch (property.Key)
            {
                case BuiltInDocumentProperty.DateContentCreated:
                case BuiltInDocumentProperty.DateLastSaved:
                    // The created and last-saved dates carry an extra type attribute; the
                    // last-printed date is written without it.
                    WriteDateProperty(xml, name, property.Value, true);
                    break;
                case BuiltInDocumentProperty.DateLastPrinted:
                    WriteDateProperty(xml, name, property.Value, false);
                    break;
                default:
                    xml.azil<string>(name, property.Value);
                    break;
            }
        }

        PackageRelations relations = GetPackageRelations();
        if (relations != null)
        {
            foreach (string element in relations.arrl())
            {
                xml.azim(element);
            }
        }
    }

    /// <summary>
    /// The value is parsed with the invariant culture and treated as UTC when it has no zone. If
    /// parsing fails, the element is omitted entirely rather than written empty. The output is the
    /// UTC time in a fixed format with a fixed suffix appended.
    /// </summary>
    private static void WriteDateProperty(XmlStreamWriter xml, string name, string value, bool writeType)
    {
        DateTime date;
        if (DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out date))
        {
            xml.azik(name);
            if (writeType)
            {
                xml.azim<string>(StringTable.bhao(-1629938591), StringTable.bhao(-1629722300));
            }
            xml.azik<string>(string.Concat(date.ToUniversalTime().ToString(StringTable.bhao(-1629645425), CultureInfo.InvariantCulture), StringTable.bhao(-1629648580)));
            xml.azil();
        }
    }

    private void WriteExtendedPropertiesPart()
    {
        vjl(StringTable.bhao(-1629943524), StringTable.bhao(-1629547170), StringTable.bhao(-1629546870), StringTable.bhao(-1629938288), new Action<Stream>(WriteExtendedPropertiesStream), true);
    }

    /// <summary>
    /// Uses EnumNames.aaga rather than aafz, so a built-in property lands in this part only when
    /// aaga gives it a name. Preserved elements from arrm are passed through RemoveMarkers before
    /// being replayed.
    /// </summary>
    private void WriteExtendedProperties(XmlStreamWriter xml)
    {
        foreach (KeyValuePair<BuiltInDocumentProperty, string> property in GetDocument().DocumentProperties.BuiltIn)
        {
            string name = EnumNames.aaga(property.Key);
            if (name != null)
            {
                xml.azil<string>(name, property.Value);
            }
        }

        PackageRelations relations = GetPackageRelations();
        if (relations != null)
        {
            foreach (string element in relations.arrm())
            {
                xml.azim(RemoveMarkers(element));
            }
        }
    }

    /// <summary>
    /// Removes every occurrence of two fixed substrings and leaves the rest of the value as it was.
    /// </summary>
    private static string RemoveMarkers(string value)
    {
        return value.Replace(StringTable.bhao(-1629938277), string.Empty).Replace(StringTable.bhao(-1629938188), string.Empty);
    }

    private void WriteCustomPropertiesPart()
    {
        // With zero custom properties no custom-properties part is created at all.
        if (GetDocument().DocumentProperties.Custom.Count == 0)
        {
            return;
        }
        vjl(StringTable.bhao(-1629943500), StringTable.bhao(-1629546583), StringTable.bhao(-1629546733), StringTable.bhao(-1629938389), new Action<Stream>(WriteCustomPropertiesStream), true);
    }

    private void WriteCustomProperties(XmlStreamWriter xml)
    {
        // Property ids start at 2 and grow by one in enumeration order, so three properties get
        // ids 2, 3 and 4.
        int propertyId = 2;
        foreach (KeyValuePair<string, object> property in GetDocument().DocumentProperties.Custom)
        {
            xml.azik(StringTable.bhao(-1629722154));
            xml.azim<string>(StringTable.bhao(-1629722171), StringTable.bhao(-1629722127));
            xml.azim<int>(StringTable.bhao(-1629722338), propertyId++);
            xml.azim<string>(StringTable.bhao(-1629678758), property.Key);
            string linkSource;
            // The link-source attribute is added only when LinkedSources has an entry for the same
            // key.
            if (GetDocument().DocumentProperties.Custom.LinkedSources.TryGetValue(property.Key, out linkSource))
            {
                xml.azim<string>(StringTable.bhao(-1629943505), linkSource);
            }
            string typeName, value;
            // This aafz overload splits the value into an element name describing its type and its
            // text, which become the child element.
            EnumNames.aafz(property.Value, out typeName, out value);
            xml.azil<string>(typeName, value);
            xml.azil();
        }
    }

    private void WriteSettingsPart()
    {
        SettingsScope scope = new SettingsScope();
        scope.owner = this;
        // The relationships are copied into a new list, so a template relationship added later
        // does not alter the collection held by the package relations.
        scope.relationships = GetPackageRelations() != null ? new List<PackageRelationship>(GetPackageRelations().arrp()) : new List<PackageRelationship>();
        // The first call writes the part through the scope's afgl. The second writes
        // scope.relationships, so anything added to that list during the first call is included.
        writer.pgr(StringTable.bhao(-1629541757), StringTable.bhao(-1629943488), StringTable.bhao(-1629541890), new Action<XmlStreamWriter>(scope.afgl), true);
        writer.pgr(scope.relationships, StringTable.bhao(-1629943488));
    }

    /// <summary>
    /// Elements are emitted in a fixed sequence. Each block guarded by bygg adds its elements only
    /// when bygg returns true, and the other elements are written regardless.
    /// </summary>
    private void WriteSettings(XmlStreamWriter xml, List<PackageRelationship> relationships)
    {
        DocumentModel document = GetDocument();
        WriteWriteProtection(xml, document.WriteProtection);
        ViewOptions viewOptions = document.ViewOptions;
        string viewType = EnumNames.aafz(viewOptions.ViewType);
        if (viewType != null)
        {
            xml.aziq<string>(StringTable.bhao(-1629938346), StringTable.bhao(-1629944530), viewType);
        }
        // Zoom is written unconditionally, even at its default.
        xml.aziq<int>(StringTable.bhao(-1629938365), StringTable.bhao(-1629938320), viewOptions.Zoom);
        if (writer.pho())
        {
            xml.azil(StringTable.bhao(-1629938336));
        }
        if (document.bygg())
        {
            if (document.Settings.MirrorPageMargins)
            {
                xml.azil(StringTable.bhao(-1629938017));
            }
            if (document.Settings.byjf())
            {
                xml.azil(StringTable.bhao(-1629937995));
            }
            if (document.Settings.byjg())
            {
                xml.azil(StringTable.bhao(-1629937966));
            }
            if (document.Settings.byjh())
            {
                xml.azil(StringTable.bhao(-1629937931));
            }
            if (document.Settings.byje())
            {
                xml.azil(StringTable.bhao(-1629938152));
            }
            if (!string.IsNullOrEmpty(document.Settings.AttachedTemplate))
            {
                // The attribute and the new relationship share the id chosen by
                // TemplateReference.ajeu, so the reference in the settings resolves to the
                // template target.
                string relationshipId = TemplateReference.ajeu(relationships);
                xml.aziq<string>(StringTable.bhao(-1629938164), StringTable.bhao(-1629944867), relationshipId);
                relationships.Add(PackageRelationship.bqdr(StringTable.bhao(-1629528526), document.Settings.AttachedTemplate, true, relationshipId));
                // UpdateStylesOnOpen is only considered when a template is attached.
                if (document.Settings.UpdateStylesOnOpen)
                {
                    xml.azil(StringTable.bhao(-1629938139));
                }
            }
            if (document.Settings.TrackRevisions)
            {
                xml.azil(StringTable.bhao(-1629938088));
            }
        }
        if (document.bygf())
        {
            WriteDocumentProtection(xml, document.Protection);
        }
        // The default tab stop is always written after conversion by XmlHelper.bryy.
        xml.azis<int>(StringTable.bhao(-1629938097), XmlHelper.bryy(document.Settings.DefaultTabStop));
        if (document.HyphenationOptions.AutoHyphenation)
        {
            xml.azil(StringTable.bhao(-1629938074));
        }
        // Zero or negative values of bzdb are left out.
        if (document.HyphenationOptions.bzdb > 0)
        {
            xml.azis<int>(StringTable.bhao(-1629937762), document.HyphenationOptions.bzdb);
        }
        // bzdc is written only when it differs from exactly 18, converted by XmlHelper.bryy like
        // the tab stop.
        if (document.HyphenationOptions.bzdc != 18d)
        {
            xml.azis<int>(StringTable.bhao(-1629937731), XmlHelper.bryy(document.HyphenationOptions.bzdc));
        }
        // The flag is inverted: the element is emitted when HyphenateCaps is false.
        if (!document.HyphenationOptions.HyphenateCaps)
        {
            xml.azil(StringTable.bhao(-1629937707));
        }
        if (writer.phd())
        {
            xml.azik(StringTable.bhao(-1629937680));
            xml.azil();
        }
        if (document.bygg())
        {
            if (document.Settings.BookFoldPrintingReverse)
            {
                xml.azil(StringTable.bhao(-1629937686));
            }
            if (document.Settings.BookFoldPrinting)
            {
                xml.azil(StringTable.bhao(-1629937914));
            }
            if (document.Settings.BookFoldPrintingSheets != 0)
            {
                xml.aziq<int>(StringTable.bhao(-1629937914), StringTable.bhao(-1629944530), document.Settings.BookFoldPrintingSheets);
            }
            // Written when byjd returns false, again an inverted condition.
            if (!document.Settings.byjd())
            {
                xml.azil(StringTable.bhao(-1629937857));
            }
            if (document.Settings.TwoPagesOnOne)
            {
                xml.azil(StringTable.bhao(-1629937830));
            }
        }
        xml.azis<string>(StringTable.bhao(-1629937808), StringTable.bhao(-1629939568));
        // Opens a container that stays open until its matching close further down, after the
        // compatibility entry and the replayed elements.
        xml.azik(StringTable.bhao(-1629939580));
        if (document.bygg())
        {
            DocumentSettings settings = document.Settings;
            if (settings.DoNotExpandShiftReturn)
            {
                xml.azil(StringTable.bhao(-1629939533));
            }
            if (settings.byjj())
            {
                xml.azil(StringTable.bhao(-1629939502));
            }
            if (settings.byjk())
            {
                xml.azil(StringTable.bhao(-1629939513));
            }
            if (settings.byjl())
            {
                xml.azil(StringTable.bhao(-1629939696));
            }
        }
        xml.azik(StringTable.bhao(-1629939708));
        xml.azim<string>(StringTable.bhao(-1629945118), StringTable.bhao(-1629526926));
        xml.azim<string>(StringTable.bhao(-1629942466), StringTable.bhao(-1629526636));
        // Uses CompatibilityMode only when bygg is true and the mode is positive; otherwise 14 is
        // used. For example, mode 15 gives 15, and mode 0 gives 14.
        xml.azim<int>(StringTable.bhao(-1629944530), document.bygg() && document.Settings.CompatibilityMode > 0 ? document.Settings.CompatibilityMode : 14);
        xml.azil();
        // Without package relations a fixed markup string is written. With relations, the elements
        // preserved in arro are replayed in its place.
        if (GetPackageRelations() == null)
        {
            xml.azim(StringTable.bhao(-1629939654));
        }
        else
        {
            foreach (string element in GetPackageRelations().arro())
            {
                xml.azim(element);
            }
        }
        xml.azil();
        // The variables block appears only when bygh is true; each variable becomes a child with
        // its key and value as attributes.
        if (document.bygh())
        {
            xml.azik(StringTable.bhao(-1629939371));
            foreach (KeyValuePair<string, string> variable in document.Variables)
            {
                xml.azik(StringTable.bhao(-1629939387));
                xml.azim<string>(StringTable.bhao(-1629945118), variable.Key);
                xml.azim<string>(StringTable.bhao(-1629944530), variable.Value);
                xml.azil();
            }
            xml.azil();
        }
        if (GetPackageRelations() == null)
        {
            xml.azim(StringTable.bhao(-1629939340));
        }
        else
        {
            foreach (string element in GetPackageRelations().arrn())
            {
                xml.azim(element);
            }
        }
        if (document.bygg())
        {
            // Here a non-null but empty note collection still gets its settings written, unlike
            // WriteContent, which needs Count > 0 to write the note part.
            if (writer.phk() != null)
            {
                WriteNoteSettings(xml, document.Settings.Footnote);
            }
            if (writer.phl() != null)
            {
                WriteNoteSettings(xml, document.Settings.Endnote);
            }
        }
    }

    /// <summary>
    /// Writes nothing when neither read-only recommendation nor a password is set.
    /// </summary>
    private static void WriteWriteProtection(XmlStreamWriter xml, WriteProtection protection)
    {
        if (!protection.ReadOnlyRecommended && !protection.HasPassword)
        {
            return;
        }
        xml.azik(StringTable.bhao(-1629938842));
        if (protection.ReadOnlyRecommended)
        {
            xml.azim<string>(StringTable.bhao(-1629936482), StringTable.bhao(-1629650288));
        }
        if (protection.HasPassword)
        {
            // When cbbu is null, the stored attribute pairs from cbbv are replayed with a fixed
            // prefix. Otherwise a fixed set of attributes is written, with a spin count of 100000
            // and the cbbu value. cbbt is written in both cases.
            if (protection.cbbu() == null)
            {
                foreach (KeyValuePair<string, string> attribute in protection.cbbv())
                {
                    xml.azim<string>(string.Concat(StringTable.bhao(-1629945170), attribute.Key), attribute.Value);
                }
            }
            else
            {
                xml.azim<string>(StringTable.bhao(-1629936462), StringTable.bhao(-1629526780));
                xml.azim<string>(StringTable.bhao(-1629936466), StringTable.bhao(-1629650415));
                xml.azim<string>(StringTable.bhao(-1629936440), StringTable.bhao(-1629526744));
                xml.azim<string>(StringTable.bhao(-1629936413), StringTable.bhao(-1629526682));
                xml.azim<int>(StringTable.bhao(-1629936611), 100000);
                xml.azim<string>(StringTable.bhao(-1629936588), protection.cbbu());
            }
            xml.azim<string>(StringTable.bhao(-1629936607), protection.cbbt());
        }
        xml.azil();
    }

    /// <summary>
    /// The element is always written, and enforcement is always written as a boolean.
    /// Limit-formatting appears only when true, the restriction type only when it is not None, and
    /// the byhx attribute pairs only when present.
    /// </summary>
    private static void WriteDocumentProtection(XmlStreamWriter xml, DocumentProtection protection)
    {
        xml.azik(StringTable.bhao(-1629936594));
        if (protection.LimitFormatting)
        {
            xml.azim<bool>(StringTable.bhao(-1629936567), true);
        }
        xml.azim<bool>(StringTable.bhao(-1629936516), protection.EnforceEditingRestriction);
        if (protection.EditingRestriction != EditingRestrictionType.None)
        {
            xml.azim<string>(StringTable.bhao(-1629936240), EnumNames.aafz(protection.EditingRestriction));
        }
        if (protection.byhx() != null)
        {
            WriteProtectionAttributes(xml, protection.byhx());
        }
        xml.azil();
    }

    private static void WriteProtectionAttributes(XmlStreamWriter xml, DocumentProtection.ldo attributes)
    {
        foreach (KeyValuePair<string, string> attribute in attributes)
        {
            xml.azim<string>(string.Concat(StringTable.bhao(-1629945170), attribute.Key), attribute.Value);
        }
    }

    /// <summary>
    /// Custom XML parts are numbered from 1 by a counter that rises once per part, so the third
    /// part uses index 3 in all of its part names.
    /// </summary>
    private void WriteCustomXmlParts(PackageArchive archive)
    {
        CustomXmlCounter counter = new CustomXmlCounter();
        counter.partIndex = 1;
        foreach (CustomXmlPart customXmlPart in GetDocument().CustomXmlParts)
        {
            CustomXmlPartScope scope = new CustomXmlPartScope();
            scope.part = customXmlPart;
            // The archive is told the index before the part is written.
            archive.avuw(counter.partIndex);
            string partName = string.Concat(StringTable.bhao(-1629936227), counter.partIndex.ToString(), StringTable.bhao(-1629547537));
            // The part's name is recorded in writer.phn before it is written, keyed by the
            // CustomXmlPart instance.
            writer.phn()[scope.part] = new Tuple<string, string>(partName, StringTable.bhao(-1629543727));
            vjl(partName, StringTable.bhao(-1629547831), new Action<Stream>(scope.affu), true);
            // A part with an Id gets two additional parts under the same index. The counter's afge
            // delegate is created once, cached in afgd, and reused for every part.
            if (scope.part.Id != null)
            {
                vjl(string.Concat(StringTable.bhao(-1629936205), counter.partIndex.ToString(), StringTable.bhao(-1629936209)), StringTable.bhao(-1629547904), counter.afgd ?? (counter.afgd = new Action<Stream>(counter.afge)), true);
                vjl(string.Concat(StringTable.bhao(-1629936161), counter.partIndex.ToString(), StringTable.bhao(-1629547537)), StringTable.bhao(-1629543904), new Action<Stream>(scope.affv), true);
            }
            counter.partIndex++;
        }
    }

    private void WriteMainDocumentPart(PackageArchive archive)
    {
        ExtendedPropertiesScope scope = new ExtendedPropertiesScope();
        scope.owner = this;
        scope.archive = archive;
        // The content type follows the save format through GetMainContentType, and the scope
        // passes the shared archive to affy.
        vjl(StringTable.bhao(-1629936134), GetMainContentType(writer.pgs().Format), StringTable.bhao(-1629543232), StringTable.bhao(-1629940313), new Action<Stream>(scope.affy), true);
    }

    /// <summary>
    /// Nothing is written when the brush has no content from bynu. Otherwise the relationship id
    /// comes from the archive, using the brush's bylb owner when it is an Element and null when it
    /// is not.
    /// </summary>
    private void WritePatternFill(PackageArchive archive, XmlStreamWriter xml, PatternFillBrush brush)
    {
        Content content = brush.bynu();
        if (content == null)
        {
            return;
        }
        xml.azik(StringTable.bhao(-1629936365));
        if (!brush.ForegroundColor.IsEmpty)
        {
            xml.azim<string>(StringTable.bhao(-1629524529), EnumNames.aafz(brush.ForegroundColor));
        }
        xml.azik(StringTable.bhao(-1629936378));
        xml.azim<string>(StringTable.bhao(-1629944867), archive.__n4725b6db9f1f1212c0520559(content, brush.bylb() as Element));
        if (!brush.BackgroundColor.IsEmpty)
        {
            xml.azim<string>(StringTable.bhao(-1629524481), EnumNames.aafz(brush.BackgroundColor));
        }
        xml.azim<string>(StringTable.bhao(-1629722279), StringTable.bhao(-1629523994));
        xml.azil();
        xml.azil();
    }

    private PackageArchive CreateArchive()
    {
        DocumentModel document = GetDocument();
        // The value handed to PackageArchive is byev minus byew minus 130, and a negative result
        // becomes int.MaxValue. For example, byev 200 and byew 50 give 20, while byev 100 and byew
        // 0 give -30, which becomes int.MaxValue.
        int paragraphLimit = document.byev - document.byew - 130;
        if (paragraphLimit < 0)
        {
            paragraphLimit = int.MaxValue;
        }
        // If byex differs from byev*47 + byew*59, the value is set to 20 no matter what was
        // computed above. For example, byev 200 and byew 50 require byex to equal 12350.
        if (document.byex != document.byev * 47 + document.byew * 59)
        {
            paragraphLimit = 20;
        }
        return new PackageArchive(writer, paragraphLimit);
    }

    /// <summary>
    /// Docm, Dotm and Dotx each have their own content type; every other format, Docx included,
    /// takes the default.
    /// </summary>
    private static string GetMainContentType(DocxFormat format)
    {
        switch (format)
        {
            case DocxFormat.Docm:
                return StringTable.bhao(-1629541388);
            case DocxFormat.Dotm:
                return StringTable.bhao(-1629541528);
            case DocxFormat.Dotx:
                return StringTable.bhao(-1629541583);
            default:
                return StringTable.bhao(-1629540485);
        }
    }

    private void WriteNoteGroupsPart()
    {
        // Returns early unless at least one group from bygj().aoxh() passes the cached afgx
        // predicate. The static predicate delegates are created on first use and then reused.
        if (!GetDocument().bygj().aoxh().Any(PredicateCache.AnyPredicate ?? (PredicateCache.AnyPredicate = new Func<NoteGroup, bool>(PredicateCache.Instance.afgx))))
        {
            return;
        }
        writer.pgr(StringTable.bhao(-1629535005), StringTable.bhao(-1629943091), StringTable.bhao(-1629542196), new Action<XmlStreamWriter>(WriteNoteGroups), true);

        PackageRelations relations = GetPackageRelations();
        ReadOnlyCollection<CustomPart> parts = relations != null ? relations.arrg() : null;
        // Looks for a preserved custom part matching the cached predicate; when relations are
        // null, existingPart is simply null.
        CustomPart existingPart = parts != null ? parts.FirstOrDefault(PredicateCache.FirstPredicate ?? (PredicateCache.FirstPredicate = new Func<CustomPart, bool>(PredicateCache.Instance.afgx))) : null;

        List<PackageRelationship> relationships = new List<PackageRelationship>();
        if (existingPart != null)
        {
            if (existingPart.ndl() != null)
            {
                foreach (PartProperty property in existingPart.ndl())
                {
                    // External properties (ahfo true) target their ahfp string; internal ones
                    // target the ndh name of the part they reference.
                    string target = property.ahfo() ? property.ahfp() : property.ahfq().ndh();
                    relationships.Add(PackageRelationship.bqdr(property.ahfm(), target, property.ahfo(), property.ahfl()));
                }
            }
            // Setting this flag makes WriteCustomParts skip the part whose ndh equals the string
            // passed to pgr above, so it is not written a second time.
            usesDefaultParts = true;
        }
        else
        {
            Assembly assembly = typeof(DocxCorePartWriter).Assembly;
            // Without a preserved part, four embedded resources are written, and WriteResourcePart
            // skips any whose name already exists. Four fixed relationships are then added.
            WriteResourcePart(StringTable.bhao(-1629936333), null, StringTable.bhao(-1629541710), ResourceLoader.akdf(assembly, StringTable.bhao(-1629936301)));
            WriteResourcePart(StringTable.bhao(-1629936275), null, StringTable.bhao(-1629541890), ResourceLoader.akdf(assembly, StringTable.bhao(-1629935985)));
            WriteResourcePart(StringTable.bhao(-1629935925), null, StringTable.bhao(-1629936112), ResourceLoader.akdf(assembly, StringTable.bhao(-1629936059)));
            WriteResourcePart(StringTable.bhao(-1629935719), null, StringTable.bhao(-1629541239), ResourceLoader.akdf(assembly, StringTable.bhao(-1629935684)));
            relationships.Add(PackageRelationship.bqdr(StringTable.bhao(-1629541662), StringTable.bhao(-1629883968), false, StringTable.bhao(-1629940313)));
            relationships.Add(PackageRelationship.bqdr(StringTable.bhao(-1629542064), StringTable.bhao(-1629883919), false, StringTable.bhao(-1629938570)));
            relationships.Add(PackageRelationship.bqdr(StringTable.bhao(-1629935666), StringTable.bhao(-1629935836), false, StringTable.bhao(-1629938288)));
            relationships.Add(PackageRelationship.bqdr(StringTable.bhao(-1629541124), StringTable.bhao(-1629935782), false, StringTable.bhao(-1629938389)));
        }
        // The relationship list is written only after it is complete in either branch.
        writer.pgr(relationships, StringTable.bhao(-1629943091));
    }

    /// <summary>
    /// Groups where bwvt is false are written as two preserved raw strings. Otherwise bwvp is
    /// replayed when present, or a new element is built with a fresh GUID, so the output differs
    /// between saves.
    /// </summary>
    private void WriteNoteGroups(XmlStreamWriter xml)
    {
        xml.azik(StringTable.bhao(-1629935794));
        XmlHelper.bryx(xml, StringTable.bhao(-1629940077));
        xml.azik(StringTable.bhao(-1629935769));
        foreach (NoteGroup group in GetDocument().bygj().aoxh())
        {
            xml.azik(StringTable.bhao(-1629944285));
            if (!group.bwvt())
            {
                xml.azim(group.bwvp());
                xml.azim(group.bwvq());
            }
            else
            {
                if (group.bwvp() != null)
                {
                    xml.azim(group.bwvp());
                }
                else
                {
                    xml.azik(StringTable.bhao(-1629937512));
                    xml.aziq<string>(StringTable.bhao(-1629945118), StringTable.bhao(-1629944530), group.bwvo());
                    xml.aziq<string>(StringTable.bhao(-1629937526), StringTable.bhao(-1629944530), string.Concat(StringTable.bhao(-1629645145), Guid.NewGuid().ToString(), StringTable.bhao(-1629645075)));
                    xml.azim(StringTable.bhao(-1629937481));
                    xml.azil();
                }
                xml.azik(StringTable.bhao(-1629937547));
                xml.azik(StringTable.bhao(-1629945540));
                xml.azik(StringTable.bhao(-1629945513));
                // A fixed default replaces bwvr when it is null, and the three nested elements
                // opened above are closed in reverse order.
                if (group.bwvr() != null)
                {
                    xml.azim(group.bwvr());
                }
                else
                {
                    xml.azim(StringTable.bhao(-1629937559));
                }
                xml.azil<string>(StringTable.bhao(-1629937246), group.bwvs());
                xml.azil();
                xml.azil();
                xml.azil();
            }
            xml.azil();
        }
        xml.azil();
        xml.azil();
    }

    private void WriteVbaProject()
    {
        // Nothing is written when VbaSupport.aipl rejects the document for the chosen format.
        if (!VbaSupport.aipl(GetDocument(), writer.pgs().Format))
        {
            return;
        }
        VbaProject vbaProject = GetDocument().byfx;
        VbaWriter.arpg(writer, vbaProject);
        writer.pgr(GetDocument().VbaProject.cbau(), RelationshipTypes.bfpu.bpee());
    }

    private void WriteComments()
    {
        if (GetDocument().Comments.Count == 0)
        {
            return;
        }
        // The same dictionary goes to both writers, and the comments part runs first, so any ids
        // it records are visible when the extended part is written.
        Dictionary<Comment, int> commentIds = new Dictionary<Comment, int>();
        WriteCommentsPart(commentIds);
        WriteCommentsExtendedPart(commentIds);
    }

    private void WriteCommentsPart(Dictionary<Comment, int> commentIds)
    {
        CommentsWriteScope scope = new CommentsWriteScope();
        scope.owner = this;
        scope.commentIds = commentIds;
        writer.pgr(StringTable.bhao(-1629546077), StringTable.bhao(-1629943057), StringTable.bhao(-1629544065), new Action<XmlStreamWriter>(scope.afgq), true);
    }

    private void WriteCommentsExtendedPart(Dictionary<Comment, int> commentIds)
    {
        CommentsScope scope = new CommentsScope();
        scope.owner = this;
        scope.commentIds = commentIds;
        writer.pgr(StringTable.bhao(-1629937236), StringTable.bhao(-1629943288), StringTable.bhao(-1629937382), new Action<XmlStreamWriter>(scope.afgb), false);
    }

    private void WriteStyleDefaults()
    {
        // Style defaults are skipped when a preserved custom part passes afgy. With no package
        // relations, StyleDefaults.vaf always runs.
        if (GetPackageRelations() != null && GetPackageRelations().arrg().Any(PredicateCache.HasPartPredicate ?? (PredicateCache.HasPartPredicate = new Func<CustomPart, bool>(PredicateCache.Instance.afgy))))
        {
            return;
        }
        StyleDefaults.vaf(writer);
    }

    private void WriteThemeResources()
    {
        Assembly assembly = typeof(DocxCorePartWriter).Assembly;
        // These names can coincide with resources already written for note groups;
        // WriteResourcePart ignores a name that is already in the package.
        WriteResourcePart(StringTable.bhao(-1629937292), StringTable.bhao(-1629937008), StringTable.bhao(-1629936112), ResourceLoader.akdf(assembly, StringTable.bhao(-1629936059)));
        WriteResourcePart(StringTable.bhao(-1629937022), StringTable.bhao(-1629542599), StringTable.bhao(-1629542517), ResourceLoader.akdf(assembly, StringTable.bhao(-1629936961)));
    }

    /// <summary>
    /// The check against existing part names (vjl().bqbv()) makes repeated requests for one part
    /// name write it only once. The bytes reach the stream through the scope's WriteResource.
    /// </summary>
    private void WriteResourcePart(string partName, string relatedPartName, string relationshipType, byte[] data)
    {
        ThemeResourceScope scope = new ThemeResourceScope();
        scope.data = data;
        if (vjl().bqbv().Contains(partName))
        {
            return;
        }
        writer.pgr(relatedPartName, partName, relationshipType, new Action<Stream>(scope.WriteResource), true, true);
    }

    private void WriteCustomParts()
    {
        if (GetPackageRelations() == null)
        {
            return;
        }
        foreach (CustomPart part in GetPackageRelations().arrg())
        {
            // One fixed part name is never copied. The note-groups part is skipped only when
            // WriteNoteGroupsPart reused a preserved part.
            if (part.ndh() == StringTable.bhao(-1629936946))
            {
                continue;
            }
            if (usesDefaultParts && part.ndh() == StringTable.bhao(-1629943091))
            {
                continue;
            }
            WritePart(part);
        }
    }

    /// <summary>
    /// Each CustomPart is written at most once, and the cache hands back the same PackagePart to
    /// every referrer. The part is cached before its properties are walked, so a reference back to
    /// it returns the cached part instead of recursing without end.
    /// </summary>
    private PackagePart WritePart(CustomPart part)
    {
        PartWriteScope scope = new PartWriteScope();
        scope.descriptor = part;
        if (partCache == null)
        {
            partCache = new Dictionary<CustomPart, PackagePart>();
        }
        PackagePart packagePart;
        if (!partCache.TryGetValue(scope.descriptor, out packagePart))
        {
            packagePart = writer.pgr().vjl(scope.descriptor.ndh(), scope.descriptor.ndi(), new Action<Stream>(scope.WriteBytes), scope.descriptor.ndj());
            partCache.Add(scope.descriptor, packagePart);
            if (scope.descriptor.ndl() != null)
            {
                foreach (PartProperty property in scope.descriptor.ndl())
                {
                    if (property.ahfo())
                    {
                        // External targets are linked by string. Internal ones are written first,
                        // recursively, and linked to the resulting PackagePart.
                        packagePart.ahqs().azlt(property.ahfl(), property.ahfm(), property.ahfp());
                    }
                    else
                    {
                        packagePart.ahqs().azlt(property.ahfl(), property.ahfm(), WritePart(property.ahfq()));
                    }
                }
            }
        }
        return packagePart;
    }

    private void WriteNotes(NoteType noteType, PackageArchive archive)
    {
        NoteWriteScope scope = new NoteWriteScope();
        string noteName, partName, relationshipType, contentType;
        switch (noteType)
        {
            case NoteType.Footnote:
                partName = StringTable.bhao(-1629943146);
                contentType = StringTable.bhao(-1629540882);
                relationshipType = StringTable.bhao(-1629541055);
                noteName = StringTable.bhao(-1629537310);
                scope.notes = writer.phk();
                break;
            case NoteType.Endnote:
                partName = StringTable.bhao(-1629943120);
                contentType = StringTable.bhao(-1629543435);
                relationshipType = StringTable.bhao(-1629543641);
                noteName = StringTable.bhao(-1629537544);
                scope.notes = writer.phl();
                break;
            default:
                // Only footnotes and endnotes are valid; any other NoteType throws
                // ArgumentException.
                throw new ArgumentException(StringTable.bhao(-1629943127), StringTable.bhao(-1629936919));
        }
        scope.noteBaseName = string.Concat(noteName, StringTable.bhao(-1629645425));
        // string.Replace with a null replacement removes the fixed substring from the part name.
        // The returned id links the note part to the main document and is passed to vjl.
        string relationshipId = archive.avuw(partName.Replace(StringTable.bhao(-1629880991), null), relationshipType, string.Concat(noteName, StringTable.bhao(-1629544469)));
        scope.noteWriter = new NoteWriter(writer, noteType, string.Concat(scope.noteBaseName, StringTable.bhao(-1629547537)), noteName);
        vjl(partName, contentType, relationshipType, relationshipId, new Action<Stream>(scope.WriteNotesPart), true);
    }

    /// <summary>
    /// Values equal to the defaults are omitted: BottomOfPage and Decimal for footnotes,
    /// EndOfDocument and LowerRoman for endnotes, Continuous numbering and a StartAt of 1. For
    /// example, an endnote StartAt of 3 is written, while 1 is not.
    /// </summary>
    public static void WriteNoteSettings(XmlStreamWriter xml, NoteSettings settings)
    {
        string elementName = settings.bzpy() == NoteType.Footnote ? StringTable.bhao(-1629937148) : StringTable.bhao(-1629937132);
        xml.azik(string.Concat(elementName, StringTable.bhao(-1629937099)));
        if (settings.bzpy() == NoteType.Footnote)
        {
            if (settings.Location != NoteLocation.BottomOfPage)
            {
                xml.aziq<string>(StringTable.bhao(-1629937090), StringTable.bhao(-1629944530), EnumNames.aafz(settings.Location));
            }
            if (settings.NumberStyle != NumberStyle.Decimal)
            {
                xml.aziq<string>(StringTable.bhao(-1629937110), StringTable.bhao(-1629944530), NumberStyleNames.pev(settings.NumberStyle));
            }
        }
        else
        {
            if (settings.Location != NoteLocation.EndOfDocument)
            {
                xml.aziq<string>(StringTable.bhao(-1629937090), StringTable.bhao(-1629944530), EnumNames.aafz(settings.Location));
            }
            if (settings.NumberStyle != NumberStyle.LowerRoman)
            {
                xml.aziq<string>(StringTable.bhao(-1629937110), StringTable.bhao(-1629944530), NumberStyleNames.pev(settings.NumberStyle));
            }
        }
        if (settings.Numbering != NoteNumbering.Continuous)
        {
            xml.aziq<string>(StringTable.bhao(-1629937063), StringTable.bhao(-1629944530), EnumNames.aafz(settings.Numbering));
        }
        if (settings.StartAt != 1)
        {
            xml.aziq<int>(StringTable.bhao(-1629937076), StringTable.bhao(-1629944530), settings.StartAt);
        }
        if (settings.ccmj != null)
        {
            // Entries of ccmj are filtered and projected to ids, and each id becomes a child
            // element named with the plain prefix.
            IEnumerable<int> separatorIds = settings.ccmj
                .Where(PredicateCache.NotesFilter ?? (PredicateCache.NotesFilter = new Func<KeyValuePair<int, Tuple<Note, bool>>, bool>(PredicateCache.Instance.afgx)))
                .Select(PredicateCache.NotesSelector ?? (PredicateCache.NotesSelector = new Func<KeyValuePair<int, Tuple<Note, bool>>, int>(PredicateCache.Instance.afgy)));
            foreach (int id in separatorIds)
            {
                xml.aziq<int>(elementName, StringTable.bhao(-1629944506), id);
            }
        }
        xml.azil();
    }

    private void WriteCorePropertiesStream(Stream stream)
    {
        using (XmlStreamWriter xml = new XmlStreamWriter(stream))
        {
            xml.azik(StringTable.bhao(-1629937027));
            XmlHelper.bryx(xml, StringTable.bhao(-1629936747));
            WriteCoreProperties(xml);
            xml.azil();
        }
    }

    private void WriteExtendedPropertiesStream(Stream stream)
    {
        using (XmlStreamWriter xml = new XmlStreamWriter(stream))
        {
            xml.azik(StringTable.bhao(-1629721285));
            XmlHelper.bryx(xml, StringTable.bhao(-1629936798));
            WriteExtendedProperties(xml);
            xml.azil();
        }
    }

    private void WriteCustomPropertiesStream(Stream stream)
    {
        using (XmlStreamWriter xml = new XmlStreamWriter(stream))
        {
            xml.azik(StringTable.bhao(-1629721285));
            XmlHelper.bryx(xml, StringTable.bhao(-1629934365));
            WriteCustomProperties(xml);
            xml.azil();
        }
    }

    private sealed partial class CustomXmlPartScope
    {
    }

    private sealed partial class ExtendedPropertiesScope
    {
    }

    private sealed partial class CommentsScope
    {
    }

    private sealed partial class CustomXmlCounter
    {
    }

    private sealed partial class NoteWriteScope
    {
        internal void WriteNotesPart(Stream stream)
        {
            using (XmlStreamWriter xml = DocxWriterContext.pgr(stream))
            {
                // Notes are written in the dictionary's enumeration order, each with its key as
                // id. The parameterless anko runs after the XML writer is disposed, once the part
                // content is complete.
                xml.azik(string.Concat(StringTable.bhao(-1629945170), noteBaseName));
                XmlHelper.bryx(xml, StringTable.bhao(-1629940077));
                foreach (KeyValuePair<int, Note> entry in notes)
                {
                    noteWriter.anko(xml, entry.Value, entry.Key);
                }
                xml.azil();
            }
            noteWriter.anko();
        }
    }

    private sealed partial class SettingsScope
    {
    }

    private sealed partial class PartWriteScope
    {
        internal void WriteBytes(Stream stream)
        {
            // The whole ndk byte array is copied into the part stream.
            stream.Write(descriptor.ndk(), 0, descriptor.ndk().Length);
        }
    }

    private sealed partial class CommentsWriteScope
    {
    }

    [Serializable]
    private sealed partial class PredicateCache
    {
        static PredicateCache()
        {
            // A single Instance backs every cached predicate delegate.
            Instance = new PredicateCache();
        }
    }

    private sealed partial class ThemeResourceScope
    {
        internal void WriteResource(Stream stream)
        {
            // The source MemoryStream is disposed once DeflateHelper.ouk has processed it into the
            // part stream.
            using (MemoryStream source = new MemoryStream(data))
            {
                DeflateHelper.ouk(source, stream);
            }
        }
    }
}
