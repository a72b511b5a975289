/*
 * Saves a document model as a Word package (Docx, Docm, Dotx or Dotm). It writes each part in a
 * fixed order: the property parts, custom XML, the main document, notes, settings, the glossary,
 * VBA, comments, styles, numbering, a default part, parts copied from a source package, and
 * embedded resources. After that it completes the manifest and adds digital signatures. Every part
 * goes through the shared PackageBuilder. The PackageManifest collects relationships and renders
 * the body. The usesSourcePackage flag and the part cache carry state between steps. Because of
 * this, the order of calls in WritePackage matters.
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
/// A writer instance serves one save. The constructor fixes the document, and WritePackage is the
/// single entry point that runs every step.
/// </summary>
internal sealed class DocxPackageWriter : DocxWriterBase
{
	/// <summary>
	/// Every part writer in this class gets the document, save options, source package and note
	/// collections through this builder, so they all see the same prepared document.
	/// </summary>
	private readonly PackageBuilder partBuilder;
	/// <summary>
	/// Created on first use by WriteSourcePart. It maps each source part to its written copy, so a
	/// part reached from several references is written once.
	/// </summary>
	private Dictionary<ExternalPart, WrittenPart> partCache;
	/// <summary>
	/// Set by WriteGlossaryDocument when it reuses the source glossary part's relationships.
	/// WriteSourceParts reads it to skip copying that part again, so the glossary must be written
	/// before the source parts.
	/// </summary>
	private bool usesSourcePackage;
	private readonly IProgressTracker progressTracker;

	public DocxPackageWriter(PackageContext context, DocumentModel document, DocxSaveOptions saveOptions, IProgressTracker progressTracker) : base(context)
	{
		// Preparation changes the model, so it runs on a deep clone. The builder is then created
		// from the clone, and every later read through the Document property sees the prepared
		// copy rather than the caller's object.
		if (DocumentUtils.RequiresPreparation(document))
		{
			// Clone the document model to not modify the original.
			document = document.Clone(true);
			DocumentUtils.Prepare(document);
		}

		this.progressTracker = progressTracker;
		// Adds one progress task per paragraph of the document that will actually be written,
		// before any part is produced, so progress reports know their total up front.
		ProgressTracker.IncrementTotalTasks(document.GetChildElements(true, ElementType.Paragraph).Count());
		partBuilder = new PackageBuilder(this, saveOptions, document, progressTracker);
	}

	#region Properties

	private DocumentModel Document
	{
		get { return partBuilder.GetDocument(); }
	}

	private PackageRelations SourcePackage
	{
		get { return partBuilder.GetSourcePackage(); }
	}

	private IProgressTracker ProgressTracker
	{
		get { return progressTracker; }
	}

	#endregion

	#region Methods

	/// <summary>
	/// The manifest is created after the property parts but before custom XML and the main
	/// document, because those register into it. Styles and numbering follow every part that holds
	/// content. Source parts are copied after the generated parts, and embedded resources come
	/// after them. Completion comes before signing.
	/// </summary>
	public override void WritePackage()
	{
		WriteCoreProperties();
		WriteCustomProperties();
		WriteAppProperties();

		PackageManifest manifest = CreateManifest();

		WriteCustomXmlParts(manifest);
		WriteMainDocument(manifest);

		// A null collection and an empty collection are treated alike: no note part is written for
		// either.
		if (partBuilder.GetFootnotes() != null && partBuilder.GetFootnotes().Count > 0)
			WriteNotes(NoteType.Footnote, manifest);
		if (partBuilder.GetEndnotes() != null && partBuilder.GetEndnotes().Count > 0)
			WriteNotes(NoteType.Endnote, manifest);

		WriteSettings();
		WriteGlossaryDocument();
		WriteVbaProject();
		WriteComments();

		StylesPartWriter.Write(partBuilder);
		NumberingPartWriter.Write(partBuilder);

		WriteDefaultPartIfMissing();
		WriteSourceParts();
		WriteEmbeddedResources();

		manifest.Complete();

		// Signatures are written only when the save options list at least one, after the manifest
		// has been completed.
		if (partBuilder.GetSaveOptions().DigitalSignatures.Count > 0)
			WriteDigitalSignatures();
	}

	#region WriteDocumentProperties

	/// <summary>
	/// Adds the core-properties part with its package relationship. The XML is produced by
	/// WriteCorePropertiesPart when the stream is supplied.
	/// </summary>
	private void WriteCoreProperties()
	{
		WritePart(StringResources.GetString(1436305610), StringResources.GetString(1436175243), StringResources.GetString(1436175178), StringResources.GetString(1436304823), new Action<Stream>(WriteCorePropertiesPart), true);
	}

	/// <summary>
	/// Only built-in properties that have a core-property name land here; the rest are picked up by
	/// WriteAppPropertyElements through the other name lookup. Elements kept from a source package
	/// are appended raw after the modelled ones.
	/// </summary>
	private void WriteCorePropertyElements(XmlOutput output)
	{
		foreach (KeyValuePair<BuiltInDocumentProperty, string> kvp in Document.DocumentProperties.BuiltIn)
		{
			string documentPropertyName = EnumNames.GetCorePropertyName(kvp.Key);
			if (documentPropertyName == null)
				continue;

			switch (kvp.Key)
			{
				// Creation and last-saved dates get a type attribute. The last-printed date is
				// written through the same path but without that attribute.
				case BuiltInDocumentProperty.DateCreated:
				case BuiltInDocumentProperty.DateLastSaved:
					WriteDateProperty(output, documentPropertyName, kvp.Value, true);
					break;
				case BuiltInDocumentProperty.DateLastPrinted:
					WriteDateProperty(output, documentPropertyName, kvp.Value, false);
					break;
				default:
					output.WriteElement<string>(documentPropertyName, kvp.Value);
					break;
			}
		}

		PackageRelations sourcePackage = SourcePackage;
		if (sourcePackage != null)
		{
			foreach (string element in sourcePackage.GetCorePropertyElements())
			{
				output.WriteRaw(element);
			}
		}
	}

	/// <summary>
	/// If the stored value does not parse, the element is left out entirely rather than written
	/// empty. A parsed value is read as universal time, normalised to UTC, formatted with a fixed
	/// invariant-culture pattern, and a fixed suffix is appended.
	/// </summary>
	private static void WriteDateProperty(XmlOutput output, string documentPropertyName, string documentPropertyValue, bool writeType)
	{
		DateTime documentPropertyDateValue;
		if (!DateTime.TryParse(documentPropertyValue, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out documentPropertyDateValue))
			return;

		output.WriteStartElement(documentPropertyName);

		if (writeType)
			output.WriteAttribute<string>(StringResources.GetString(1436304716), StringResources.GetString(1436103752));

		output.WriteValue<string>(documentPropertyDateValue.ToUniversalTime().ToString(StringResources.GetString(1436076240), CultureInfo.InvariantCulture) + StringResources.GetString(1436079203));

		output.WriteEndElement();
	}

	/// <summary>
	/// Adds the extended (application) properties part in the same way as the core part, rendered
	/// by WriteAppPropertiesPart.
	/// </summary>
	private void WriteAppProperties()
	{
		WritePart(StringResources.GetString(1436305617), StringResources.GetString(1436174414), StringResources.GetString(1436174338), StringResources.GetString(1436304733), new Action<Stream>(WriteAppPropertiesPart), true);
	}

	/// <summary>
	/// Built-in properties without an application-property name are skipped. Raw elements from a
	/// source package pass through CleanAppPropertyXml before being appended.
	/// </summary>
	private void WriteAppPropertyElements(XmlOutput output)
	{
		foreach (KeyValuePair<BuiltInDocumentProperty, string> kvp in Document.DocumentProperties.BuiltIn)
		{
			string documentPropertyName = EnumNames.GetAppPropertyName(kvp.Key);
			if (documentPropertyName != null)
				output.WriteElement<string>(documentPropertyName, kvp.Value);
		}

		PackageRelations sourcePackage = SourcePackage;
		if (sourcePackage != null)
		{
			foreach (string element in sourcePackage.GetAppPropertyElements())
			{
				output.WriteRaw(CleanAppPropertyXml(element));
			}
		}
	}

	/// <summary>
	/// Removes every occurrence of two fixed substrings from a raw element before it is re-emitted.
	/// Any other text is left unchanged.
	/// </summary>
	private static string CleanAppPropertyXml(string xml)
	{
		return xml.Replace(StringResources.GetString(1436304722), string.Empty).Replace(StringResources.GetString(1436304697), string.Empty);
	}

	/// <summary>
	/// No custom-properties part or relationship is created when the document has no custom
	/// properties.
	/// </summary>
	private void WriteCustomProperties()
	{
		if (Document.DocumentProperties.Custom.Count == 0)
			return;

		WritePart(StringResources.GetString(1436305657), StringResources.GetString(1436175139), StringResources.GetString(1436175097), StringResources.GetString(1436304514), new Action<Stream>(WriteCustomPropertiesPart), true);
	}

	/// <summary>
	/// Ids are assigned in enumeration order starting at 2; for example, three custom properties
	/// get ids 2, 3 and 4.
	/// </summary>
	private void WriteCustomPropertyElements(XmlOutput output)
	{
		int customProperty = 2; // custom property id starts from 2

		foreach (KeyValuePair<string, object> kvp in Document.DocumentProperties.Custom)
		{
			output.WriteStartElement(StringResources.GetString(1436103990));

			output.WriteAttribute<string>(StringResources.GetString(1436103879), StringResources.GetString(1436103899));
			output.WriteAttribute<int>(StringResources.GetString(1436103822), customProperty++);
			output.WriteAttribute<string>(StringResources.GetString(1436044874), kvp.Key);

			string linkedSource;
			// The linked-source attribute is written only for properties that have an entry in
			// LinkedSources.
			if (Document.DocumentProperties.Custom.LinkedSources.TryGetValue(kvp.Key, out linkedSource))
				output.WriteAttribute<string>(StringResources.GetString(1436305566), linkedSource);

			string customDocumentPropertyType;
			string serialized;
			// The child element name is chosen from the value's type, and its text is the
			// serialised value; both come back through the out parameters.
			EnumNames.SerializeCustomProperty(kvp.Value, out customDocumentPropertyType, out serialized);
			output.WriteElement<string>(customDocumentPropertyType, serialized);

			output.WriteEndElement();
		}
	}

	/// <summary>
	/// The XmlOutput is disposed when the part body is done. This shape (root element, namespace
	/// set, elements) is repeated by the two part writers below.
	/// </summary>
	private void WriteCorePropertiesPart(Stream stream)
	{
		using (XmlOutput output = new XmlOutput(stream))
		{
			output.WriteStartElement(StringResources.GetString(1436316528));
			XmlHelper.WriteNamespaces(output, StringResources.GetString(1436316440));
			WriteCorePropertyElements(output);
			output.WriteEndElement();
		}
	}

	private void WriteAppPropertiesPart(Stream stream)
	{
		using (XmlOutput output = new XmlOutput(stream))
		{
			output.WriteStartElement(StringResources.GetString(1436102801));
			XmlHelper.WriteNamespaces(output, StringResources.GetString(1436316171));
			WriteAppPropertyElements(output);
			output.WriteEndElement();
		}
	}

	private void WriteCustomPropertiesPart(Stream stream)
	{
		using (XmlOutput output = new XmlOutput(stream))
		{
			// Uses the same root element name as the application-properties part, but writes a
			// different namespace set.
			output.WriteStartElement(StringResources.GetString(1436102801));
			XmlHelper.WriteNamespaces(output, StringResources.GetString(1436317066));
			WriteCustomPropertyElements(output);
			output.WriteEndElement();
		}
	}

	#endregion

	#region WriteSettings

	/// <summary>
	/// Starts from the source package's settings relationships so they are kept. The same list is
	/// passed to WriteSettingsElements, which may append the attached-template relationship, and it
	/// is then set as the settings part's relationships.
	/// </summary>
	private void WriteSettings()
	{
		List<RelationshipEntry> relationships = SourcePackage != null ? new List<RelationshipEntry>(SourcePackage.GetSettingsRelationships()) : new List<RelationshipEntry>();

		partBuilder.AddXmlPart(StringResources.GetString(1436185609), StringResources.GetString(1436305581), StringResources.GetString(1436185838), (XmlOutput output) =>
		{
			output.WriteStartElement(StringResources.GetString(1436306294));
			XmlHelper.WriteNamespaces(output, StringResources.GetString(1436306181));
			WriteSettingsElements(output, relationships);
			output.WriteEndElement();
		}, true);

		partBuilder.SetPartRelationships(relationships, StringResources.GetString(1436305581));
	}

	/// <summary>
	/// Elements are emitted in a fixed sequence. HasCustomSettings is tested in several separate
	/// blocks so that each group of optional elements lands at its position between the
	/// unconditional ones.
	/// </summary>
	private void WriteSettingsElements(XmlOutput settings, List<RelationshipEntry> relationships)
	{
		DocumentModel document = Document;

		WriteWriteProtection(settings, document.WriteProtection);

		ViewOptions viewOptions = document.ViewOptions;
		string view = EnumNames.GetViewName(viewOptions.ViewType);
		if (view != null)
			settings.WriteElement<string>(StringResources.GetString(1436304535), StringResources.GetString(1436310793), view);
		// Zoom is written on every save, whereas the view element is written only when the view
		// type has a name.
		settings.WriteElement<int>(StringResources.GetString(1436304554), StringResources.GetString(1436304573), viewOptions.Zoom);

		if (partBuilder.HasBackground())
			settings.WriteElement(StringResources.GetString(1436304461));

		if (document.HasCustomSettings())
		{
			DocumentSettings documentSettings = document.Settings;

			if (documentSettings.MirrorPageMargins)
				settings.WriteElement(StringResources.GetString(1436304494));
			if (documentSettings.IsLinkHeadersEnabled())
				settings.WriteElement(StringResources.GetString(1436304504));
			if (documentSettings.IsHeaderIgnoredOnFirstPage())
				settings.WriteElement(StringResources.GetString(1436304411));
			if (documentSettings.IsFooterIgnoredOnFirstPage())
				settings.WriteElement(StringResources.GetString(1436304440));
			if (documentSettings.IsEvenAndOddHeadersEnabled())
				settings.WriteElement(StringResources.GetString(1436305365));

			if (!string.IsNullOrEmpty(documentSettings.AttachedTemplate))
			{
				// The id is generated against the list that already holds the copied source
				// relationships, so the template relationship gets its own id. The entry is marked
				// external.
				string id = TemplateHelper.GetNewRelationshipId(relationships);
				settings.WriteElement<string>(StringResources.GetString(1436305377), StringResources.GetString(1436308350), id);
				relationships.Add(RelationshipEntry.Create(StringResources.GetString(1436156826), documentSettings.AttachedTemplate, true, id));

				// The update-styles flag is written only together with an attached template.
				if (documentSettings.UpdateStylesOnOpen)
					settings.WriteElement(StringResources.GetString(1436305288));
			}

			if (documentSettings.IsMailMergeActive())
				settings.WriteRaw(documentSettings.MailMerge.GetXml());

			if (documentSettings.TrackRevisions)
				settings.WriteElement(StringResources.GetString(1436305301));
		}

		if (document.HasProtection())
			WriteDocumentProtection(settings, document.Protection);

		// The default tab stop is always written, converted to twips.
		settings.WriteValElement<int>(StringResources.GetString(1436305342), XmlHelper.ToTwips(document.Settings.DefaultTabStop));

		HyphenationOptions hyphenationOptions = document.HyphenationOptions;

		if (hyphenationOptions.AutoHyphenation)
			settings.WriteElement(StringResources.GetString(1436305223));

		// A value of 0 leaves the limit out.
		if (hyphenationOptions.MaxConsecutiveHyphens > 0)
			settings.WriteValElement<int>(StringResources.GetString(1436305263), hyphenationOptions.MaxConsecutiveHyphens);

		// The zone is compared before conversion; any value other than 18 is written in twips.
		if (hyphenationOptions.Zone != 18d)
			settings.WriteValElement<int>(StringResources.GetString(1436305264), XmlHelper.ToTwips(hyphenationOptions.Zone));

		if (!hyphenationOptions.HyphenateCaps)
			settings.WriteElement(StringResources.GetString(1436305176));

		if (partBuilder.HasShapeDefaults())
		{
			settings.WriteStartElement(StringResources.GetString(1436305213));
			settings.WriteEndElement();
		}

		if (document.HasCustomSettings())
		{
			DocumentSettings documentSettings = document.Settings;

			if (documentSettings.BookFoldPrintingReverse)
				settings.WriteElement(StringResources.GetString(1436305091));
			if (documentSettings.BookFoldPrinting)
				settings.WriteElement(StringResources.GetString(1436305127));
			if (documentSettings.BookFoldPrintingSheets != 0)
				settings.WriteElement<int>(StringResources.GetString(1436305127), StringResources.GetString(1436310793), documentSettings.BookFoldPrintingSheets);
			if (!documentSettings.HasDefaultPrintSettings())
				settings.WriteElement(StringResources.GetString(1436305038));
			if (documentSettings.TwoPagesOnOne)
				settings.WriteElement(StringResources.GetString(1436305043));
		}

		// A fixed value element that does not depend on the document.
		settings.WriteValElement<string>(StringResources.GetString(1436305085), StringResources.GetString(1436304989));

		// This container stays open until the raw source or default fragment has been written
		// below. It holds the compatibility flags and the compatibility-setting element.
		settings.WriteStartElement(StringResources.GetString(1436305001));

		if (document.HasCustomSettings())
		{
			DocumentSettings documentSettings = document.Settings;

			if (documentSettings.DoNotExpandShiftReturn)
				settings.WriteElement(StringResources.GetString(1436305018));
			if (documentSettings.IsLineWrapLikeWord6Enabled())
				settings.WriteElement(StringResources.GetString(1436304923));
			if (documentSettings.IsWrapTrailingSpacesEnabled())
				settings.WriteElement(StringResources.GetString(1436304955));
			if (documentSettings.IsOldFootnoteLayoutEnabled())
				settings.WriteElement(StringResources.GetString(1436318171));
			if (documentSettings.IsOldEndnoteLayoutEnabled())
				settings.WriteElement(StringResources.GetString(1436318182));
			if (documentSettings.IsOldFootnoteSeparatorLayoutEnabled())
				settings.WriteElement(StringResources.GetString(1436318109));
		}

		settings.WriteStartElement(StringResources.GetString(1436318121));
		settings.WriteAttribute<string>(StringResources.GetString(1436307637), StringResources.GetString(1436170586));
		settings.WriteAttribute<string>(StringResources.GetString(1436308701), StringResources.GetString(1436170616));
		// A positive custom mode is written as is; otherwise 14 is written. For example, mode 0
		// gives 14 and mode 15 gives 15.
		settings.WriteAttribute<int>(StringResources.GetString(1436310793), document.HasCustomSettings() && document.Settings.CompatibilityMode > 0 ? document.Settings.CompatibilityMode : 14);
		settings.WriteEndElement();

		// Without a source package a fixed fragment is written. With one, the stored elements are
		// replayed verbatim so settings the model does not cover survive the save.
		if (SourcePackage == null)
		{
			settings.WriteRaw(StringResources.GetString(1436318131));
		}
		else
		{
			foreach (string innerXml in SourcePackage.GetSettingsElements())
			{
				settings.WriteRaw(innerXml);
			}
		}

		settings.WriteEndElement();

		// Each variable becomes one child element whose name and value attributes come from the
		// key/value pair, in dictionary order.
		if (document.HasVariables())
		{
			settings.WriteStartElement(StringResources.GetString(1436317784));

			foreach (KeyValuePair<string, string> variable in document.Variables)
			{
				settings.WriteStartElement(StringResources.GetString(1436317800));

				settings.WriteAttribute<string>(StringResources.GetString(1436307637), variable.Key);
				settings.WriteAttribute<string>(StringResources.GetString(1436310793), variable.Value);

				settings.WriteEndElement();
			}

			settings.WriteEndElement();
		}

		// Trailing settings follow the same rule: a fixed fragment for new documents, the stored
		// elements when a source package exists.
		if (SourcePackage == null)
		{
			settings.WriteRaw(StringResources.GetString(1436317817));
		}
		else
		{
			foreach (string innerXml in SourcePackage.GetTrailingSettingsElements())
			{
				settings.WriteRaw(innerXml);
			}
		}

		// Note settings are written whenever the builder has a note collection, even an empty one,
		// and custom settings exist.
		if (document.HasCustomSettings())
		{
			if (partBuilder.GetFootnotes() != null)
				WriteNoteSettings(settings, document.Settings.Footnote);

			if (partBuilder.GetEndnotes() != null)
				WriteNoteSettings(settings, document.Settings.Endnote);
		}
	}

	/// <summary>
	/// No element is written unless read-only is recommended or a password is set.
	/// </summary>
	private static void WriteWriteProtection(XmlOutput settings, WriteProtection writeProtection)
	{
		if (!writeProtection.ReadOnlyRecommended && !writeProtection.HasPassword)
			return;

		settings.WriteStartElement(StringResources.GetString(1436318215));

		if (writeProtection.ReadOnlyRecommended)
			settings.WriteAttribute<string>(StringResources.GetString(1436318255), StringResources.GetString(1436082127));

		if (writeProtection.HasPassword)
		{
			// Without a salt, the stored legacy hash attributes are written, each with a fixed
			// prefix added to its key.
			if (writeProtection.GetSalt() == null)
			{
				foreach (KeyValuePair<string, string> kvp in (Dictionary<string, string>)writeProtection.GetLegacyHashAttributes())
				{
					settings.WriteAttribute<string>(StringResources.GetString(1436307593) + kvp.Key, kvp.Value);
				}
			}
			else
			{
				// With a salt, a fixed set of algorithm attributes is written, along with the
				// fixed count 100000 and the stored salt.
				settings.WriteAttribute<string>(StringResources.GetString(1436318267), StringResources.GetString(1436170376));
				settings.WriteAttribute<string>(StringResources.GetString(1436319199), StringResources.GetString(1436081998));
				settings.WriteAttribute<string>(StringResources.GetString(1436319205), StringResources.GetString(1436170404));
				settings.WriteAttribute<string>(StringResources.GetString(1436319114), StringResources.GetString(1436170342));
				settings.WriteAttribute<int>(StringResources.GetString(1436319120), 100000);
				settings.WriteAttribute<string>(StringResources.GetString(1436319161), writeProtection.GetSalt());
			}

			// The hash value is written in both the salted and the legacy case.
			settings.WriteAttribute<string>(StringResources.GetString(1436319052), writeProtection.GetPasswordHash());
		}

		settings.WriteEndElement();
	}

	/// <summary>
	/// The enforcement attribute is always written. The formatting limit appears only when set, the
	/// restriction type only when it is not None, and the hash attributes only when present.
	/// </summary>
	private static void WriteDocumentProtection(XmlOutput settings, DocumentProtection documentProtection)
	{
		settings.WriteStartElement(StringResources.GetString(1436319071));

		if (documentProtection.LimitFormatting)
			settings.WriteAttribute<bool>(StringResources.GetString(1436319076), true);

		settings.WriteAttribute<bool>(StringResources.GetString(1436319089), documentProtection.EnforceEditingRestriction);

		if (documentProtection.EditingRestriction != DocumentProtectionType.None)
			settings.WriteAttribute<string>(StringResources.GetString(1436319005), EnumNames.GetEditingRestrictionName(documentProtection.EditingRestriction));

		if (documentProtection.GetPasswordHashAttributes() != null)
			WritePasswordHash(settings, documentProtection.GetPasswordHashAttributes());

		settings.WriteEndElement();
	}

	/// <summary>
	/// Each stored key receives the same fixed prefix that the legacy write-protection attributes
	/// use.
	/// </summary>
	private static void WritePasswordHash(XmlOutput settings, DocumentProtection.DictionaryWithSum passwordHash)
	{
		foreach (KeyValuePair<string, string> kvp in passwordHash)
		{
			settings.WriteAttribute<string>(StringResources.GetString(1436307593) + kvp.Key, kvp.Value);
		}
	}

	#region WriteSettingsFootnoteEndnoteProps

	/// <summary>
	/// The element name is the note-type tag plus a fixed suffix. Only values that differ from the
	/// type's defaults are written: PageBottom and Decimal for footnotes, EndOfDocument and
	/// LowerRoman for endnotes, and Continuous numbering and a start of 1 for both.
	/// </summary>
	public static void WriteNoteSettings(XmlOutput settings, NoteSettings noteSettings)
	{
		string tag = noteSettings.GetNoteType() == NoteType.Footnote ? StringResources.GetString(1436316585) : StringResources.GetString(1436316569);

		settings.WriteStartElement(tag + StringResources.GetString(1436316600));

		if (noteSettings.GetNoteType() == NoteType.Footnote)
		{
			if (noteSettings.Location != NoteLocation.PageBottom)
				settings.WriteElement<string>(StringResources.GetString(1436316495), StringResources.GetString(1436310793), EnumNames.GetNoteLocationName(noteSettings.Location));
			if (noteSettings.NumberStyle != NumberStyle.Decimal)
				settings.WriteElement<string>(StringResources.GetString(1436316483), StringResources.GetString(1436310793), NumberingPartWriter.GetNumberFormatName(noteSettings.NumberStyle));
		}
		else
		{
			if (noteSettings.Location != NoteLocation.EndOfDocument)
				settings.WriteElement<string>(StringResources.GetString(1436316495), StringResources.GetString(1436310793), EnumNames.GetNoteLocationName(noteSettings.Location));
			if (noteSettings.NumberStyle != NumberStyle.LowerRoman)
				settings.WriteElement<string>(StringResources.GetString(1436316483), StringResources.GetString(1436310793), NumberingPartWriter.GetNumberFormatName(noteSettings.NumberStyle));
		}
		if (noteSettings.Numbering != ContinuationType.Continuous)
			settings.WriteElement<string>(StringResources.GetString(1436316500), StringResources.GetString(1436310793), EnumNames.GetNoteNumberingName(noteSettings.Numbering));
		if (noteSettings.StartAt != 1)
			settings.WriteElement<int>(StringResources.GetString(1436316513), StringResources.GetString(1436310793), noteSettings.StartAt);

		if (noteSettings.StartAtEntries != null)
		{
			// Only entries whose Item2 is false are written, each as a tag element carrying its
			// key. For example, entries keyed -1 (false) and 0 (true) produce a single element for
			// -1.
			foreach (int noteNumber in noteSettings.StartAtEntries.Where(noteInfo => !noteInfo.Value.Item2).Select(noteInfo => noteInfo.Key))
			{
				settings.WriteElement<int>(tag, StringResources.GetString(1436310801), noteNumber);
			}
		}

		settings.WriteEndElement();
	}

	#endregion

	#endregion

	/// <summary>
	/// Numbering starts at 1 and advances for every part, whether or not it has an Id, so the data
	/// path, relationships path and properties path of one part share the same index.
	/// </summary>
	private void WriteCustomXmlParts(PackageManifest manifest)
	{
		int index = 1;

		foreach (CustomXmlPart customXmlPart in Document.CustomXmlParts)
		{
			// The part is registered with the manifest before its data is written.
			manifest.RegisterCustomXmlPart(index);

			string path = StringResources.GetString(1436318992) + index.ToString() + StringResources.GetString(1436176125);
			// Records the path so later references to this custom XML object can resolve its
			// location.
			partBuilder.GetPartTargets()[customXmlPart] = new Tuple<string, string>(path, StringResources.GetString(1436187707));

			WritePart(path, StringResources.GetString(1436176323), (Stream stream) =>
			{
				// The stored bytes are written unchanged.
				stream.Write(customXmlPart.Data, 0, customXmlPart.Data.Length);
			}, true);

			// A properties part and a relationships part linking to it are written only for parts
			// that have an Id.
			if (customXmlPart.Id != null)
			{
				WritePart(StringResources.GetString(1436319034) + index.ToString() + StringResources.GetString(1436318942), StringResources.GetString(1436175372), (Stream stream) =>
				{
					using (XmlOutput output = new XmlOutput(stream))
					{
						output.WriteStartElement(StringResources.GetString(1436174650));
						output.WriteAttribute<string>(StringResources.GetString(1436102768), StringResources.GetString(1436173092));
						// The relationship target embeds the same index as the data part, so each
						// data part is paired with the properties part of the same index.
						XmlHelper.WriteRelationship(output, StringResources.GetString(1436306694), StringResources.GetString(1436188359) + index.ToString() + StringResources.GetString(1436176125), StringResources.GetString(1436188512), false);
						output.WriteEndElement();
					}
				}, true);

				WritePart(StringResources.GetString(1436318958) + index.ToString() + StringResources.GetString(1436176125), StringResources.GetString(1436188588), (Stream stream) =>
				{
					using (XmlOutput output = new XmlOutput(stream))
					{
						output.WriteStartElement(StringResources.GetString(1436306715));
						output.WriteAttribute<string>(StringResources.GetString(1436306724), StringResources.GetString(1436306741));
						output.WriteAttribute<string>(StringResources.GetString(1436306575), customXmlPart.Id);

						// The schema-reference container is omitted when the part lists no
						// schemas.
						if (customXmlPart.Schemas.Count > 0)
						{
							output.WriteStartElement(StringResources.GetString(1436306591));
							foreach (string schema in customXmlPart.Schemas)
							{
								output.WriteStartElement(StringResources.GetString(1436306603));
								output.WriteAttribute<string>(StringResources.GetString(1436306616), schema);
								output.WriteEndElement();
							}
							output.WriteEndElement();
						}

						output.WriteEndElement();
					}
				}, true);
			}

			index++;
		}
	}

	/// <summary>
	/// The content type depends on the save format. The body XML is rendered by the manifest into
	/// the same output stream.
	/// </summary>
	private void WriteMainDocument(PackageManifest manifest)
	{
		WritePart(StringResources.GetString(1436318963), GetMainDocumentContentType(partBuilder.GetSaveOptions().Format), StringResources.GetString(1436187084), StringResources.GetString(1436306694), (Stream stream) =>
		{
			using (XmlOutput output = PackageBuilder.CreateXmlOutput(stream))
			{
				output.WriteStartElement(StringResources.GetString(1436306507));
				XmlHelper.WriteNamespaces(output, StringResources.GetString(1436306522));

				// The background element is opened only when the builder reports a background. Its
				// content comes from the first section's brush and from any stored source XML.
				if (partBuilder.HasBackground())
				{
					output.WriteStartElement(StringResources.GetString(1436303656));

					// A document with no sections has no brush, so only the source XML, if any,
					// fills the element.
					Brush background = Document.Sections.Count > 0 ? Document.Sections[0].PageSetup.BackgroundBrush : null;
					// This is true only when the brush exists and is not empty.
					if (background?.IsEmpty == false)
					{
						if (!background.GetColor().IsEmpty)
							output.WriteAttribute<string>(StringResources.GetString(1436303669), EnumNames.GetColorString(background.GetColor()));

						PatternBrush patternBrush = background as PatternBrush;
						// A pattern brush also adds a fill element that refers to its image
						// content.
						if (patternBrush != null)
							WritePatternBackground(manifest, output, patternBrush);
					}

					if (SourcePackage != null && !string.IsNullOrEmpty(SourcePackage.GetBackgroundXml()))
						output.WriteRaw(SourcePackage.GetBackgroundXml());

					output.WriteEndElement();
				}

				output.WriteStartElement(StringResources.GetString(1436303559));
				manifest.WriteBody(output);
				output.WriteEndElement();

				output.WriteEndElement();
			}
		}, true);
	}

	/// <summary>
	/// Nothing is written when the brush has no content. Otherwise the image is registered through
	/// the manifest, and the relationship id it returns becomes an attribute of the inner element.
	/// </summary>
	private void WritePatternBackground(PackageManifest manifest, XmlOutput output, PatternBrush brush)
	{
		Content content = brush.GetContent();
		if (content == null)
			return;

		output.WriteStartElement(StringResources.GetString(1436318874));
		if (!brush.ForegroundColor.IsEmpty)
			output.WriteAttribute<string>(StringResources.GetString(1436168413), EnumNames.GetColorString(brush.ForegroundColor));

		output.WriteStartElement(StringResources.GetString(1436318887));
		output.WriteAttribute<string>(StringResources.GetString(1436308350), manifest.AddImageRelationship(content, brush.GetOwner() as Element));
		if (!brush.BackgroundColor.IsEmpty)
			output.WriteAttribute<string>(StringResources.GetString(1436168429), EnumNames.GetColorString(brush.BackgroundColor));
		output.WriteAttribute<string>(StringResources.GetString(1436103859), StringResources.GetString(1436168934));
		output.WriteEndElement();

		output.WriteEndElement();
	}

	/// <summary>
	/// The part limit starts as LicenseCodeA minus LicenseCodeB minus 130, and a negative result
	/// means no limit. If the checksum is not A × 47 + B × 59, the limit becomes 20. For example, A
	/// = 200 and B = 50 give 20, with a matching checksum of 12350; A = 100 and B = 50 give -80, so
	/// int.MaxValue is used.
	/// </summary>
	private PackageManifest CreateManifest()
	{
		DocumentModel document = Document;

		int limit = document.LicenseCodeA - document.LicenseCodeB - 130;
		if (limit < 0)
			limit = int.MaxValue;

		if (document.LicenseChecksum != document.LicenseCodeA * 47 + document.LicenseCodeB * 59)
			limit = 20;

		return new PackageManifest(partBuilder, limit);
	}

	/// <summary>
	/// Docx and any format not listed fall to the default content type.
	/// </summary>
	private static string GetMainDocumentContentType(DocxFormat format)
	{
		switch (format)
		{
			case DocxFormat.Docm:
				return StringResources.GetString(1436186328);
			case DocxFormat.Dotm:
				return StringResources.GetString(1436186212);
			case DocxFormat.Dotx:
				return StringResources.GetString(1436186267);
			default:
				return StringResources.GetString(1436185169);
		}
	}

	/// <summary>
	/// Returns early unless at least one glossary entry is revision-marked. In that case
	/// usesSourcePackage stays false, and a source glossary part is later copied unchanged by
	/// WriteSourceParts.
	/// </summary>
	private void WriteGlossaryDocument()
	{
		if (!Document.GetGlossary().GetEntries().Any(entry => entry.IsRevisionMarked()))
			return;

		partBuilder.AddXmlPart(StringResources.GetString(1436162537), StringResources.GetString(1436305440), StringResources.GetString(1436186048), new Action<XmlOutput>(WriteGlossaryDocumentBody), true);

		// The source glossary part is found by comparing its path with the path just used for the
		// new glossary part.
		ExternalPart sourcePart = SourcePackage?.GetParts()?.FirstOrDefault(part => part.GetPath() == StringResources.GetString(1436305440));

		List<RelationshipEntry> relationships = new List<RelationshipEntry>();

		if (sourcePart != null)
		{
			if (sourcePart.GetReferences() != null)
			{
				foreach (PartReference reference in sourcePart.GetReferences())
				{
					// External references keep their URI; internal ones point at the target part's
					// current path. Each keeps its id.
					string target = reference.IsExternal() ? reference.GetTargetUri() : reference.GetTargetPart().GetPath();
					relationships.Add(RelationshipEntry.Create(reference.GetRelationshipType(), target, reference.IsExternal(), reference.GetId()));
				}
			}

			// Tells WriteSourceParts not to copy the source glossary part over the one just
			// generated.
			usesSourcePackage = true;
		}
		else
		{
			Assembly assembly = typeof(DocxPackageWriter).Assembly;

			// Without a source part, four supporting parts are written from embedded resources,
			// each skipped if a part of that name already exists. Four fixed relationships to them
			// are then added.
			WriteResourcePart(StringResources.GetString(1436318906), null, StringResources.GetString(1436185626), ResourceHelper.GetBytes(assembly, StringResources.GetString(1436318810)));
			WriteResourcePart(StringResources.GetString(1436318720), null, StringResources.GetString(1436185838), ResourceHelper.GetBytes(assembly, StringResources.GetString(1436318782)));
			WriteResourcePart(StringResources.GetString(1436319714), null, StringResources.GetString(1436319645), ResourceHelper.GetBytes(assembly, StringResources.GetString(1436319592)));
			WriteResourcePart(StringResources.GetString(1436319508), null, StringResources.GetString(1436188163), ResourceHelper.GetBytes(assembly, StringResources.GetString(1436319537)));

			relationships.Add(RelationshipEntry.Create(StringResources.GetString(1436186602), StringResources.GetString(1436328425), false, StringResources.GetString(1436306694)));
			relationships.Add(RelationshipEntry.Create(StringResources.GetString(1436185788), StringResources.GetString(1436328440), false, StringResources.GetString(1436304823)));
			relationships.Add(RelationshipEntry.Create(StringResources.GetString(1436319487), StringResources.GetString(1436319305), false, StringResources.GetString(1436304733)));
			relationships.Add(RelationshipEntry.Create(StringResources.GetString(1436185040), StringResources.GetString(1436319315), false, StringResources.GetString(1436304514)));
		}

		partBuilder.SetPartRelationships(relationships, StringResources.GetString(1436305440));
	}

	/// <summary>
	/// Each entry is wrapped in its own element. Entries that are not revision-marked are replayed
	/// from their stored properties and body XML. Marked entries are rebuilt from their name, run
	/// properties and text.
	/// </summary>
	private void WriteGlossaryDocumentBody(XmlOutput output)
	{
		output.WriteStartElement(StringResources.GetString(1436319359));
		XmlHelper.WriteNamespaces(output, StringResources.GetString(1436306522));
		output.WriteStartElement(StringResources.GetString(1436319238));

		foreach (RevisionEntry entry in Document.GetGlossary().GetEntries())
		{
			output.WriteStartElement(StringResources.GetString(1436310644));

			if (!entry.IsRevisionMarked())
			{
				output.WriteRaw(entry.GetPropertiesXml());
				output.WriteRaw(entry.GetBodyXml());
			}
			else
			{
				if (entry.GetPropertiesXml() != null)
				{
					output.WriteRaw(entry.GetPropertiesXml());
				}
				else
				{
					output.WriteStartElement(StringResources.GetString(1436319253));
					output.WriteElement<string>(StringResources.GetString(1436307637), StringResources.GetString(1436310793), entry.GetName());
					// A new GUID is generated on every save, so the generated properties of a
					// marked entry differ between saves.
					output.WriteElement<string>(StringResources.GetString(1436319267), StringResources.GetString(1436310793), StringResources.GetString(1436077048) + Guid.NewGuid().ToString() + StringResources.GetString(1436076978));
					output.WriteRaw(StringResources.GetString(1436319286));
					output.WriteEndElement();
				}

				output.WriteStartElement(StringResources.GetString(1436316024));
				output.WriteStartElement(StringResources.GetString(1436307835));
				output.WriteStartElement(StringResources.GetString(1436307712));

				// If the entry has no stored run properties, a fixed default fragment is used
				// instead.
				if (entry.GetRunPropertiesXml() != null)
					output.WriteRaw(entry.GetRunPropertiesXml());
				else
					output.WriteRaw(StringResources.GetString(1436315908));

				output.WriteElement<string>(StringResources.GetString(1436315851), entry.GetText());

				output.WriteEndElement();
				output.WriteEndElement();
				output.WriteEndElement();
			}

			output.WriteEndElement();
		}

		output.WriteEndElement();
		output.WriteEndElement();
	}

	/// <summary>
	/// Writes the existing VBA project only when MacroHelper allows it for this document and
	/// format. The project's relationships are then set on the project part.
	/// </summary>
	private void WriteVbaProject()
	{
		if (!MacroHelper.ShouldWriteVbaProject(Document, partBuilder.GetSaveOptions().Format))
			return;

		VbaProject vbaProject = Document.ExistingVbaProject;
		VbaProjectWriter.Write(partBuilder, vbaProject);
		partBuilder.SetPartRelationships(Document.VbaProject.GetRelationships(), KnownParts.VbaProject.GetPath());
	}

	#region WriteComments

	/// <summary>
	/// Both comment parts share commentIds. WriteCommentsPart fills it, and
	/// WriteCommentsExtendedPart reads it, so the first must have run before the second's body is
	/// produced.
	/// </summary>
	private void WriteComments()
	{
		if (Document.Comments.Count == 0)
			return;

		Dictionary<Comment, int> commentIds = new Dictionary<Comment, int>();
		WriteCommentsPart(commentIds);
		WriteCommentsExtendedPart(commentIds);
	}

	private void WriteCommentsPart(Dictionary<Comment, int> commentIds)
	{
		partBuilder.AddXmlPart(StringResources.GetString(1436173609), StringResources.GetString(1436306398), StringResources.GetString(1436187757), (XmlOutput output) =>
		{
			output.WriteStartElement(StringResources.GetString(1436303578));
			XmlHelper.WriteNamespaces(output, StringResources.GetString(1436303593));

			// The comment writer's Finish call comes after the root element is closed.
			CommentWriter commentWriter = new CommentWriter(partBuilder);
			foreach (Comment comment in Document.Comments)
			{
				commentWriter.WriteComment(output, comment, commentIds);
			}

			output.WriteEndElement();
			commentWriter.Finish();
		}, true);
	}

	private void WriteCommentsExtendedPart(Dictionary<Comment, int> commentIds)
	{
		partBuilder.AddXmlPart(StringResources.GetString(1436315841), StringResources.GetString(1436306405), StringResources.GetString(1436315795), (XmlOutput output) =>
		{
			output.WriteStartElement(StringResources.GetString(1436304855));
			XmlHelper.WriteNamespaces(output, StringResources.GetString(1436303593));

			foreach (Comment comment in Document.Comments)
			{
				output.WriteStartElement(StringResources.GetString(1436304866));
				// Uses the id that WriteCommentsPart assigned to the comment, formatted with a
				// fixed invariant-culture format; a comment with no entry makes the indexer throw.
				output.WriteAttribute<string>(StringResources.GetString(1436304782), commentIds[comment].ToString(StringResources.GetString(1436142999), CultureInfo.InvariantCulture));
				output.WriteAttribute<string>(StringResources.GetString(1436304797), comment.Resolved ? StringResources.GetString(1436082127) : StringResources.GetString(1436080719));

				int parentId;
				// The parent attribute is written only when the reply target has an id of its own.
				if (comment.ReplyTo != null && commentIds.TryGetValue(comment.ReplyTo, out parentId))
					output.WriteAttribute<string>(StringResources.GetString(1436304814), parentId.ToString(StringResources.GetString(1436142999), CultureInfo.InvariantCulture));

				output.WriteEndElement();
			}

			output.WriteEndElement();
		}, false);
	}

	#endregion

	/// <summary>
	/// Skipped when any source part has either the default part's path or its content type.
	/// </summary>
	private void WriteDefaultPartIfMissing()
	{
		if (SourcePackage != null && SourcePackage.GetParts().Any(part => part.GetPath() == StringResources.GetString(1436305672) || part.GetContentType() == StringResources.GetString(1436188163)))
			return;

		DefaultPartWriter.Write(partBuilder);
	}

	/// <summary>
	/// Runs after WriteSourceParts, so a source part already present under one of these names is
	/// kept and the resource is not written.
	/// </summary>
	private void WriteEmbeddedResources()
	{
		Assembly assembly = typeof(DocxPackageWriter).Assembly;

		WriteResourcePart(StringResources.GetString(1436315769), StringResources.GetString(1436315677), StringResources.GetString(1436319645), ResourceHelper.GetBytes(assembly, StringResources.GetString(1436319592)));
		WriteResourcePart(StringResources.GetString(1436315691), StringResources.GetString(1436187283), StringResources.GetString(1436187393), ResourceHelper.GetBytes(assembly, StringResources.GetString(1436316622)));
	}

	/// <summary>
	/// A part whose name is already in the package is skipped silently, so the first writer of a
	/// name wins. The bytes are copied through a memory stream.
	/// </summary>
	private void WriteResourcePart(string path, string relationshipType, string contentType, byte[] data)
	{
		if (GetPackage().GetPartNames().Contains(path))
			return;

		partBuilder.AddPart(relationshipType, path, contentType, (Stream stream) =>
		{
			using (MemoryStream source = new MemoryStream(data))
			{
				StreamHelper.Copy(source, stream);
			}
		}, true, true);
	}

	#region WriteSourceParts

	/// <summary>
	/// One fixed path is never copied. The glossary path is skipped only when WriteGlossaryDocument
	/// has already taken over its relationships.
	/// </summary>
	private void WriteSourceParts()
	{
		if (SourcePackage == null)
			return;

		foreach (ExternalPart part in SourcePackage.GetParts())
		{
			if (part.GetPath() == StringResources.GetString(1436316671))
				continue;

			if (usesSourcePackage && part.GetPath() == StringResources.GetString(1436305440))
				continue;

			WriteSourcePart(part);
		}
	}

	/// <summary>
	/// The part is cached before its references are followed. Shared targets are therefore written
	/// once, and a reference loop ends at the cache. For example, if parts A and C both refer to B,
	/// B is written once and both relationships point at that written copy.
	/// </summary>
	private WrittenPart WriteSourcePart(ExternalPart part)
	{
		if (partCache == null)
			partCache = new Dictionary<ExternalPart, WrittenPart>();

		WrittenPart writtenPart;
		if (!partCache.TryGetValue(part, out writtenPart))
		{
			EnsureUniquePath(part);

			writtenPart = partBuilder.GetPackageWriter().WritePart(part.GetPath(), part.GetContentType(), (Stream stream) =>
			{
				stream.Write(part.GetData(), 0, part.GetData().Length);
			}, part.IsCompressed());
			partCache.Add(part, writtenPart);

			if (part.GetReferences() != null)
			{
				foreach (PartReference reference in part.GetReferences())
				{
					// External references keep their URI. Internal ones recurse, so every target
					// part is written before its relationship is added.
					if (reference.IsExternal())
						writtenPart.GetRelationships().Add(reference.GetId(), reference.GetRelationshipType(), reference.GetTargetUri());
					else
						writtenPart.GetRelationships().Add(reference.GetId(), reference.GetRelationshipType(), WriteSourcePart(reference.GetTargetPart()));
				}
			}
		}

		return writtenPart;
	}

	/// <summary>
	/// Splits the path into a prefix, a number and a suffix, and raises the number until the name
	/// is free. For example, if the name with 3 is taken and the one with 4 is free, the part is
	/// renamed with 4. Paths without a number (0) are left unchanged even on a clash. The rename is
	/// applied to the part object itself.
	/// </summary>
	private void EnsureUniquePath(ExternalPart part)
	{
		string prefix;
		int number;
		string suffix;
		PartNameHelper.Split(part.GetPath(), out prefix, out number, out suffix);

		if (number > 0)
		{
			while (GetPackage().GetPartNames().Contains(part.GetPath()))
			{
				number++;
				part.SetPath(prefix + number.ToString() + suffix);
			}
		}
	}

	#endregion

	private void WriteNotes(NoteType noteType, PackageManifest manifest)
	{
		string name;
		string path;
		string relationshipType;
		string contentType;
		IEnumerable<KeyValuePair<int, Note>> notes;

		// Only footnotes and endnotes are supported; any other type throws ArgumentException.
		switch (noteType)
		{
			case NoteType.Footnote:
				path = StringResources.GetString(1436305495);
				contentType = StringResources.GetString(1436184830);
				relationshipType = StringResources.GetString(1436184651);
				name = StringResources.GetString(1436182250);
				notes = partBuilder.GetFootnotes();
				break;
			case NoteType.Endnote:
				path = StringResources.GetString(1436305533);
				contentType = StringResources.GetString(1436188375);
				relationshipType = StringResources.GetString(1436188325);
				name = StringResources.GetString(1436182484);
				notes = partBuilder.GetEndnotes();
				break;
			default:
				throw new ArgumentException(StringResources.GetString(1436305412), StringResources.GetString(1436316548));
		}

		string elementName = name + StringResources.GetString(1436076240);
		// The manifest relationship uses the path with one fixed substring removed, because a
		// Replace with null deletes every occurrence.
		string relationshipId = manifest.AddRelationship(path.Replace(StringResources.GetString(1436329224), null), relationshipType, name + StringResources.GetString(1436173025));
		NotePart notePart = new NotePart(partBuilder, noteType, elementName + StringResources.GetString(1436176125), name);

		WritePart(path, contentType, relationshipType, relationshipId, (Stream stream) =>
		{
			using (XmlOutput output = PackageBuilder.CreateXmlOutput(stream))
			{
				output.WriteStartElement(StringResources.GetString(1436307593) + elementName);
				XmlHelper.WriteNamespaces(output, StringResources.GetString(1436306522));

				// Notes are written in collection order, each with its key as the id.
				foreach (KeyValuePair<int, Note> note in notes)
				{
					notePart.WriteNote(output, note.Value, note.Key);
				}

				output.WriteEndElement();
			}

			// Finish runs after the XmlOutput has been disposed, once all notes have been written.
			notePart.Finish();
		}, true);
	}

	#endregion
}
