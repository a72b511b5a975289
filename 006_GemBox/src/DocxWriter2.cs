/*
 * Builds a word-processing package from a DocumentModel. It writes the core, custom and extended
 * property parts, custom XML items, the main document body, footnote and endnote parts, settings,
 * the font table, the VBA project, comments, styles, numbering, embedded resources and any parts
 * kept from a loaded original. DocxWriteContext is the shared state: it holds the model, the save
 * options, the original part registry and the package being built, and every Save method adds
 * parts through it. One SectionWriter2 is created in Write and shared by the custom XML, main
 * document and note steps, then closed once at the end. Several steps depend on flags or lists
 * filled by earlier ones, so Write's call order matters.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using GemBox;
using GemBox.Document;
using GemBox.Document.Drawing;
using GemBox.Document.Vba;

/// <summary>
/// Package writer that converts one DocumentModel into parts. Each instance is built for a single
/// document and a single Write call.
/// </summary>
internal sealed class DocxWriter2 : EntryContainerBase
{
    /// <summary>
    /// Shared write state for all steps. It is created last in the constructor, so GetDocument and
    /// GetOriginalDocument only work once construction has finished.
    /// </summary>
    private readonly DocxWriteContext packageBuilder;
    /// <summary>
    /// Maps each original part entry to the package part created for it. It is created lazily by
    /// SavePart and makes every original entry become exactly one package part, even when several
    /// relationships point to it.
    /// </summary>
    private Dictionary<ResourceEntry2, ResourceEntry> partCache;
    /// <summary>
    /// Set by SaveFontTable when the original document already has a part under the font-table key.
    /// SaveOriginalParts reads it to skip that part, so SaveFontTable must run first.
    /// </summary>
    private bool hasExistingStyles;
    /// <summary>
    /// Receives one task per paragraph in the constructor; other writers reached through
    /// packageBuilder are passed the same tracker.
    /// </summary>
    private readonly IProgressTracker progressTracker;

    /// <summary>
    /// The document may be replaced by a flattened clone before it is stored, so the writer keeps
    /// the document it was handed only when it has no updatable fields.
    /// </summary>
    public DocxWriter2(FontCollection2 writer, DocumentModel document, DocxSaveOptions options, IProgressTracker progressTracker) :
        base(writer)
    {
        // When updatable fields exist, the fields are flattened on the instance returned by
        // Clone(true), and that instance replaces the parameter for everything below.
        if (FieldUtilities.HasUpdatableFields(document))
        {
            document = document.Clone(true);
            FieldUtilities.FlattenFields(document);
        }

        // The field must be set before the next line, because GetProgressTracker only returns this
        // field.
        this.progressTracker = progressTracker;
        // The task total is the number of paragraphs found by a deep child search of the document
        // actually being written. For example, three body paragraphs plus one inside a table add
        // 4.
        this.GetProgressTracker().IncrementTotalTasks(document.GetChildElements(true, ElementType.Paragraph).Count());
        // Created last, from the possibly cloned document. All later reads of the model go through
        // this context.
        this.packageBuilder = new DocxWriteContext(this, options, document, progressTracker);
    }

    /// <summary>
    /// Model being saved, as held by the write context. This may be the flattened clone made in the
    /// constructor.
    /// </summary>
    private DocumentModel GetDocument()
    {
        return this.packageBuilder.GetDocumentModel();
    }

    /// <summary>
    /// Registry of parts and raw fragments kept from a loaded source. It is null when nothing was
    /// kept, and each caller checks for that before using it.
    /// </summary>
    private ResourceRegistry GetOriginalDocument()
    {
        return this.packageBuilder.GetMainDocumentPart();
    }

    private IProgressTracker GetProgressTracker()
    {
        return this.progressTracker;
    }

    /// <summary>
    /// Property parts come first. The shared SectionWriter2 is created next and passed to the
    /// custom XML, main body and note steps. Notes are written only after the main part and only
    /// when their collections are non-empty. Styles and numbering are registered after the body,
    /// and kept original parts are copied near the end. WriteSectionEnd closes the shared writer
    /// after every part has been added.
    /// </summary>
    public override void Write()
    {
        this.SaveDocumentProperties();
        this.SaveCustomDocumentProperties();
        this.SaveExtendedProperties();

        var tasks = this.GetSaveTasks();
        this.SaveCustomXmlParts(tasks);
        this.SaveMainDocumentPart(tasks);

        // Each collection is null-checked and count-checked, so an empty footnote or endnote set
        // produces no part and no relationship.
        if (packageBuilder.GetFootnotes() != null && packageBuilder.GetFootnotes().Count > 0)
            this.SaveNoteContentParts(NoteType.Footnote, tasks);
        if (packageBuilder.GetEndnotes() != null && packageBuilder.GetEndnotes().Count > 0)
            this.SaveNoteContentParts(NoteType.Endnote, tasks);

        this.SaveSettingsPart();
        this.SaveFontTable();
        this.SaveVbaProject();
        this.SaveCommentContentParts();

        // Style and numbering parts are registered after the body and notes have been written,
        // then the customization part and the copied original parts follow.
        StyleSheetWriter.Register(this.packageBuilder);
        NumberingWriter.AddNumberingPart(this.packageBuilder);

        this.SaveCustomizationPart();
        this.SaveOriginalParts();
        this.SaveEmbeddedResourceParts();

        // Must come after every step that used the shared section writer.
        tasks.WriteSectionEnd();

        // The root entry is ensured only when the save options carry at least one digital
        // signature.
        if (this.packageBuilder.GetSaveOptions().DigitalSignatures.Count > 0)
            this.EnsureRootEntry();
    }

    /// <summary>
    /// Adds the core properties part with a relationship, filled by WriteDocumentPropertiesPart.
    /// The last argument is the same true flag that every other part added with it in this file
    /// receives.
    /// </summary>
    private void SaveDocumentProperties()
    {
        this.CreateObjectWithLink(
            ResourceStrings.GetString(-1864993620),
            ResourceStrings.GetString(-1865389648),
            ResourceStrings.GetString(-1865389569),
            ResourceStrings.GetString(-1864998855),
            this.WriteDocumentPropertiesPart,
            true);
    }

    /// <summary>
    /// Writes each built-in property that has an XML name for the core part, then appends any raw
    /// tag fragments from the original document unchanged.
    /// </summary>
    private void WriteDocumentProperties(XmlContentWriter writer)
    {
        IDictionary<BuiltInDocumentProperty, string> builtInDocumentProperties = this.GetDocument().DocumentProperties.BuiltIn;
        foreach (KeyValuePair<BuiltInDocumentProperty, string> builtInDocumentProperty in builtInDocumentProperties)
        {
            var xmlPropertyName = DocumentEnumMapper.FormatBuiltInDocumentProperty(builtInDocumentProperty.Key);
            // A null mapped name means the property does not belong in the core part, so it is
            // skipped here. WriteExtendedProperties may still write it.
            if (xmlPropertyName != null)
            {
                switch (builtInDocumentProperty.Key)
                {
                    // DateTime.
                    case BuiltInDocumentProperty.DateCreated:
                    case BuiltInDocumentProperty.DateModified:
                        WriteDateTimeElement(writer, xmlPropertyName, builtInDocumentProperty.Value, true);
                        break;
                    case BuiltInDocumentProperty.DateLastPrinted:
                        WriteDateTimeElement(writer, xmlPropertyName, builtInDocumentProperty.Value, false);
                        break;
                    // String.
                    default:
                        // Every other property is written as a plain text element holding the
                        // stored string.
                        writer.WriteElement(xmlPropertyName, builtInDocumentProperty.Value);
                        break;
                }
            }
        }

        ResourceRegistry originalDocument = this.GetOriginalDocument();

        if (originalDocument != null)
        {
            // Raw fragments kept from the source are copied verbatim after the mapped properties,
            // so their markup must already be valid inside this root.
            foreach (String originalExtendedPropertyName in originalDocument.GetTags())
            {
                writer.WriteRawContent(originalExtendedPropertyName);
            }
        }
    }

    /// <summary>
    /// Writes the element only when the text parses. An unparsable or empty value writes nothing at
    /// all, not even an empty element.
    /// </summary>
    private static void WriteDateTimeElement(XmlContentWriter writer, string elementName, string timeString, bool setXsiNil)
    {
        DateTime dateTime;
        // AssumeUniversal treats text without an offset as UTC, so the ToUniversalTime call below
        // leaves such a value unchanged. Text carrying an offset is converted to UTC.
        if (DateTime.TryParse(timeString, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out dateTime))
        {
            writer.StartElement(elementName);
            if (setXsiNil)
                writer.WriteAttribute(ResourceStrings.GetString(-1864998866), ResourceStrings.GetString(-1865214211));

            // The UTC value is formatted with the invariant culture and a fixed suffix is
            // appended, so the output does not depend on the machine culture.
            writer.WriteValue($"{dateTime.ToUniversalTime().ToString(ResourceStrings.GetString(-1865225688), CultureInfo.InvariantCulture)}{ResourceStrings.GetString(-1865222501)}");
            writer.EndElement();
        }
    }

    /// <summary>
    /// Adds the extended properties part with a relationship; its content comes from
    /// WriteExtendedPropertiesPart.
    /// </summary>
    private void SaveExtendedProperties()
    {
        this.CreateObjectWithLink(
            ResourceStrings.GetString(-1864993661),
            ResourceStrings.GetString(-1865389325),
            ResourceStrings.GetString(-1865389785),
            ResourceStrings.GetString(-1864998881),
            this.WriteExtendedPropertiesPart,
            true);
    }

    /// <summary>
    /// Writes the built-in properties that map to the extended set, then appends kept original
    /// fragments after StripPropertyMarkup has removed two fixed substrings from each.
    /// </summary>
    private void WriteExtendedProperties(XmlContentWriter writer)
    {
        foreach (KeyValuePair<BuiltInDocumentProperty, string> builtInDocumentProperty in this.GetDocument().DocumentProperties.BuiltIn)
        {
            string xmlPropertyName = DocumentEnumMapper.FormatExtendedDocumentProperty(builtInDocumentProperty.Key);
            // Properties with no extended-set name are skipped; the core part covers them.
            if (xmlPropertyName != null)
                writer.WriteElement(xmlPropertyName, builtInDocumentProperty.Value);
        }

        ResourceRegistry originalDocument = this.GetOriginalDocument();

        if (originalDocument != null)
        {
            foreach (String originalExtendedProperty in originalDocument.GetKeywords())
            {
                writer.WriteRawContent(StripPropertyMarkup(originalExtendedProperty));
            }
        }
    }

    /// <summary>
    /// Removes every occurrence of two fixed strings from the fragment and returns the rest. A
    /// fragment without either string comes back unchanged.
    /// </summary>
    private static string StripPropertyMarkup(string content)
    {
        return content.Replace(ResourceStrings.GetString(-1864998908), string.Empty).Replace(ResourceStrings.GetString(-1864998725), string.Empty);
    }

    /// <summary>
    /// No part and no relationship are created when there are no custom properties.
    /// </summary>
    private void SaveCustomDocumentProperties()
    {
        if (this.GetDocument().DocumentProperties.Custom.Count == 0)
            return;

        this.CreateObjectWithLink(
            ResourceStrings.GetString(-1864993541),
            ResourceStrings.GetString(-1865390056),
            ResourceStrings.GetString(-1865390002),
            ResourceStrings.GetString(-1864998700),
            s =>
            {
                // The writer is disposed by the using block, which ends the part content after the
                // root element is closed.
                XmlContentWriter writer = new XmlContentWriter(s);
                using (writer)
                {
                    writer.StartElement(ResourceStrings.GetString(-1865215338));
                    MarkupHelpers.bnuy(writer, ResourceStrings.GetString(-1865002516));

                    this.WriteDocumentPropertiesCustom(writer);

                    writer.EndElement();
                }
            },
            true);
    }

    /// <summary>
    /// Writes one property element per custom entry, in the dictionary's enumeration order.
    /// </summary>
    private void WriteDocumentPropertiesCustom(XmlContentWriter writer)
    {
        // Ids rise by one per property, so three custom properties get ids 2, 3 and 4.
        Int32 propertyId = 2; // See ECMA-376 Second Edition, Part3 - Section 15.2.12.2 (propertyId).
        foreach (KeyValuePair<String, Object> pair in this.GetDocument().DocumentProperties.Custom)
        {
            writer.StartElement(ResourceStrings.GetString(-1865214453));
            writer.WriteAttribute(ResourceStrings.GetString(-1865214340), ResourceStrings.GetString(-1865214368));
            writer.WriteAttribute(ResourceStrings.GetString(-1865214285), propertyId++);
            writer.WriteAttribute(ResourceStrings.GetString(-1865257806), pair.Key);

            String linkedSource;
            // The link attribute is written only for names that have an entry in LinkedSources.
            if (this.GetDocument().DocumentProperties.Custom.LinkedSources.TryGetValue(pair.Key, out linkedSource))
            {
                writer.WriteAttribute(ResourceStrings.GetString(-1864993584), linkedSource);
            }

            String xmlElementName;
            String xmlElementValue;
            // SerializeValue chooses both the child element name and its text from the value, so
            // the element name can differ from one property to the next.
            DocumentEnumMapper.SerializeValue(pair.Value, out xmlElementName, out xmlElementValue);

            writer.WriteElement(xmlElementName, xmlElementValue);

            writer.EndElement();
        }
    }

    /// <summary>
    /// The relationship list starts with the attachments kept from the original document, or empty
    /// when there is none. The same list is handed to WriteSettings, which may append a template
    /// relationship, and then to AddRelationshipsPart for the settings part.
    /// </summary>
    private void SaveSettingsPart()
    {
        List<FontKey4> relIds = this.GetOriginalDocument() != null
            ? new List<FontKey4>(this.GetOriginalDocument().GetAttachments())
            : new List<FontKey4>();

        this.packageBuilder.AddXmlPart(
            ResourceStrings.GetString(-1865394882),
            ResourceStrings.GetString(-1864993585),
            ResourceStrings.GetString(-1865394605),
            writer =>
            {
                writer.StartElement(ResourceStrings.GetString(-1864996232));
                MarkupHelpers.bnuy(writer, ResourceStrings.GetString(-1864996265));

                this.WriteSettings(writer, relIds);

                writer.EndElement();
            },
            true);

        this.packageBuilder.AddRelationshipsPart(relIds, ResourceStrings.GetString(-1864993585));
    }

    /// <summary>
    /// Writes the settings elements in a fixed order. Several groups are written only when cjzv
    /// returns true, and others depend on cjzu, cjzx, the header state in the write context and
    /// whether note collections exist.
    /// </summary>
    private void WriteSettings(XmlContentWriter writer, List<FontKey4> relIds)
    {
        DocumentModel document = this.GetDocument();

        WriteWriteProtection(writer, document.WriteProtection);

        ViewOptions viewOptions = document.ViewOptions;

        String viewType = DocumentEnumMapper.FormatViewType(viewOptions.ViewType);
        // The view element is left out when the view type has no XML name.
        if (viewType != null)
            writer.WriteElementWithAttribute(ResourceStrings.GetString(-1864998695), ResourceStrings.GetString(-1864992661), viewType);

        writer.WriteElementWithAttribute(ResourceStrings.GetString(-1864998708), ResourceStrings.GetString(-1864997057), viewOptions.Zoom);

        // The same HasHeaderContent check also decides whether SaveBackground writes the
        // background element.
        if (this.packageBuilder.HasHeaderContent())
            writer.WriteEmptyElement(ResourceStrings.GetString(-1864997073));

        if (document.cjzv())
        {
            DocumentSettings settings = document.Settings;
            if (settings.MirrorPageMargins)
                writer.WriteEmptyElement(ResourceStrings.GetString(-1864997120));

            if (settings.ckdm())
                writer.WriteEmptyElement(ResourceStrings.GetString(-1864996998));

            if (settings.ckdo())
                writer.WriteEmptyElement(ResourceStrings.GetString(-1864997027));

            if (settings.ckdq())
                writer.WriteEmptyElement(ResourceStrings.GetString(-1864996934));

            if (settings.ckdi())
                writer.WriteEmptyElement(ResourceStrings.GetString(-1864996985));

            // Needs a new relationship id. bmhb derives it from the ids already in relIds, and the
            // new entry is added to that list so the settings relationships part includes it.
            if (!string.IsNullOrEmpty(settings.AttachedTemplate))
            {
                var attachedTemplateRelId = LengthUnitHelpers.bmhb(relIds);
                writer.WriteElementWithAttribute(ResourceStrings.GetString(-1864996877), ResourceStrings.GetString(-1864994192), attachedTemplateRelId);
                relIds.Add(FontKey4.Create(ResourceStrings.GetString(-1865408081), settings.AttachedTemplate, true, attachedTemplateRelId));

                // Update-styles-on-open is only considered when a template is attached.
                if (settings.UpdateStylesOnOpen)
                    writer.WriteEmptyElement(ResourceStrings.GetString(-1864996886));
            }

            // The mail merge settings are inserted as raw markup produced by the settings object.
            if (settings.ckee())
                writer.WriteRawContent(settings.MailMerge.clna());

            if (settings.TrackRevisions)
                writer.WriteEmptyElement(ResourceStrings.GetString(-1864996921));
        }

        if (document.cjzu())
            WriteDocumentProtection(writer, document.Protection);

        // The default tab stop is always written, after conversion by bnvw.
        writer.WriteTypedAttribute(ResourceStrings.GetString(-1864997328), MarkupHelpers.bnvw(document.Settings.DefaultTabStop));

        if (document.HyphenationOptions.AutoHyphenation)
            writer.WriteEmptyElement(ResourceStrings.GetString(-1864997335));

        // Written only when the value is positive; zero or a negative value writes nothing.
        if (document.HyphenationOptions.cldz > 0)
            writer.WriteTypedAttribute(ResourceStrings.GetString(-1864997375), document.HyphenationOptions.cldz);

        // Written only when the value differs from 18, so a value of exactly 18 produces no
        // element.
        if (document.HyphenationOptions.clea != 18d)
            writer.WriteTypedAttribute(ResourceStrings.GetString(-1864997278), MarkupHelpers.bnvw(document.HyphenationOptions.clea));

        // Written when HyphenateCaps is false, so the true case is the one that adds nothing.
        if (!document.HyphenationOptions.HyphenateCaps)
            writer.WriteEmptyElement(ResourceStrings.GetString(-1864997286));

        // Written as an explicitly started and ended element, with no attributes or children.
        if (this.packageBuilder.HasEvenHeaders())
        {
            writer.StartElement(ResourceStrings.GetString(-1864997185));
            writer.EndElement();
        }

        if (document.cjzv())
        {
            if (document.Settings.BookFoldPrintingReverse)
                writer.WriteEmptyElement(ResourceStrings.GetString(-1864997227));

            if (document.Settings.BookFoldPrinting)
                writer.WriteEmptyElement(ResourceStrings.GetString(-1864997239));

            // Written only when the sheet count is non-zero, with the count as the value
            // attribute.
            if (document.Settings.BookFoldPrintingSheets != 0)
                writer.WriteElementWithAttribute(ResourceStrings.GetString(-1864997239), ResourceStrings.GetString(-1864992661), document.Settings.BookFoldPrintingSheets);

            // Written when ckdg returns false.
            if (!document.Settings.ckdg())
                writer.WriteEmptyElement(ResourceStrings.GetString(-1864997152));

            if (document.Settings.TwoPagesOnOne)
                writer.WriteEmptyElement(ResourceStrings.GetString(-1864997179));
        }

        writer.WriteTypedAttribute(ResourceStrings.GetString(-1864997569), ResourceStrings.GetString(-1864997601));
        // Opens the compatibility block; the flag elements, the setting element and the copied
        // fragments below all go inside it until the EndElement further down.
        writer.StartElement(ResourceStrings.GetString(-1864997621));

        if (document.cjzv())
        {
            DocumentSettings settings = document.Settings;

            if (settings.DoNotExpandShiftReturn)
                writer.WriteEmptyElement(ResourceStrings.GetString(-1864997508));

            if (settings.ckdy())
                writer.WriteEmptyElement(ResourceStrings.GetString(-1864997539));

            if (settings.ckea())
                writer.WriteEmptyElement(ResourceStrings.GetString(-1864997443));

            if (settings.ckdu())
                writer.WriteEmptyElement(ResourceStrings.GetString(-1864997475));

            if (settings.ckdw())
                writer.WriteEmptyElement(ResourceStrings.GetString(-1864997496));

            if (settings.ckec())
                writer.WriteEmptyElement(ResourceStrings.GetString(-1864997409));
        }

        writer.StartElement(ResourceStrings.GetString(-1864997429));

        writer.WriteAttribute(ResourceStrings.GetString(-1864994009), ResourceStrings.GetString(-1865409553));
        writer.WriteAttribute(ResourceStrings.GetString(-1864994657), ResourceStrings.GetString(-1865409587));
        // Uses the document's compatibility mode only when cjzv is true and the mode is positive,
        // and otherwise 14. A mode of 0 writes 14; a mode of 15 writes 15.
        writer.WriteAttribute(ResourceStrings.GetString(-1864992661), document.cjzv() && document.Settings.CompatibilityMode > 0 ? document.Settings.CompatibilityMode : 14);

        writer.EndElement();

        // With no original document a fixed raw fragment is written; otherwise each kept category
        // string is copied verbatim instead.
        if (this.GetOriginalDocument() == null)
        {
            writer.WriteRawContent(ResourceStrings.GetString(-1864997851));
        }
        else
        {
            foreach (String compatibilitySettingName in this.GetOriginalDocument().GetCategories())
            {
                writer.WriteRawContent(compatibilitySettingName);
            }
        }

        writer.EndElement();

        // Document variables are written as name and value attributes, one child per entry, inside
        // a wrapper only created when cjzx is true.
        if (document.cjzx())
        {
            writer.StartElement(ResourceStrings.GetString(-1865000166));

            foreach (KeyValuePair<String, String> docVar in document.Variables)
            {
                writer.StartElement(ResourceStrings.GetString(-1865000182));
                writer.WriteAttribute(ResourceStrings.GetString(-1864994009), docVar.Key);
                writer.WriteAttribute(ResourceStrings.GetString(-1864992661), docVar.Value);
                writer.EndElement();
            }

            writer.EndElement();
        }

        // Same pattern as the compatibility block: a fixed fragment when nothing was loaded, the
        // kept alias strings otherwise.
        if (this.GetOriginalDocument() == null)
        {
            writer.WriteRawContent(ResourceStrings.GetString(-1865000069));
        }
        else
        {
            foreach (String rsid in this.GetOriginalDocument().GetAliases())
            {
                writer.WriteRawContent(rsid);
            }
        }

        if (document.cjzv())
        {
            // Note settings are written only for note kinds whose collection in the write context
            // is non-null, even when it is empty.
            if (packageBuilder.GetFootnotes() != null)
                WriteNoteSettings(writer, document.Settings.Footnote);

            if (packageBuilder.GetEndnotes() != null)
                WriteNoteSettings(writer, document.Settings.Endnote);
        }
    }

    /// <summary>
    /// Nothing is written unless read-only is recommended or a password exists.
    /// </summary>
    private static void WriteWriteProtection(XmlContentWriter writer, WriteProtection writeProtection)
    {
        if (!writeProtection.ReadOnlyRecommended && !writeProtection.HasPassword)
            return;

        writer.StartElement(ResourceStrings.GetString(-1865000599));

        if (writeProtection.ReadOnlyRecommended)
        {
            writer.WriteAttribute(ResourceStrings.GetString(-1865000639), ResourceStrings.GetString(-1865220809));
        }

        if (writeProtection.HasPassword)
        {
            // With no cnos value, the stored key/value pairs from cnou are written as prefixed
            // attributes; otherwise a fixed set of attributes is written, including a count of
            // 100000, followed by the cnos value.
            if (writeProtection.cnos() == null)
            {
                foreach (KeyValuePair<String, String> keyValuePair in writeProtection.cnou())
                {
                    writer.WriteAttribute(String.Concat(ResourceStrings.GetString(-1864991509), keyValuePair.Key), keyValuePair.Value);
                }
            }
            else
            {
                writer.WriteAttribute(ResourceStrings.GetString(-1865000515), ResourceStrings.GetString(-1865409859));
                writer.WriteAttribute(ResourceStrings.GetString(-1865000559), ResourceStrings.GetString(-1865220682));
                writer.WriteAttribute(ResourceStrings.GetString(-1865000457), ResourceStrings.GetString(-1865409895));
                writer.WriteAttribute(ResourceStrings.GetString(-1865000468), ResourceStrings.GetString(-1865409829));
                writer.WriteAttribute(ResourceStrings.GetString(-1865000510), 100000);

                writer.WriteAttribute(ResourceStrings.GetString(-1865000901), writeProtection.cnos());
            }

            // Written whenever a password exists, whichever branch above ran.
            writer.WriteAttribute(ResourceStrings.GetString(-1865000914), writeProtection.cnoq());
        }

        writer.EndElement();
    }

    /// <summary>
    /// Called only when the document's cjzu check is true. The enforcement attribute is always
    /// written, while formatting limits and the restriction type appear only when set.
    /// </summary>
    private static void WriteDocumentProtection(XmlContentWriter writer, DocumentProtection documentProtection)
    {
        writer.StartElement(ResourceStrings.GetString(-1865000943));

        if (documentProtection.LimitFormatting)
        {
            // The attribute appears only when formatting is limited; false is expressed by leaving
            // it out.
            writer.WriteAttribute(ResourceStrings.GetString(-1865000842), true);
        }

        writer.WriteAttribute(ResourceStrings.GetString(-1865000861), documentProtection.EnforceEditingRestriction);

        // NoProtection is left out rather than written as a value.
        if (documentProtection.EditingRestriction != EditingRestrictionType.NoProtection)
            writer.WriteAttribute(ResourceStrings.GetString(-1865000865), DocumentEnumMapper.FormatEditingRestrictionType(documentProtection.EditingRestriction));

        // The cryptographic attributes come from the ckbr object, when it is non-null.
        if (documentProtection.ckbr() != null)
        {
            WriteCryptographicProperties(writer, documentProtection.ckbr());
        }

        writer.EndElement();
    }

    /// <summary>
    /// Each stored key is written with a fixed prefix, and the values are passed through as stored.
    /// </summary>
    private static void WriteCryptographicProperties(XmlContentWriter writer, DocumentProtection.kiy srmParameters)
    {
        foreach (KeyValuePair<string, string> keyValuePair in srmParameters)
        {
            writer.WriteAttribute(String.Concat(ResourceStrings.GetString(-1864991509), keyValuePair.Key), keyValuePair.Value);
        }
    }

    /// <summary>
    /// Items are numbered from 1 in collection order. Each one adds a relationship through the
    /// shared section writer, records its item name against the source in the object relation map,
    /// and writes the raw data bytes. The index is incremented for every item, including those with
    /// a null Id, so numbering has no gaps.
    /// </summary>
    private void SaveCustomXmlParts(SectionWriter2 tasks)
    {
        int customXmlItemIndex = 1;
        foreach (var customXmlPart in this.GetDocument().CustomXmlParts)
        {
            var sourcePart = customXmlPart;

            // Registers the item with the section writer under the same index used for the part
            // names below.
            tasks.AddImageRelationship(customXmlItemIndex);

            var customXmlItemName = string.Concat(ResourceStrings.GetString(-1865000894), customXmlItemIndex.ToString(), ResourceStrings.GetString(-1865388990));
            // Stores the item name and a fixed type string for this source part so other writers
            // can find it through the context.
            this.packageBuilder.GetObjectRelationInfo()[sourcePart] = new Tuple<String, String>(customXmlItemName, ResourceStrings.GetString(-1865392896));

            // The item data is written exactly as stored, with no XML rewriting.
            this.CreateObject(
                customXmlItemName,
                ResourceStrings.GetString(-1865388680),
                s => s.Write(sourcePart.Data, 0, sourcePart.Data.Length),
                true);

            // Only items with an Id get the two extra parts, both named with the same index as the
            // data item.
            if (sourcePart.Id != null)
            {
                this.CreateObject(
                    string.Concat(ResourceStrings.GetString(-1865000772), customXmlItemIndex.ToString(), ResourceStrings.GetString(-1865000816)),
                    ResourceStrings.GetString(-1865388751),
                    s =>
                    {
                        XmlContentWriter writer = new XmlContentWriter(s);
                        using (writer)
                        {
                            writer.StartElement(ResourceStrings.GetString(-1865389553));
                            writer.WriteAttribute(ResourceStrings.GetString(-1865215691), ResourceStrings.GetString(-1865392103));

                            // The extra part's relationship target is built from the same index as
                            // the data item, so item 2 always points at the name built with 2.
                            MarkupHelpers.bnuz(writer, ResourceStrings.GetString(-1864996760), string.Concat(ResourceStrings.GetString(-1865393028), customXmlItemIndex.ToString(), ResourceStrings.GetString(-1865388990)), ResourceStrings.GetString(-1865392699), false);

                            writer.EndElement();
                        }
                    },
                    true);

                this.CreateObject(
                    string.Concat(ResourceStrings.GetString(-1865000832), customXmlItemIndex.ToString(), ResourceStrings.GetString(-1865388990)),
                    ResourceStrings.GetString(-1865392751),
                    s =>
                    {
                        XmlContentWriter writer = new XmlContentWriter(s);
                        using (writer)
                        {
                            writer.StartElement(ResourceStrings.GetString(-1864996771));
                            writer.WriteAttribute(ResourceStrings.GetString(-1864996682), ResourceStrings.GetString(-1864996697));
                            writer.WriteAttribute(ResourceStrings.GetString(-1864996639), sourcePart.Id);

                            // A schema list element is written only when at least one schema URI
                            // exists.
                            if (sourcePart.Schemas.Count > 0)
                            {
                                writer.StartElement(ResourceStrings.GetString(-1864996655));
                                foreach (string schemaUri in sourcePart.Schemas)
                                {
                                    writer.StartElement(ResourceStrings.GetString(-1864996659));
                                    writer.WriteAttribute(ResourceStrings.GetString(-1864995014), schemaUri);
                                    writer.EndElement();
                                }

                                writer.EndElement();
                            }

                            writer.EndElement();
                        }
                    },
                    true);
            }

            customXmlItemIndex++;
        }
    }

    /// <summary>
    /// The content type follows the output format chosen in the save options, through
    /// GetMainSaveTaskContentType.
    /// </summary>
    private void SaveMainDocumentPart(SectionWriter2 tasks)
    {
        this.CreateObjectWithLink(
            ResourceStrings.GetString(-1865000731),
            GetMainSaveTaskContentType(this.packageBuilder.GetSaveOptions().Format),
            ResourceStrings.GetString(-1865393295),
            ResourceStrings.GetString(-1864996760),
            s => this.DoWritePartContent(s, tasks),
            true);
    }

    /// <summary>
    /// The section content is produced by the shared section writer between the body start and end
    /// elements. The background is written before the body start.
    /// </summary>
    private void DoWritePartContent(Stream str, SectionWriter2 tasks)
    {
        using (XmlContentWriter w = DocxWriteContext.CreateXmlWriter(str))
        {
            w.StartElement(ResourceStrings.GetString(-1864995027));
            MarkupHelpers.bnuy(w, ResourceStrings.GetString(-1864995044));

            this.SaveBackground(w, tasks);

            w.StartElement(ResourceStrings.GetString(-1864995671));
            tasks.WriteSections(w);
            w.EndElement();

            w.EndElement();
        }
    }

    /// <summary>
    /// The background element is written only when HasHeaderContent is true. Its colour and pattern
    /// come from the first section, and with no sections only the kept original description can
    /// fill it.
    /// </summary>
    private void SaveBackground(XmlContentWriter writer, SectionWriter2 tasks)
    {
        if (this.packageBuilder.HasHeaderContent())
        {
            writer.StartElement(ResourceStrings.GetString(-1864995766));
            Brush background = this.GetDocument().Sections.Count > 0 ? this.GetDocument().Sections[0].PageSetup.czeh : null;
            // True only when a brush exists and is not empty, so a null brush skips the colour and
            // pattern writing.
            if (background?.IsEmpty == false)
            {
                if (!background.GetPrimaryColor().IsEmpty)
                {
                    writer.WriteAttribute(ResourceStrings.GetString(-1864995673), DocumentEnumMapper.FormatColor(background.GetPrimaryColor()));
                }

                // Only pattern brushes get the nested fill markup; other brush types contribute
                // only their primary colour.
                PatternBrush patternBrush = background as PatternBrush;
                if (patternBrush != null)
                    this.SaveBackgroundPatternFill(tasks, writer, patternBrush);
            }

            // A kept background description is appended as raw markup after any generated
            // attributes and fill.
            if (this.GetOriginalDocument() != null && !string.IsNullOrEmpty(this.GetOriginalDocument().GetDescription()))
                writer.WriteRawContent(this.GetOriginalDocument().GetDescription());

            writer.EndElement();
        }
    }

    /// <summary>
    /// Returns before starting any element when the brush yields no content, so no half-written
    /// fill is left behind.
    /// </summary>
    private void SaveBackgroundPatternFill(SectionWriter2 tasks, XmlContentWriter writer, PatternBrush patternBrush)
    {
        Content foregroundContent = patternBrush.ToContent();
        if (foregroundContent == null)
            return;

        writer.StartElement(ResourceStrings.GetString(-1865000740));

        if (!patternBrush.ForegroundColor.IsEmpty)
            writer.WriteAttribute(ResourceStrings.GetString(-1865411998), DocumentEnumMapper.FormatColor(patternBrush.ForegroundColor));

        writer.StartElement(ResourceStrings.GetString(-1865000759));
        // The relationship id comes from the shared section writer, which is given the brush
        // content and the ckfx result cast to Element.
        writer.WriteAttribute(ResourceStrings.GetString(-1864994192), tasks.GetContentLink(foregroundContent, patternBrush.ckfx() as Element));

        if (!patternBrush.BackgroundColor.IsEmpty)
            writer.WriteAttribute(ResourceStrings.GetString(-1865412014), DocumentEnumMapper.FormatColor(patternBrush.BackgroundColor));

        writer.WriteAttribute(ResourceStrings.GetString(-1865214328), ResourceStrings.GetString(-1865412517));

        writer.EndElement();
        writer.EndElement();
    }

    /// <summary>
    /// Computes the ordinal limit handed to the new SectionWriter2. With cjyg 200 and cjyh 50 the
    /// first value is 20. A negative difference becomes Int32.MaxValue. When cjyi differs from cjyg
    /// * 47 + cjyh * 59 the limit is 20 regardless.
    /// </summary>
    private SectionWriter2 GetSaveTasks()
    {
        DocumentModel document = this.GetDocument();
        int maxOrdinal = document.cjyg - document.cjyh - 130;
        if (maxOrdinal < 0)
            maxOrdinal = Int32.MaxValue;

        if (document.cjyi != document.cjyg * 47 + document.cjyh * 59)
            maxOrdinal = 20;

        return new SectionWriter2(this.packageBuilder, maxOrdinal);
    }

    /// <summary>
    /// Docm, Dotm and Dotx each have their own content type; every other format value, Docx
    /// included, falls to the default.
    /// </summary>
    private static String GetMainSaveTaskContentType(DocxFormat outputFormat)
    {
        switch (outputFormat)
        {
            case DocxFormat.Docm:
                return ResourceStrings.GetString(-1865395091);
            case DocxFormat.Dotm:
                return ResourceStrings.GetString(-1865394983);
            case DocxFormat.Dotx:
                return ResourceStrings.GetString(-1865395040);
            default:
                return ResourceStrings.GetString(-1865396010);
        }
    }

    /// <summary>
    /// Runs only when at least one font in the ogc list reports IsEmbedded. The part is added
    /// first, then relationships are chosen: copied from the matching original part if one exists,
    /// otherwise four built-in resource parts with four fixed relationships.
    /// </summary>
    private void SaveFontTable()
    {
        if (!this.GetDocument().ckaa().ogc().Any(x => x.IsEmbedded()))
            return;

        this.packageBuilder.AddXmlPart(
            ResourceStrings.GetString(-1865401506),
            ResourceStrings.GetString(-1864995918),
            ResourceStrings.GetString(-1865394331),
            this.WriteFontTable,
            true);

        ResourceRegistry originalDocument = this.GetOriginalDocument();
        // Looks for an original part stored under the same key as the font-table part just added.
        ResourceEntry2 originalFontTablePart = originalDocument?.GetItems()?.FirstOrDefault(x => x.GetKey() == ResourceStrings.GetString(-1864995918));

        List<FontKey4> relationships = new List<FontKey4>();
        if (originalFontTablePart != null)
        {
            if (originalFontTablePart.GetChildren() != null)
            {
                foreach (ChildNode originalRelationshipKey in originalFontTablePart.GetChildren())
                {
                    // External relationships keep their stored target string; internal ones use
                    // the key of the target entry.
                    string target = originalRelationshipKey.bobz() ? originalRelationshipKey.boca() : originalRelationshipKey.bocb().GetKey();
                    relationships.Add(FontKey4.Create(originalRelationshipKey.bobx(), target, originalRelationshipKey.bobz(), originalRelationshipKey.bobw()));
                }
            }

            // Tells SaveOriginalParts to skip the original part with this key, since its
            // relationships were copied here.
            this.hasExistingStyles = true;
        }
        else
        {
            // The four parts come from resources embedded in this assembly; SaveResourcePart skips
            // any name already present in the package.
            Assembly assembly = typeof(DocxWriter2).Assembly;

            this.SaveResourcePart(
                ResourceStrings.GetString(-1864999108), null, ResourceStrings.GetString(-1865394897), ResourceReader.aasd(assembly, ResourceStrings.GetString(-1864999140)));

            this.SaveResourcePart(
                ResourceStrings.GetString(-1864999086), null, ResourceStrings.GetString(-1865394605), ResourceReader.aasd(assembly, ResourceStrings.GetString(-1864998992)));

            this.SaveResourcePart(
                ResourceStrings.GetString(-1864998924), null, ResourceStrings.GetString(-1864998945), ResourceReader.aasd(assembly, ResourceStrings.GetString(-1864999414)));

            this.SaveResourcePart(
                ResourceStrings.GetString(-1864999354), null, ResourceStrings.GetString(-1865395400), ResourceReader.aasd(assembly, ResourceStrings.GetString(-1864999261)));

            relationships.Add(
                FontKey4.Create(
                    ResourceStrings.GetString(-1865394849),
                    ResourceStrings.GetString(-1864987253), false, ResourceStrings.GetString(-1864996760)));

            relationships.Add(
                FontKey4.Create(
                    ResourceStrings.GetString(-1865394559),
                    ResourceStrings.GetString(-1864987142), false, ResourceStrings.GetString(-1864998855)));

            relationships.Add(
                FontKey4.Create(
                    ResourceStrings.GetString(-1864999183),
                    ResourceStrings.GetString(-1864999637), false, ResourceStrings.GetString(-1864998881)));

            relationships.Add(
                FontKey4.Create(
                    ResourceStrings.GetString(-1865395371),
                    ResourceStrings.GetString(-1864999675), false, ResourceStrings.GetString(-1864998700)));
        }

        // Relationships for the font-table part, from either branch above.
        this.packageBuilder.AddRelationshipsPart(relationships, ResourceStrings.GetString(-1864995918));
    }

    /// <summary>
    /// Writes one child per font in the ogc list. Non-embedded fonts copy their family and style
    /// fragments raw. Embedded fonts copy the family fragment or build a new element, then add
    /// three nested elements holding the language fragment, or a fixed one, and the encoding.
    /// </summary>
    private void WriteFontTable(XmlContentWriter writer)
    {
        writer.StartElement(ResourceStrings.GetString(-1864999567));
        MarkupHelpers.bnuy(writer, ResourceStrings.GetString(-1864995044));
        {
            writer.StartElement(ResourceStrings.GetString(-1864999576));

            foreach (var font in this.GetDocument().ckaa().ogc())
            {
                writer.StartElement(ResourceStrings.GetString(-1864990874));

                if (!font.IsEmbedded())
                {
                    writer.WriteRawContent(font.GetFontFamily());
                    writer.WriteRawContent(font.GetFontStyle());
                }
                else
                {
                    if (font.GetFontFamily() != null)
                    {
                        writer.WriteRawContent(font.GetFontFamily());
                    }
                    else
                    {
                        writer.StartElement(ResourceStrings.GetString(-1864999609));
                        writer.WriteElementWithAttribute(ResourceStrings.GetString(-1864994009), ResourceStrings.GetString(-1864992661), font.GetFontName());

                        // A new GUID is generated for every embedded font without a family
                        // fragment, so saving the same document twice produces different keys.
                        var fontKey = System.Guid.NewGuid().ToString();
                        writer.WriteElementWithAttribute(ResourceStrings.GetString(-1864999499), ResourceStrings.GetString(-1864992661), String.Concat(ResourceStrings.GetString(-1865225984), fontKey, ResourceStrings.GetString(-1865225910)));

                        writer.WriteRawContent(ResourceStrings.GetString(-1864999496));

                        writer.EndElement();
                    }

                    writer.StartElement(ResourceStrings.GetString(-1864999814));
                    writer.StartElement(ResourceStrings.GetString(-1864991619));
                    writer.StartElement(ResourceStrings.GetString(-1864991662));

                    // A null language falls back to a fixed raw fragment.
                    if (font.GetLanguage() != null)
                    {
                        writer.WriteRawContent(font.GetLanguage());
                    }
                    else
                    {
                        writer.WriteRawContent(ResourceStrings.GetString(-1864999850));
                    }

                    writer.WriteElement(ResourceStrings.GetString(-1864999763), font.GetEncoding());

                    writer.EndElement();
                    writer.EndElement();
                    writer.EndElement();
                }

                writer.EndElement();
            }

            writer.EndElement();
        }

        writer.EndElement();
    }

    /// <summary>
    /// bjmz decides from the document and the chosen format whether a VBA project is written; when
    /// it returns false, nothing is written.
    /// </summary>
    private void SaveVbaProject()
    {
        if (!TaskCounter.bjmz(this.GetDocument(), this.packageBuilder.GetSaveOptions().Format))
            return;

        VbaProject vbaProject = this.GetDocument().cjzi;
        VbaModuleExporter.ExportVbaProject(this.packageBuilder, vbaProject);

        // The relationships come from the document's VbaProject references and are attached to the
        // part named by zre.
        this.packageBuilder.AddRelationshipsPart(this.GetDocument().VbaProject.GetReferences(), PackagePartNames.zre.nsm());
    }

    /// <summary>
    /// No comment parts are written for a document without comments. The id dictionary is shared
    /// between the two parts that follow.
    /// </summary>
    private void SaveCommentContentParts()
    {
        if (this.GetDocument().Comments.Count == 0)
            return;

        Dictionary<Comment, Int32> commentIdsDictionary = new Dictionary<Comment, int>();

        // SaveCommentsPart must run first, because its writer passes the dictionary that
        // SaveCommentsExtendedPart reads back.
        this.SaveCommentsPart(commentIdsDictionary);
        this.SaveCommentsExtendedPart(commentIdsDictionary);
    }

    private void SaveCommentsPart(Dictionary<Comment, int> commentIdsDictionary)
    {
        this.packageBuilder.AddXmlPart(
            ResourceStrings.GetString(-1865390562),
            ResourceStrings.GetString(-1864995952),
            ResourceStrings.GetString(-1865392430),
            writer =>
            {
                writer.StartElement(ResourceStrings.GetString(-1864995684));
                MarkupHelpers.bnuy(writer, ResourceStrings.GetString(-1864995701));

                // One CommentWriter handles all comments. tcp is called after the root element is
                // closed.
                CommentWriter commentsTable = new CommentWriter(this.packageBuilder);

                foreach (Comment comment in this.GetDocument().Comments)
                {
                    // tco receives the shared dictionary along with each comment.
                    commentsTable.tco(writer, comment, commentIdsDictionary);
                }

                writer.EndElement();

                commentsTable.tcp();
            },
            true);
    }

    /// <summary>
    /// For each comment, writes an element with its id, a resolved flag and, when it replies to a
    /// known comment, the parent's id. The last argument passed to AddXmlPart is false here, unlike
    /// the other parts.
    /// </summary>
    private void SaveCommentsExtendedPart(Dictionary<Comment, Int32> commentIdsDictionary)
    {
        this.packageBuilder.AddXmlPart(
            ResourceStrings.GetString(-1864999789),
            ResourceStrings.GetString(-1864995849),
            ResourceStrings.GetString(-1864999739),
            writer =>
            {
                // See MS-DOCX - Section 2.5.14 (comment threading information).
                writer.StartElement(ResourceStrings.GetString(-1864998503));
                MarkupHelpers.bnuy(writer, ResourceStrings.GetString(-1864995701));

                foreach (Comment comment in this.GetDocument().Comments)
                {
                    writer.StartElement(ResourceStrings.GetString(-1864998412));
                    // Uses the dictionary indexer, so a comment without an entry would throw
                    // KeyNotFoundException; ids are formatted with the invariant culture.
                    writer.WriteAttribute(ResourceStrings.GetString(-1864998432), commentIdsDictionary[comment].ToString(ResourceStrings.GetString(-1865158778), CultureInfo.InvariantCulture));
                    writer.WriteAttribute(ResourceStrings.GetString(-1864998433), comment.Resolved ? ResourceStrings.GetString(-1865220809) : ResourceStrings.GetString(-1865221961));

                    int paraParentId;
                    // The parent attribute is written only when ReplyTo is set and that comment
                    // has an id in the dictionary; otherwise it is left out.
                    if (comment.ReplyTo != null && commentIdsDictionary.TryGetValue(comment.ReplyTo, out paraParentId))
                    {
                        writer.WriteAttribute(ResourceStrings.GetString(-1864998464), paraParentId.ToString(ResourceStrings.GetString(-1865158778), CultureInfo.InvariantCulture));
                    }

                    writer.EndElement();
                }

                writer.EndElement();
            }, false);
    }

    /// <summary>
    /// The default customization part is added only when no original part matches the key or the
    /// label checked below.
    /// </summary>
    private void SaveCustomizationPart()
    {
        if (this.GetOriginalDocument() != null)
        {
            if (this.GetOriginalDocument().GetItems()
                .Any(part => part.GetKey() == ResourceStrings.GetString(-1864993686) || part.GetLabel() == ResourceStrings.GetString(-1865395400)))
            {
                return;
            }
        }

        DefaultPartWriter.cfqk(this.packageBuilder);
    }

    /// <summary>
    /// Adds two parts from assembly resources, each with a relationship type; names already present
    /// in the package are skipped.
    /// </summary>
    private void SaveEmbeddedResourceParts()
    {
        Assembly assembly = typeof(DocxWriter2).Assembly;

        this.SaveResourcePart(
            ResourceStrings.GetString(-1865002117), ResourceStrings.GetString(-1865002145), ResourceStrings.GetString(-1864998945), ResourceReader.aasd(assembly, ResourceStrings.GetString(-1864999414)));

        this.SaveResourcePart(
            ResourceStrings.GetString(-1865002163), ResourceStrings.GetString(-1865394008), ResourceStrings.GetString(-1865394138), ResourceReader.aasd(assembly, ResourceStrings.GetString(-1865002080)));
    }

    /// <summary>
    /// The relationship type may be null, as SaveFontTable passes it. A name already in the
    /// context's part set is skipped, so calling this twice with one name writes it once.
    /// </summary>
    private void SaveResourcePart(
        String partName,
        string relationshipType,
        string contentMediaType,
        Byte[] resourcePart)
    {
        if (this.GetContext().cvee().Contains(partName))
            return;

        this.packageBuilder.AddPart(
            relationshipType,
            partName,
            contentMediaType,
            s =>
            {
                // The resource bytes are wrapped in a MemoryStream and copied into the part stream
                // by apln.
                using (MemoryStream source = new MemoryStream(resourcePart))
                {
                    DocumentPartCopier.apln(source, s);
                }
            },
            true,
            true);
    }

    /// <summary>
    /// Copies every kept original part through SavePart. One fixed key is always skipped, and the
    /// font-table key is skipped when SaveFontTable already reused it.
    /// </summary>
    private void SaveOriginalParts()
    {
        if (this.GetOriginalDocument() != null)
        {
            foreach (ResourceEntry2 originalRelationshipKey in this.GetOriginalDocument().GetItems())
            {
                if (originalRelationshipKey.GetKey() == ResourceStrings.GetString(-1865001999)
                    || (this.hasExistingStyles && originalRelationshipKey.GetKey() == ResourceStrings.GetString(-1864995918)))
                {
                    continue;
                }

                this.SavePart(originalRelationshipKey);
            }
        }
    }

    /// <summary>
    /// Creates the package part for an original entry and then its relationships, recursing into
    /// internal targets. The entry is cached before its relationships are walked, so an entry
    /// reached again, even through a cycle, returns the same part and is not written twice.
    /// </summary>
    private ResourceEntry SavePart(ResourceEntry2 partRelationshipKey)
    {
        ResourceEntry part;
        if (this.partCache == null)
            this.partCache = new Dictionary<ResourceEntry2, ResourceEntry>();

        if (!this.partCache.TryGetValue(partRelationshipKey, out part))
        {
            // May change the entry's key before the part is created, so the part is stored under
            // the new name.
            this.EnsurePartUriHasNotDuplicated(partRelationshipKey);

            // Create part.
            this.partCache.Add(
                partRelationshipKey,
                part = this.packageBuilder.GetDocumentPackage().CreateObject(
                    partRelationshipKey.GetKey(),
                    partRelationshipKey.GetLabel(),
                    s => s.Write(partRelationshipKey.GetPayload(), 0, partRelationshipKey.GetPayload().Length),
                    partRelationshipKey.GetCompressed()));

            // Relations for part.
            if (partRelationshipKey.GetChildren() != null)
            {
                foreach (ChildNode originalRelationshipKey in partRelationshipKey.GetChildren())
                {
                    // External relationships keep their target string; internal ones point at the
                    // part returned by the recursive SavePart.
                    if (originalRelationshipKey.bobz())
                    {
                        part.brdl().aycb(
                            originalRelationshipKey.bobw(),
                            originalRelationshipKey.bobx(),
                            originalRelationshipKey.boca());
                    }
                    else
                    {
                        part.brdl().aycb(
                            originalRelationshipKey.bobw(),
                            originalRelationshipKey.bobx(),
                            this.SavePart(originalRelationshipKey.bocb()));
                    }
                }
            }
        }

        return part;
    }

    /// <summary>
    /// behm splits the key into a base name, a numeric index and an extension. Only keys whose
    /// index is positive are renamed. For example, with base P, index 2 and extension E, while the
    /// key is taken the next tries are P3E, then P4E, and so on.
    /// </summary>
    private void EnsurePartUriHasNotDuplicated(ResourceEntry2 partRelationshipKey)
    {
        String partName;
        Int32 newPartNameIndex;
        String partExtension;
        FontNameResolver2.behm(partRelationshipKey.GetKey(), out partName, out newPartNameIndex, out partExtension);

        if (newPartNameIndex > 0)
        {
            while (this.GetContext().cvee().Contains(partRelationshipKey.GetKey()))
            {
                partRelationshipKey.ChangeKey(partName + (++newPartNameIndex) + partExtension);
            }
        }
    }

    /// <summary>
    /// Picks the name strings and collection for the note kind, registers a relationship through
    /// the shared section writer, then writes each note in collection order. Any kind other than
    /// footnote or endnote throws ArgumentException.
    /// </summary>
    private void SaveNoteContentParts(NoteType noteType, SectionWriter2 tasks)
    {
        IEnumerable<KeyValuePair<int, Note>> notes;
        string noteRelId, noteIdPrefix, noteCounterPrefix, documentOriginalRelKey;

        switch (noteType)
        {
            case NoteType.Footnote:
                noteRelId = ResourceStrings.GetString(-1864996071);
                documentOriginalRelKey = ResourceStrings.GetString(-1865395645);
                noteIdPrefix = ResourceStrings.GetString(-1865395472);
                noteCounterPrefix = ResourceStrings.GetString(-1865399201);
                notes = this.packageBuilder.GetFootnotes();
                break;
            case NoteType.Endnote:
                noteRelId = ResourceStrings.GetString(-1864995969);
                documentOriginalRelKey = ResourceStrings.GetString(-1865393044);
                noteIdPrefix = ResourceStrings.GetString(-1865392998);
                noteCounterPrefix = ResourceStrings.GetString(-1865398935);
                notes = this.packageBuilder.GetEndnotes();
                break;
            default:
                throw new ArgumentException(ResourceStrings.GetString(-1864996010), ResourceStrings.GetString(-1865002026));
        }

        // Root element name base; the same prefix plus a suffix is also handed to NoteElement.
        string elementPrefix = noteCounterPrefix + ResourceStrings.GetString(-1865225688);

        // The id returned here is the relationship id used when the part is created below.
        var noteId = tasks.AddRelationship(
            noteRelId.Replace(ResourceStrings.GetString(-1864990614), String.Empty),
            noteIdPrefix,
            noteCounterPrefix + ResourceStrings.GetString(-1865392058));

        NoteElement noteElement = new NoteElement(
            this.packageBuilder,
            noteType,
            elementPrefix + ResourceStrings.GetString(-1865388990),
            noteCounterPrefix);

        this.CreateObjectWithLink(
            noteRelId,
            documentOriginalRelKey,
            noteIdPrefix,
            noteId,
            (Stream destination) =>
            {
                // Each note is written with its key as the note id, inside a root whose name
                // combines a fixed prefix and elementPrefix.
                XmlContentWriter writer = DocxWriteContext.CreateXmlWriter(destination);
                using (writer)
                {
                    writer.StartElement(ResourceStrings.GetString(-1864991509) + elementPrefix);
                    MarkupHelpers.bnuy(writer, ResourceStrings.GetString(-1864995044));

                    foreach (KeyValuePair<Int32, Note> note in notes)
                    {
                        noteElement.WriteNote(writer, note.Value, note.Key);
                    }

                    writer.EndElement();
                }

                // Runs after the XML writer has been disposed, as the last step of the part
                // callback.
                noteElement.WriteNoteBody();
            },
            true);
    }

    /// <summary>
    /// Writes the footnote or endnote properties element.
    /// </summary>
    public static void WriteNoteSettings(XmlContentWriter writer, NoteSettings noteSettings)
    {
        // clux decides both the element name used here and which defaults apply below.
        var propertiesName = noteSettings.clux() == NoteType.Footnote
            ? ResourceStrings.GetString(-1865002037)
            : ResourceStrings.GetString(-1865002021);

        writer.StartElement(propertiesName + ResourceStrings.GetString(-1865002438));

        if (noteSettings.clux() == NoteType.Footnote)
        {
            if (noteSettings.Location != NoteLocation.BottomOfPage)
                writer.WriteElementWithAttribute(ResourceStrings.GetString(-1865002463), ResourceStrings.GetString(-1864992661), DocumentEnumMapper.FormatNoteLocation(noteSettings.Location));

            if (noteSettings.NumberStyle != NumberStyle.Arabic)
                writer.WriteElementWithAttribute(ResourceStrings.GetString(-1865002475), ResourceStrings.GetString(-1864992661), NumberingWriter.GetNumberFormatName(noteSettings.NumberStyle));
        }
        else
        {
            if (noteSettings.Location != NoteLocation.EndOfDocument)
                writer.WriteElementWithAttribute(ResourceStrings.GetString(-1865002463), ResourceStrings.GetString(-1864992661), DocumentEnumMapper.FormatNoteLocation(noteSettings.Location));

            if (noteSettings.NumberStyle != NumberStyle.LowerRoman)
                writer.WriteElementWithAttribute(ResourceStrings.GetString(-1865002475), ResourceStrings.GetString(-1864992661), NumberingWriter.GetNumberFormatName(noteSettings.NumberStyle));
        }

        if (noteSettings.Numbering != NoteNumbering.Continuous)
            writer.WriteElementWithAttribute(ResourceStrings.GetString(-1865002490), ResourceStrings.GetString(-1864992661), DocumentEnumMapper.FormatNoteNumbering(noteSettings.Numbering));

        // A start number of 1 is the default and is omitted; any other value, including 0, is
        // written.
        if (noteSettings.StartAt != 1)
            writer.WriteElementWithAttribute(ResourceStrings.GetString(-1865002381), ResourceStrings.GetString(-1864992661), noteSettings.StartAt);

        if (noteSettings.czee != null)
        {
            // For example, czee entries 0 with second item false and 1 with second item true write
            // one child, with id 0.
            foreach (int noteId in noteSettings.czee
                .Where(x => !x.Value.Item2).Select(x => x.Key))
            {
                writer.WriteElementWithAttribute(propertiesName, ResourceStrings.GetString(-1864992701), noteId);
            }
        }

        writer.EndElement();
    }

    /// <summary>
    /// Wraps WriteDocumentProperties in the root element for the core properties part; the using
    /// block disposes the writer.
    /// </summary>
    private void WriteDocumentPropertiesPart(Stream s)
    {
        XmlContentWriter writer = new XmlContentWriter(s);
        using (writer)
        {
            writer.StartElement(ResourceStrings.GetString(-1865002398));
            MarkupHelpers.bnuy(writer, ResourceStrings.GetString(-1865002406));

            this.WriteDocumentProperties(writer);

            writer.EndElement();
        }
    }

    /// <summary>
    /// Uses the same root element name as the custom properties part, with a different value passed
    /// to bnuy, and fills it through WriteExtendedProperties.
    /// </summary>
    private void WriteExtendedPropertiesPart(Stream s)
    {
        XmlContentWriter writer = new XmlContentWriter(s);
        using (writer)
        {
            writer.StartElement(ResourceStrings.GetString(-1865215338));
            MarkupHelpers.bnuy(writer, ResourceStrings.GetString(-1865002643));

            this.WriteExtendedProperties(writer);

            writer.EndElement();
        }
    }
}
