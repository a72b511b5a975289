/*
 * Renders a document context into a new PDF and saves it to a stream, optionally adding a digital
 * signature, encryption, an archival output intent, tagged-structure catalog entries and XMP
 * metadata. Write drives the sequence: it configures save settings, writes the metadata and
 * catalog entries the flags select, and stores the signature on the drawing surface. It then adds
 * and renders pages, adds a signature field when rendering set no layout, sets the page mode,
 * applies encryption, and saves. The DrawingSurface from the constructor is shared state: the
 * signature goes into it before rendering, and its layout afterwards decides whether a field is
 * created.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security;
using System.Text;

internal sealed class SignedPdfWriter : FontWriterBase
{
	private readonly SigningOptions options;
	private readonly DrawingSurface surface;

	public SignedPdfWriter(SigningOptions options, DrawingSurface surface)
	{
		this.options = options;
		this.surface = surface;
	}

	public void Write(DocumentContext context, string password, Stream stream)
	{
		// Object tracking stays suspended while the whole document is built. It is resumed and
		// flushed only after encryption is configured, just before Save.
		using (var pdf = new PdfFile())
		{
			// Set some properties.
			pdf.GetObjectTracker().SetSuspended(true);
			pdf.GetInfo().SetCreationDate(DateTimeOffset.Now);
			pdf.SetFileIdentifier(Guid.NewGuid());
			pdf.SetCompressStreams(false);
			var settings = pdf.GetSaveSettings();
			settings.SetUseObjectStreams(false);
			settings.SetIncrementalUpdate(false);
			settings.SetLinearize(false);
			// When the options give no version, the file is written as PDF 1.4.
			settings.SetVersion(this.options.Version.GetValueOrDefault(PdfVersion.PDF_1_4));

			var properties = context.Properties;
			// Properties may be null. This check, WriteMetadata and the page-mode branch each
			// handle null on their own.
			if (!string.IsNullOrEmpty(properties?.Language))
				pdf.Language = properties.Language;

			var flags = this.options.Flags;
			WriteMetadata(properties, pdf, flags);
			// Archival flags add the output intent here, and ApplyEncryption later rejects
			// encryption for the same flags.
			if (SignatureFlagUtils.IsArchival(flags))
			{
				WriteOutputIntent(pdf);
			}
			if (SignatureFlagUtils.IsTagged(flags))
			{
				WriteStructureInfo(pdf);
			}

			var signer = this.options.Signer;
			// The signature is set on the surface before any page is rendered, so rendering has it
			// available.
			if (signer != null)
				this.surface.SetState(CreateSignature(signer));

			// Add pages.
			int count = context.PageCount;
			for (int i = 0; i < count; i++)
			{
				var page = pdf.GetPages().AddPage();
				var size = context.GetPageSize(i);
				// A default ImageSize leaves the page at its default size.
				if (size != default(ImageSize))
					page.SetSize(size.GetWidth(), size.GetHeight());
			}

			// Add content.
			int index = 0;
			// index pairs each page from the cursor with the context page at the same position.
			using (ObjectCollectionHost.ObjectCursor pages = pdf.GetPages().GetCursor())
			{
				while (pages.MoveNext())
				{
					context.RenderPage(index, pages.Current, this.surface);
					++index;
				}
			}

			// Add digital signature.
			if (signer != null && this.surface.GetLayout() == null)
			{
				// Rendering set no layout, so a signature field is added and made the surface
				// layout. Its appearance is then drawn from the stored signature state.
				AppearanceForm appearance = pdf.GetAcroForm().GetFields().AddSignatureField();
				this.surface.SetLayout(appearance);
				ContentStream2 content = appearance.GetContent();
				content.BeginWrite();
				appearance.SetAppearance(this.surface.GetState());
				content.EndWrite();
			}

			// Set page mode.
			if (properties != null && properties.OpenInFullScreen)
			{
				// Full screen wins over showing outlines when both properties are set.
				pdf.SetPageMode(PageModeOnOpen.FullScreen);
			}
			else if (properties != null && properties.ShowOutlines)
			{
				pdf.SetPageMode(PageModeOnOpen.UseOutlines);
			}

			// Encryption is configured after all content and may throw for archival flags or equal
			// passwords.
			ApplyEncryption(this.options.UserPassword, this.options.OwnerPassword, this.options.Permissions, pdf, flags);

			pdf.GetObjectTracker().SetSuspended(false);
			pdf.GetObjectTracker().Flush();
			pdf.Save(stream);
		}
	}

	#region Document signature

	/// <summary>
	/// Chooses the sub-filter by comparing the signer's format name with four labels; any other
	/// name falls back to PKCS7. The signer's Sign method becomes the callback that signs the
	/// stream, passed together with its estimated signature length.
	/// </summary>
	private static PdfSignature CreateSignature(ExternalSigner externalSigner)
	{
		SignatureSigner signer = externalSigner.GetSigner();
		SignatureSubFilter subFilter;
		string format = signer.SignatureFormat;
		if (format == StringTable.GetLabel(-535540911))
			subFilter = SignatureSubFilter.PKCS7;
		else if (format == StringTable.GetLabel(-535540868))
			subFilter = SignatureSubFilter.CAdES;
		else if (format == StringTable.GetLabel(-535540889))
			subFilter = SignatureSubFilter.PKCS7_SHA1;
		else if (format == StringTable.GetLabel(-535541106))
			subFilter = SignatureSubFilter.PKCS1;
		else
			subFilter = SignatureSubFilter.PKCS7;

		var signature = new PdfSignature(new Func<Stream, byte[]>(signer.Sign), subFilter, signer.EstimatedSignatureLength);
		// Document protection is off and the signing time is the current time. The descriptive
		// fields are copied from the external signer as given.
		signature.SetProtectDocument(false);
		signature.SetSignDate(DateTimeOffset.Now);
		signature.SetLocation(externalSigner.GetLocation());
		signature.SetContact(externalSigner.GetContact());
		signature.SetReason(externalSigner.GetReason());
		signature.SetName(externalSigner.GetName());
		signature.SetContactInfo(externalSigner.GetContactInfo());
		return signature;
	}

	#endregion Document signature

	#region Document encryption

	/// <summary>
	/// Returns unchanged when both passwords are null or empty and the permissions equal the
	/// defaults. Otherwise archival flags throw, and equal non-null passwords throw. Two empty
	/// strings with non-default permissions therefore throw, but two null passwords pass.
	/// </summary>
	private static void ApplyEncryption(string userPassword, string ownerPassword, DocumentPermissions permissions, PdfFile pdf, SignatureFlags flags)
	{
		if (string.IsNullOrEmpty(userPassword) && string.IsNullOrEmpty(ownerPassword) && permissions == DefaultSettings.Permissions)
			return;
		if (SignatureFlagUtils.IsArchival(flags))
			throw new InvalidOperationException(StringTable.GetLabel(-535541080));
		if (userPassword == ownerPassword && userPassword != null)
			throw new InvalidOperationException(StringTable.GetLabel(-535540997));

		SignatureDictionary encryption = pdf.GetSaveSettings().GetEncryption();
		encryption.SetUserPassword(userPassword);
		encryption.SetOwnerPassword(ownerPassword);
		encryption.SetPermissions(permissions);
		if (!pdf.GetSaveSettings().GetVersion().HasValue)
			pdf.GetSaveSettings().SetVersion(PdfVersion.PDF_1_4);
		encryption.SetAnnotationFlags(AnnotationFlags.Standard);
	}

	#endregion Document encryption

	#region Catalog entries

	/// <summary>
	/// Builds a compressed stream from an embedded resource, with a count of 3 and a six-entry
	/// array of three 0–1 pairs. An intent dictionary references this stream, and the intent goes
	/// into the catalog inside a one-element array.
	/// </summary>
	private static void WriteOutputIntent(PdfFile pdf)
	{
		PdfDictionary2 profile = ExpressionBase.GetCurrent().CreateStreamDictionary();
		profile.Add(PdfName.Get(StringTable.GetLabel(-535600406)), CachedNumber.ValueOf(3));
		PdfArray2 range = PdfArray2.Create(6);
		range.Add(CachedNumber.Zero);
		range.Add(CachedNumber.One);
		range.Add(CachedNumber.Zero);
		range.Add(CachedNumber.One);
		range.Add(CachedNumber.Zero);
		range.Add(CachedNumber.One);
		profile.Add(PdfName.Get(StringTable.GetLabel(-535454277)), range);

		using (Stream resource = typeof(SignedPdfWriter).Assembly.GetManifestResourceStream(StringTable.GetLabel(-535541164)))
		{
			// The length entry holds the resource's uncompressed size. The data is written through
			// the decoded view after FlateDecode is added, and is then encoded.
			profile.Add(PdfName.Get(StringTable.GetLabel(-535440585)), CachedNumber.ValueOfLong(resource.Length));
			profile.GetStream().GetFilters().Add(FilterKind.FlateDecode);
			using (Stream output = profile.GetStream().Open(FileAccessMode.Write, ContentEncoding.Decoded, StreamOptions.Default))
			{
				resource.CopyTo(output);
			}
			profile.Content.Encode(null);
		}

		PdfDictionary2 intent = PdfDictionary2.Create(7);
		intent.Add(PdfDictionary2.TypeKey.ToPdfName(), PdfName.Get(StringTable.GetLabel(-535541140)));
		intent.Add(PdfDictionary2.SubtypeKey.ToPdfName(), PdfName.Get(StringTable.GetLabel(-535540321)));
		intent.Add(PdfName.Get(StringTable.GetLabel(-535540337)), GlyphKey.Create(StringTable.GetLabel(-535457929)));
		intent.Add(PdfName.Get(StringTable.GetLabel(-535540305)), GlyphKey.Create(StringTable.GetLabel(-535540267)));
		intent.Add(PdfName.Get(StringTable.GetLabel(-535560071)), GlyphKey.Create(StringTable.GetLabel(-535540288)));
		intent.Add(PdfName.Get(StringTable.GetLabel(-535540248)), GlyphKey.EmptyValue);
		intent.Add(PdfName.Get(StringTable.GetLabel(-535540453)), PdfIndirectObject.Create(profile.GetStream()));

		PdfArray2 intents = PdfArray2.Create(1);
		intents.Add(PdfIndirectObject.Create(intent));
		pdf.GetCatalog().Add(PdfName.Get(StringTable.GetLabel(-535540477)), PdfIndirectObject.Create(intents));
	}

	/// <summary>
	/// The structure-tree root's Type value is the same label as its catalog key. The mark-info
	/// dictionary holds a single true flag, and both dictionaries are added to the catalog as
	/// indirect objects.
	/// </summary>
	private static void WriteStructureInfo(PdfFile pdf)
	{
		PdfDictionary2 structureRoot = PdfDictionary2.Create(1);
		structureRoot.Add(PdfDictionary2.TypeKey.ToPdfName(), PdfName.Get(StringTable.GetLabel(-535540425)));
		pdf.GetCatalog().Add(PdfName.Get(StringTable.GetLabel(-535540425)), PdfIndirectObject.Create(structureRoot));

		PdfDictionary2 markInfo = PdfDictionary2.Create(1);
		markInfo.Add(PdfName.Get(StringTable.GetLabel(-535540388)), BooleanObject.GetTrue());
		pdf.GetCatalog().Add(PdfName.Get(StringTable.GetLabel(-535540407)), PdfIndirectObject.Create(markInfo));
	}

	#endregion Catalog entries

	#region Document metadata

	/// <summary>
	/// Fills the Info dictionary and, unless the toolkit name is blank, an XMP packet. With null
	/// properties it returns at once and writes no XMP.
	/// </summary>
	private static void WriteMetadata(DocumentProperties2 properties, PdfFile pdf, SignatureFlags flags)
	{
		if (properties == null)
			return;

		FieldKeyNames info = pdf.GetInfo();
		info.SetCreator(properties.Application);
		info.SetProducer(properties.Producer);
		PdfDictionary2 infoDictionary = PdfObjectExtensions.EnsureDictionary(info);

		// Bool, int and double values keep their kind, and DateTime becomes a date through
		// DateTimeOffset, which uses the local offset for non-UTC kinds. Anything else is written
		// as invariant-culture text.
		foreach (KeyValuePair<string, object> entry in properties.CustomProperties)
		{
			PdfName key = PdfName.Get(entry.Key);
			object value = entry.Value;
			if (value is bool)
				infoDictionary[key] = BooleanObject.FromValue((bool)value);
			else if (value is int)
				infoDictionary[key] = CachedNumber.ValueOf((int)value);
			else if (value is double)
				infoDictionary[key] = NumericLiteral.Create((double)value);
			else if (value is DateTime)
				infoDictionary[key] = GlyphKey.Create((DateTimeOffset)(DateTime)value);
			else
				infoDictionary[key] = GlyphKey.Create(Convert.ToString(value, CultureInfo.InvariantCulture), EncodingProvider.GetTextEncoder(), BinaryEncoding.Literal);
		}

		// These hold XMP fragments; a fragment left null is dropped from its section by
		// AppendSection.
		string producerXml = null;
		string keywordsXml = null;
		string subjectXml = null;
		string titleXml = null;
		string creatorXml = null;
		string descriptionXml = null;
		string creatorToolXml = null;
		string createDateXml = null;
		string modifyDateXml = null;
		string metadataDateXml = null;
		string baseUri = null;
		// The creator tool defaults to the application name, and a built-in creator entry replaces
		// it below.
		string creator = properties.Application;

		// Every built-in entry is written to Info. Recognized names map to standard keys and also
		// fill XMP fragments.
		foreach (KeyValuePair<string, string> entry in properties.BuiltInProperties)
		{
			PdfName key = null;
			Value2 value = null;
			string name = entry.Key;

			if (name == StringTable.GetLabel(-535459584))
			{
				key = FieldKeyNames.Keywords.ToPdfName();
				keywordsXml = StringTable.GetLabel(-535540360) + EscapeXml(entry.Value) + StringTable.GetLabel(-535540371);
				// The keywords also become the subject list, one item per comma-separated part.
				// Example: "a, b" gives items a and b.
				subjectXml = StringTable.GetLabel(-535540589) + JoinListItems(entry.Value) + StringTable.GetLabel(-535540545);
			}
			else if (name == StringTable.GetLabel(-535459683) || name == StringTable.GetLabel(-535459673))
			{
				DateTime date;
				// The date must match the exact format and is read as UTC. If parsing fails, key
				// and value stay null, so the entry is stored under its own name as plain text and
				// no XMP date is produced.
				if (DateTime.TryParseExact(entry.Value, StringTable.GetLabel(-535544926), CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out date))
				{
					string dateText = date.ToString(StringTable.GetLabel(-535540540), CultureInfo.InvariantCulture);
					if (name == StringTable.GetLabel(-535459683))
					{
						key = FieldKeyNames.CreationDate.ToPdfName();
						createDateXml = StringTable.GetLabel(-535540515) + dateText + StringTable.GetLabel(-535540512);
						// The metadata date follows whichever date entry is processed last.
						metadataDateXml = StringTable.GetLabel(-535540728) + dateText + StringTable.GetLabel(-535540687);
					}
					else
					{
						key = FieldKeyNames.ModificationDate.ToPdfName();
						modifyDateXml = StringTable.GetLabel(-535540645) + dateText + StringTable.GetLabel(-535540670);
						metadataDateXml = StringTable.GetLabel(-535540728) + dateText + StringTable.GetLabel(-535540687);
					}
					value = GlyphKey.Create((DateTimeOffset)date);
				}
			}
			else if (name == StringTable.GetLabel(-535544883))
			{
				key = FieldKeyNames.Creator.ToPdfName();
				creator = entry.Value;
			}
			else if (name == StringTable.GetLabel(-535544833))
			{
				baseUri = entry.Value;
				// The base URI is kept out of Info and goes into the catalog later.
				continue;
			}
			else if (name == StringTable.GetLabel(-535459469))
			{
				key = FieldKeyNames.Title.ToPdfName();
				// Asks viewers to display the title.
				if (!string.IsNullOrEmpty(entry.Value))
					pdf.GetViewerPreferences().SetDisplayDocTitle(true);
				titleXml = StringTable.GetLabel(-535444454) + EscapeXml(entry.Value) + StringTable.GetLabel(-535444447);
			}
			else if (name == StringTable.GetLabel(-535546717))
			{
				key = FieldKeyNames.Author.ToPdfName();
				creatorXml = StringTable.GetLabel(-535540630) + JoinListItems(entry.Value) + StringTable.GetLabel(-535539818);
			}
			else if (name == StringTable.GetLabel(-535459515))
			{
				key = FieldKeyNames.Subject.ToPdfName();
				descriptionXml = StringTable.GetLabel(-535444410) + EscapeXml(entry.Value) + StringTable.GetLabel(-535443581);
			}

			// Unrecognized names and failed dates fall back to the entry's own key and a literal
			// text string.
			infoDictionary[key ?? PdfName.Get(entry.Key)] = value ?? GlyphKey.Create(entry.Value, EncodingProvider.GetTextEncoder(), BinaryEncoding.Literal);
		}

		if (!string.IsNullOrEmpty(properties.Producer))
			producerXml = StringTable.GetLabel(-535539788) + EscapeXml(properties.Producer) + StringTable.GetLabel(-535539751);

		// With extended metadata, the creator tool uses the possibly replaced creator, and missing
		// dates fall back to the Info dates, such as the creation date Write sets. Otherwise only
		// the application name is used.
		if (SignatureFlagUtils.WritesExtendedMetadata(flags))
		{
			if (!string.IsNullOrEmpty(creator))
				creatorToolXml = StringTable.GetLabel(-535539761) + EscapeXml(creator) + StringTable.GetLabel(-535539721);

			if (string.IsNullOrEmpty(createDateXml))
			{
				DateTimeOffset? created = info.GetCreationDate();
				if (created.HasValue)
				{
					string dateText = created.Value.ToString(StringTable.GetLabel(-535540540), CultureInfo.InvariantCulture);
					createDateXml = StringTable.GetLabel(-535540515) + dateText + StringTable.GetLabel(-535540512);
					metadataDateXml = StringTable.GetLabel(-535540728) + dateText + StringTable.GetLabel(-535540687);
				}
			}
			// This runs after the creation fallback, so when both dates are filled here the
			// metadata date ends up as the modification date.
			if (string.IsNullOrEmpty(modifyDateXml))
			{
				DateTimeOffset? modified = info.GetModificationDate();
				if (modified.HasValue)
				{
					string dateText = modified.Value.ToString(StringTable.GetLabel(-535540540), CultureInfo.InvariantCulture);
					modifyDateXml = StringTable.GetLabel(-535540645) + dateText + StringTable.GetLabel(-535540670);
					metadataDateXml = StringTable.GetLabel(-535540728) + dateText + StringTable.GetLabel(-535540687);
				}
			}
		}
		else if (!string.IsNullOrEmpty(properties.Application))
		{
			creatorToolXml = StringTable.GetLabel(-535539761) + EscapeXml(properties.Application) + StringTable.GetLabel(-535539721);
		}

		if (!string.IsNullOrEmpty(baseUri))
		{
			PdfDictionary2 uri = PdfDictionary2.Create(1);
			uri.Add(PdfName.Get(StringTable.GetLabel(-535545974)), GlyphKey.Create(baseUri, EncodingProvider.GetUriEncoder(), BinaryEncoding.Literal));
			pdf.GetCatalog()[PdfName.Get(StringTable.GetLabel(-535780319))] = uri;
		}

		// A null toolkit selects a default name, while an empty or whitespace one suppresses the
		// XMP packet entirely.
		if (properties.MetadataToolkit == null || !string.IsNullOrWhiteSpace(properties.MetadataToolkit))
		{
			string toolkit = properties.MetadataToolkit ?? StringTable.GetLabel(-535542959);
			var xmp = new StringBuilder(StringTable.GetLabel(-535539952));
			xmp.AppendLine();
			xmp.AppendLine(StringTable.GetLabel(-535539871) + toolkit + StringTable.GetLabel(-535540043));
			xmp.AppendLine(StringTable.GetLabel(-535540050));

			string part, conformance;
			// The conformance section appears only when the flags yield a part and a conformance
			// value.
			if (SignatureFlagUtils.TryGetConformance(flags, out part, out conformance))
			{
				AppendSection(xmp, StringTable.GetLabel(-535539994), new string[]
				{
					StringTable.GetLabel(-535540150) + part + StringTable.GetLabel(-535540098),
					StringTable.GetLabel(-535540125) + conformance + StringTable.GetLabel(-535539314)
				});
			}
			AppendSection(xmp, StringTable.GetLabel(-535539286), new string[] { producerXml, keywordsXml });
			AppendSection(xmp, StringTable.GetLabel(-535444311), new string[] { titleXml, creatorXml, descriptionXml, subjectXml });
			AppendSection(xmp, StringTable.GetLabel(-535539432), new string[] { modifyDateXml, createDateXml, metadataDateXml, creatorToolXml });

			// Empty GUIDs are omitted, but the two fixed lines keep this section present in every
			// packet.
			ContextIds ids = pdf.Ids;
			Guid documentId = ids.GetDocumentId();
			Guid instanceId = ids.GetInstanceId();
			AppendSection(xmp, StringTable.GetLabel(-535539370), new string[]
			{
				documentId != Guid.Empty
					? StringTable.GetLabel(-535539527) + documentId.ToString(StringTable.GetLabel(-535600462), CultureInfo.InvariantCulture) + StringTable.GetLabel(-535539545)
					: null,
				instanceId != Guid.Empty
					? StringTable.GetLabel(-535539519) + instanceId.ToString(StringTable.GetLabel(-535600462), CultureInfo.InvariantCulture) + StringTable.GetLabel(-535539473)
					: null,
				StringTable.GetLabel(-535539703),
				StringTable.GetLabel(-535539628)
			});
			xmp.AppendLine(StringTable.GetLabel(-535443513));

			pdf.Metadata.Text = xmp.ToString();
			PdfObjectExtensions.GetDictionary(pdf.Metadata).GetStream().Encode(null);
		}
	}

	/// <summary>
	/// Splits on commas, then trims, escapes and wraps each item; a value with no commas gives one
	/// item.
	/// </summary>
	private static string JoinListItems(string value)
	{
		return string.Join(string.Empty, Array.ConvertAll(value.Split(new char[] { ',' }),
			item => StringTable.GetLabel(-535540942) + EscapeXml(item.Trim()) + StringTable.GetLabel(-535540959)));
	}

	/// <summary>
	/// Writes nothing when every line is null. Otherwise it writes the header, the non-null lines
	/// and a closing label.
	/// </summary>
	private static void AppendSection(StringBuilder builder, string header, string[] lines)
	{
		if (Array.TrueForAll(lines, line => line == null))
			return;
		builder.AppendLine(header);
		foreach (string line in lines)
		{
			if (line != null)
				builder.AppendLine(line);
		}
		builder.AppendLine(StringTable.GetLabel(-535443490));
	}

	/// <summary>
	/// SecurityElement.Escape replaces &lt;, &gt;, &amp;, quote and apostrophe with XML entities
	/// and returns null for null.
	/// </summary>
	private static string EscapeXml(string text)
	{
		return SecurityElement.Escape(text);
	}

	#endregion Document metadata
}
