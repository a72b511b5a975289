/*
 * Builds a new GemBox.Pdf document from a document model and saves it to a caller-supplied stream.
 * Write fixes the identifier, dates, version and language first, then writes the Info entries and
 * metadata text, adds catalog entries that depend on the conformance level, creates every page and
 * hands each one to the model with the shared PageContext, and finally adds a signature if one is
 * needed, sets the page mode and applies encryption. Change tracking is off while the document is
 * built and is flushed just before Save. The PageContext carries the signer and signature field
 * between Write and the model's page code.
 */
using System;

internal sealed class PdfDocumentWriter : PdfWriterBase2
{
	/// <summary>
	/// Supplies the version, conformance level, signing info, passwords and permissions that Write
	/// reads.
	/// </summary>
	private readonly IPdfSaveOptionsSource optionsSource;

	/// <summary>
	/// Shared with the model during page writing. Write puts the signer into it before any page is
	/// written and afterwards reads back whether a signature field was set.
	/// </summary>
	private readonly PageContext pageContext;

	public PdfDocumentWriter(IPdfSaveOptionsSource optionsSource, PageContext pageContext)
	{
		this.optionsSource = optionsSource;
		this.pageContext = pageContext;
	}

	/// <summary>
	/// The stream stays open after saving because CloseStream is false, so the caller keeps
	/// ownership of it.
	/// </summary>
	public void Write(IDocumentModel document, string file, System.IO.Stream stream)
	{
		using GemBox.Pdf.PdfDocument pdfdoc = new GemBox.Pdf.PdfDocument();
		// Change tracking stays suspended while objects are built; it is turned back on and
		// flushed only just before Save.
		pdfdoc.GetChangeTracker().SetSuspended(true);
		// Save is told not to update the ID, producer or dates. The creation date and identifier
		// set here are therefore the ones saved, and WriteMetadata reads them, so both lines must
		// run before it.
		pdfdoc.Info.CreationDate = System.DateTimeOffset.Now;
		pdfdoc.SetId(System.Guid.NewGuid());
		pdfdoc.CloseStream = false;
		GemBox.Pdf.PdfSaveOptions saveOptions = pdfdoc.SaveOptions;
		saveOptions.UpdateId = false;
		saveOptions.UpdateProducerInformation = false;
		saveOptions.UpdateDateInformation = false;
		// When the options give no version, PDF 1.4 is used.
		saveOptions.Version = optionsSource.GetVersion() ?? GemBox.Pdf.PdfVersion.PDF_1_4;
		MetadataBase descriptor = document.GetSettings();
		// The descriptor may be null; the language is set only when it is non-empty.
		if (!string.IsNullOrEmpty(descriptor?.GetLanguage()))
		{
			pdfdoc.Language = descriptor.GetLanguage();
		}
		int pageIndex;
		// The conformance level, held in the variable named permissions, controls metadata, the
		// output intent, the accessibility entries and the encryption check.
		PdfALevel permissions = optionsSource.GetConformanceLevel();
		WriteMetadata(descriptor, pdfdoc, permissions);
		if (ConformanceMapper.IsPdfA(permissions))
		{
			AddOutputIntent(pdfdoc);
		}
		if (ConformanceMapper.IsPdfUA(permissions))
		{
			AddAccessibilityEntries(pdfdoc);
		}
		DocumentInfo sign = optionsSource.GetDocumentInfo();
		if (sign != null)
		{
			// The signer goes into the context before pages are written, so page code can create
			// and sign its own field.
			pageContext.SetSigner(CreateSigner(sign));
		}
		int pagesCount = document.PageCount;
		// Every page is created and sized before any content is written. A page whose size equals
		// default(DoubleSize) keeps the library's default media box.
		for (pageIndex = 0; pageIndex < pagesCount; pageIndex++)
		{
			GemBox.Pdf.PdfPage page = pdfdoc.Pages.Add();
			DoubleSize boundary = document.GetPage(pageIndex);
			if (boundary != default(DoubleSize))
			{
				page.SetMediaBox(boundary.GetWidth(), boundary.GetHeight());
			}
		}
		pageIndex = 0;
		foreach (GemBox.Pdf.PdfPage page in pdfdoc.Pages)
		{
			// pageIndex advances with the enumeration, which follows the order in which the pages
			// were added, so model page N is paired with PDF page N.
			document.SetPageProperty(pageIndex, page, pageContext);
			pageIndex++;
		}
		// A fallback signature field is added only when page writing set none. Signing happens
		// between BeginInit and EndInit on the field's appearance.
		if (sign != null && pageContext.GetSignatureField() == null)
		{
			GemBox.Pdf.Forms.PdfSignatureField signField = pdfdoc.Form.Fields.AddSignature();
			pageContext.SetSignatureField(signField);
			var appearance = signField.Appearance;
			appearance.BeginInit();
			signField.Sign(pageContext.GetSigner());
			appearance.EndInit();
		}
		// Full screen takes priority over outlines. When neither flag is true, the page mode is
		// left unchanged.
		if (descriptor?.IsFullScreen() == true)
		{
			pdfdoc.PageMode = GemBox.Pdf.PdfPageMode.FullScreen;
		}
		else if (descriptor?.ShowOutlines() == true)
		{
			pdfdoc.PageMode = GemBox.Pdf.PdfPageMode.UseOutlines;
		}
		// Encryption is applied after all content is written. It can throw, and then nothing is
		// saved.
		ApplyEncryption(optionsSource.GetUserPassword(), optionsSource.GetOwnerPassword(), optionsSource.GetPermissions(), pdfdoc, permissions);
		pdfdoc.GetChangeTracker().SetSuspended(false);
		pdfdoc.GetChangeTracker().Flush();
		pdfdoc.Save(stream);
	}

	/// <summary>
	/// Chooses a signature format from the certificate's format name and wraps certificate.Sign in
	/// a signer with the current date. Because UpdateDate is false, that date is the one used.
	/// </summary>
	private static DelegateSigner CreateSigner(DocumentInfo sign)
	{
		ISignatureData certificate = sign.BaseObject();
		GemBox.Pdf.Forms.PdfSignatureFormat signatureFormat;
		string formatName = certificate.GetFormatName();
		if (formatName == ResourceStrings.ResolveString(1898103251))
		{
			signatureFormat = GemBox.Pdf.Forms.PdfSignatureFormat.PKCS7;
		}
		else if (formatName == ResourceStrings.ResolveString(1898103286))
		{
			signatureFormat = GemBox.Pdf.Forms.PdfSignatureFormat.CAdES;
		}
		else if (formatName == ResourceStrings.ResolveString(1898104345))
		{
			signatureFormat = GemBox.Pdf.Forms.PdfSignatureFormat.PKCS7_SHA1;
		}
		else if (formatName == ResourceStrings.ResolveString(1898104320))
		{
			signatureFormat = GemBox.Pdf.Forms.PdfSignatureFormat.PKCS1;
		}
		else
		{
			// An unmatched or null format name falls back to PKCS7, the same result as the first
			// branch.
			signatureFormat = GemBox.Pdf.Forms.PdfSignatureFormat.PKCS7;
		}
		// The descriptive signer fields are filled from the DocumentInfo accessors exactly as
		// paired here.
		return new DelegateSigner(certificate.Sign, signatureFormat, certificate.GetCertificate())
		{
			UpdateDate = false,
			Date = System.DateTimeOffset.Now,
			Location = sign.Title(),
			Reason = sign.Author(),
			ContactInfo = sign.Subject(),
			ApplicationName = sign.Keywords(),
			ApplicationVersion = sign.Creator()
		};
	}

	/// <summary>
	/// Sets password encryption on the save options, or returns without changes when there are no
	/// passwords and the permissions equal the default.
	/// </summary>
	private static void ApplyEncryption(string userPassword, string ownerPassword, GemBox.Pdf.Security.PdfUserAccessPermissions permissions, GemBox.Pdf.PdfDocument result, PdfALevel valid)
	{
		if (string.IsNullOrEmpty(userPassword) && string.IsNullOrEmpty(ownerPassword) && permissions == DefaultPermissions.Value)
		{
			return;
		}
		// PDF/A levels reject any encryption request, including a request that only changes
		// permissions.
		if (ConformanceMapper.IsPdfA(valid))
		{
			throw new System.InvalidOperationException(ResourceStrings.ResolveString(1898104362));
		}
		// Equal non-null passwords throw. For example, two empty strings with non-default
		// permissions reach this check and throw, while two nulls pass it.
		if (userPassword == ownerPassword && userPassword != null)
		{
			throw new System.InvalidOperationException(ResourceStrings.ResolveString(1898104437));
		}
		GemBox.Pdf.Security.PdfPasswordEncryption encryption = result.SaveOptions.SetPasswordEncryption();
		encryption.DocumentOpenPassword = userPassword;
		encryption.PermissionsPassword = ownerPassword;
		encryption.Permissions = permissions;
		// Makes sure a version is set, using PDF 1.4 when none is.
		if (result.SaveOptions.Version == null)
		{
			result.SaveOptions.Version = GemBox.Pdf.PdfVersion.PDF_1_4;
		}
		// The encryption level is always RC4 128-bit, whatever the version.
		encryption.EncryptionLevel = GemBox.Pdf.Security.PdfEncryptionLevel.RC4_128;
	}

	/// <summary>
	/// Builds a stream object from an embedded resource and places it, through a dictionary inside
	/// a one-element array, into a catalog entry. All three objects are linked indirectly.
	/// </summary>
	private static void AddOutputIntent(GemBox.Pdf.PdfDocument pdf)
	{
		GemBox.Pdf.Objects.PdfDictionary stream = GemBox.Pdf.Objects.PdfStream.Create().Dictionary;
		// The stream dictionary gets an integer 3 entry and a six-element array of alternating 0
		// and 1.
		stream.Add(GemBox.Pdf.Objects.PdfName.Create(ResourceStrings.ResolveString(1898417233)), GemBox.Pdf.Objects.PdfInteger.Create(3));
		GemBox.Pdf.Objects.PdfArray range = GemBox.Pdf.Objects.PdfArray.Create(6);
		range.Add(GemBox.Pdf.Objects.PdfInteger.Zero);
		range.Add(GemBox.Pdf.Objects.PdfInteger.One);
		range.Add(GemBox.Pdf.Objects.PdfInteger.Zero);
		range.Add(GemBox.Pdf.Objects.PdfInteger.One);
		range.Add(GemBox.Pdf.Objects.PdfInteger.Zero);
		range.Add(GemBox.Pdf.Objects.PdfInteger.One);
		stream.Add(GemBox.Pdf.Objects.PdfName.Create(ResourceStrings.ResolveString(1898165771)), range);
		using (System.IO.Stream input = typeof(PdfDocumentWriter).Assembly.GetManifestResourceStream(ResourceStrings.ResolveString(1898104526)))
		{
			// The length recorded is the resource's own byte count, taken before the Flate filter
			// compresses the data.
			stream.Add(GemBox.Pdf.Objects.PdfName.Create(ResourceStrings.ResolveString(1898150159)), GemBox.Pdf.Objects.PdfInteger.FromInt64(input.Length));
			stream.AsStream().Filters.AddFilter(GemBox.Pdf.Filters.PdfFilterType.FlateDecode);
			// Data is written in the Decoded state, so the library applies FlateDecode itself. The
			// output stream must be closed before Commit.
			using (System.IO.Stream output = stream.AsStream().Open(GemBox.Pdf.Objects.PdfStreamDataMode.Write, GemBox.Pdf.Objects.PdfStreamDataState.Decoded, GemBox.Pdf.Objects.PdfStreamDataOptions.Default))
			{
				input.CopyTo(output);
			}
			stream.Stream.Commit();
		}
		// The capacity matches the seven entries added below.
		GemBox.Pdf.Objects.PdfDictionary dictionary = GemBox.Pdf.Objects.PdfDictionary.Create(7);
		dictionary.Add(GemBox.Pdf.Objects.PdfDictionary.TypeRule.GetName(), GemBox.Pdf.Objects.PdfName.Create(ResourceStrings.ResolveString(1898104550)));
		dictionary.Add(GemBox.Pdf.Objects.PdfDictionary.AltNameRule.GetName(), GemBox.Pdf.Objects.PdfName.Create(ResourceStrings.ResolveString(1898104593)));
		dictionary.Add(GemBox.Pdf.Objects.PdfName.Create(ResourceStrings.ResolveString(1898104577)), GemBox.Pdf.Objects.PdfString.Create(ResourceStrings.ResolveString(1898153904)));
		dictionary.Add(GemBox.Pdf.Objects.PdfName.Create(ResourceStrings.ResolveString(1898104609)), GemBox.Pdf.Objects.PdfString.Create(ResourceStrings.ResolveString(1898104655)));
		dictionary.Add(GemBox.Pdf.Objects.PdfName.Create(ResourceStrings.ResolveString(1898121716)), GemBox.Pdf.Objects.PdfString.Create(ResourceStrings.ResolveString(1898104642)));
		// This entry is always an empty string.
		dictionary.Add(GemBox.Pdf.Objects.PdfName.Create(ResourceStrings.ResolveString(1898104682)), GemBox.Pdf.Objects.PdfString.Empty);
		dictionary.Add(GemBox.Pdf.Objects.PdfName.Create(ResourceStrings.ResolveString(1898104725)), GemBox.Pdf.Objects.PdfIndirectObject.Create(stream.AsStream()));
		GemBox.Pdf.Objects.PdfArray interceptors = GemBox.Pdf.Objects.PdfArray.Create(1);
		interceptors.Add(GemBox.Pdf.Objects.PdfIndirectObject.Create(dictionary));
		pdf.GetCatalog().Add(GemBox.Pdf.Objects.PdfName.Create(ResourceStrings.ResolveString(1898104765)), GemBox.Pdf.Objects.PdfIndirectObject.Create(interceptors));
	}

	/// <summary>
	/// Adds two indirect catalog entries. The first is a dictionary whose Type name is the same
	/// name as its own catalog key. The second is a dictionary with one entry set to true.
	/// </summary>
	private static void AddAccessibilityEntries(GemBox.Pdf.PdfDocument pdf)
	{
		GemBox.Pdf.Objects.PdfDictionary policy = GemBox.Pdf.Objects.PdfDictionary.Create(1);
		policy.Add(GemBox.Pdf.Objects.PdfDictionary.TypeRule.GetName(), GemBox.Pdf.Objects.PdfName.Create(ResourceStrings.ResolveString(1898104745)));
		pdf.GetCatalog().Add(GemBox.Pdf.Objects.PdfName.Create(ResourceStrings.ResolveString(1898104745)), GemBox.Pdf.Objects.PdfIndirectObject.Create(policy));
		GemBox.Pdf.Objects.PdfDictionary attributes = GemBox.Pdf.Objects.PdfDictionary.Create(1);
		attributes.Add(GemBox.Pdf.Objects.PdfName.Create(ResourceStrings.ResolveString(1898104790)), GemBox.Pdf.Objects.PdfBoolean.True);
		pdf.GetCatalog().Add(GemBox.Pdf.Objects.PdfName.Create(ResourceStrings.ResolveString(1898104779)), GemBox.Pdf.Objects.PdfIndirectObject.Create(attributes));
	}

	/// <summary>
	/// Does nothing when descriptor is null. Otherwise it writes entries into the Info dictionary
	/// and collects escaped XML fragments for a metadata text stream.
	/// </summary>
	private static void WriteMetadata(MetadataBase descriptor, GemBox.Pdf.PdfDocument pdf, PdfALevel valid)
	{
		if (descriptor != null)
		{
			GemBox.Pdf.PdfDocumentInformation info = pdf.Info;
			info.Creator = descriptor.GetCreator();
			info.Producer = descriptor.GetProducer();
			// This is the dictionary that backs Info, so the writes below land directly in the
			// saved Info entries.
			GemBox.Pdf.Objects.PdfDictionary infoDictionary = GemBox.Pdf.Objects.PdfObjectExtensions.CreateOwnedDictionary(info);
			foreach (System.Collections.Generic.KeyValuePair<string, object> customProperty in descriptor.CustomProperties)
			{
				GemBox.Pdf.Objects.PdfName propertyName = GemBox.Pdf.Objects.PdfName.Create(customProperty.Key);
				object propertyValue = customProperty.Value;
				// Bool, int and double become native PDF values, and DateTime becomes a PDF date.
				// Any other value becomes invariant-culture text, so a long 5 is stored as the
				// string "5" and a decimal 1.5 as "1.5" under any culture.
				infoDictionary[propertyName] = propertyValue switch
				{
					bool propertyValueAsBoolean => GemBox.Pdf.Objects.PdfBoolean.FromBool(propertyValueAsBoolean),
					int propertyValueAsInteger => GemBox.Pdf.Objects.PdfInteger.Create(propertyValueAsInteger),
					double propertyValueAsDouble => GemBox.Pdf.Objects.PdfNumber.Create(propertyValueAsDouble),
					System.DateTime propertyValueAsDateTime => GemBox.Pdf.Objects.PdfString.Create((System.DateTimeOffset)propertyValueAsDateTime),
					_ => GemBox.Pdf.Objects.PdfString.Create(System.Convert.ToString(propertyValue, System.Globalization.CultureInfo.InvariantCulture), GemBox.Pdf.Text.PdfEncoding.UTF16BE, GemBox.Pdf.Objects.PdfStringForm.Literal)
				};
			}
			// Fragments stay null when their property is absent. AppendSection skips null lines
			// and whole sections whose lines are all null.
			string producerEntry = null;
			string keywordsEntry = null;
			string keywordsBag = null;
			string titleEntry = null;
			string authorsEntry = null;
			string subjectEntry = null;
			string creatorToolEntry = null;
			string creationDate = null;
			string modificationDate = null;
			string metadataDate = null;
			string format = null;
			// Starts as the descriptor's creator and may be replaced by a creator property below.
			string creator = descriptor.GetCreator();
			foreach (System.Collections.Generic.KeyValuePair<string, string> property in descriptor.Properties)
			{
				GemBox.Pdf.Objects.PdfName propertyName = null;
				GemBox.Pdf.Objects.PdfBasicObject propertyValue = null;
				string key = property.Key;
				if (key == ResourceStrings.ResolveString(1898154124))
				{
					propertyName = GemBox.Pdf.PdfDocumentInformation.KeywordsRule.GetName();
					// Keywords yield two fragments: the whole escaped value, and a list with one
					// item per comma-separated piece, trimmed. For example, "a, b" gives the items
					// "a" and "b".
					keywordsEntry = ResourceStrings.ResolveString(1898104826) + EscapeXml(property.Value) + ResourceStrings.ResolveString(1898104807);
					keywordsBag = ResourceStrings.ResolveString(1898103821) + string.Join(string.Empty, Array.ConvertAll(property.Value.Split(','), (string by) => ResourceStrings.ResolveString(1898103212) + EscapeXml(by.Trim()) + ResourceStrings.ResolveString(1898103203))) + ResourceStrings.ResolveString(1898103857);
				}
				else if (key == ResourceStrings.ResolveString(1898154320) || key == ResourceStrings.ResolveString(1898154377))
				{
					// The value must match one exact format, read in invariant culture as UTC. If
					// parsing fails, propertyName and propertyValue stay null, and the raw text is
					// stored under the key itself.
					if (System.DateTime.TryParseExact(property.Value, ResourceStrings.ResolveString(1898108473), System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AssumeUniversal, out System.DateTime date))
					{
						if (key == ResourceStrings.ResolveString(1898154320))
						{
							propertyName = GemBox.Pdf.PdfDocumentInformation.CreationDateRule.GetName();
							creationDate = ResourceStrings.ResolveString(1898103895) + date.ToString(ResourceStrings.ResolveString(1898103934), System.Globalization.CultureInfo.InvariantCulture) + ResourceStrings.ResolveString(1898103906);
							// Both date keys set metadataDate, so whichever comes later in the
							// enumeration decides it.
							metadataDate = ResourceStrings.ResolveString(1898103946) + date.ToString(ResourceStrings.ResolveString(1898103934), System.Globalization.CultureInfo.InvariantCulture) + ResourceStrings.ResolveString(1898103987);
						}
						else if (key == ResourceStrings.ResolveString(1898154377))
						{
							propertyName = GemBox.Pdf.PdfDocumentInformation.ModificationDateRule.GetName();
							modificationDate = ResourceStrings.ResolveString(1898104021) + date.ToString(ResourceStrings.ResolveString(1898103934), System.Globalization.CultureInfo.InvariantCulture) + ResourceStrings.ResolveString(1898104060);
							metadataDate = ResourceStrings.ResolveString(1898103946) + date.ToString(ResourceStrings.ResolveString(1898103934), System.Globalization.CultureInfo.InvariantCulture) + ResourceStrings.ResolveString(1898103987);
						}
						propertyValue = GemBox.Pdf.Objects.PdfString.Create((System.DateTimeOffset)date);
					}
				}
				else if (key == ResourceStrings.ResolveString(1898108508))
				{
					propertyName = GemBox.Pdf.PdfDocumentInformation.CreatorRule.GetName();
					// The raw value also replaces the Info Creator entry through the shared
					// assignment below.
					creator = property.Value;
				}
				else if (key == ResourceStrings.ResolveString(1898108494))
				{
					format = property.Value;
					// continue skips the Info assignment; the value is used only for the catalog
					// entry written later.
					continue;
				}
				else if (key == ResourceStrings.ResolveString(1898154296))
				{
					propertyName = GemBox.Pdf.PdfDocumentInformation.TitleRule.GetName();
					if (!string.IsNullOrEmpty(property.Value))
					{
						// A non-empty title makes viewers show the title rather than the file
						// name.
						pdf.ViewerPreferences.DisplayDocTitle = true;
					}
					titleEntry = ResourceStrings.ResolveString(1898139598) + EscapeXml(property.Value) + ResourceStrings.ResolveString(1898138645);
				}
				else if (key == ResourceStrings.ResolveString(1898110258))
				{
					propertyName = GemBox.Pdf.PdfDocumentInformation.AuthorRule.GetName();
					authorsEntry = ResourceStrings.ResolveString(1898104036) + string.Join(string.Empty, Array.ConvertAll(property.Value.Split(','), (string by) => ResourceStrings.ResolveString(1898103212) + EscapeXml(by.Trim()) + ResourceStrings.ResolveString(1898103203))) + ResourceStrings.ResolveString(1898104072);
				}
				else if (key == ResourceStrings.ResolveString(1898154250))
				{
					propertyName = GemBox.Pdf.PdfDocumentInformation.SubjectRule.GetName();
					subjectEntry = ResourceStrings.ResolveString(1898138674) + EscapeXml(property.Value) + ResourceStrings.ResolveString(1898138743);
				}
				// Known keys use the standard Info name and every other key is used as its own
				// name. Values are stored as UTF-16BE literal text unless a date was parsed.
				infoDictionary[propertyName ?? GemBox.Pdf.Objects.PdfName.Create(property.Key)] = propertyValue ?? GemBox.Pdf.Objects.PdfString.Create(property.Value, GemBox.Pdf.Text.PdfEncoding.UTF16BE, GemBox.Pdf.Objects.PdfStringForm.Literal);
			}
			if (!string.IsNullOrEmpty(descriptor.GetProducer()))
			{
				producerEntry = ResourceStrings.ResolveString(1898104110) + EscapeXml(descriptor.GetProducer()) + ResourceStrings.ResolveString(1898104155);
			}
			// On this path the creator fragment uses the possibly overridden creator. Dates
			// missing from the properties fall back to Info, whose creation date Write has already
			// set, so a creation fragment is always produced here.
			if (ConformanceMapper.RequiresExtendedXmp(valid))
			{
				if (!string.IsNullOrEmpty(creator))
				{
					creatorToolEntry = ResourceStrings.ResolveString(1898104129) + EscapeXml(creator) + ResourceStrings.ResolveString(1898104169);
				}
				if (string.IsNullOrEmpty(creationDate) && info.CreationDate != null)
				{
					System.DateTimeOffset date = info.CreationDate ?? default(System.DateTimeOffset);
					creationDate = ResourceStrings.ResolveString(1898103895) + date.ToString(ResourceStrings.ResolveString(1898103934), System.Globalization.CultureInfo.InvariantCulture) + ResourceStrings.ResolveString(1898103906);
					metadataDate = ResourceStrings.ResolveString(1898103946) + date.ToString(ResourceStrings.ResolveString(1898103934), System.Globalization.CultureInfo.InvariantCulture) + ResourceStrings.ResolveString(1898103987);
				}
				if (string.IsNullOrEmpty(modificationDate) && info.ModificationDate != null)
				{
					System.DateTimeOffset date = info.ModificationDate ?? default(System.DateTimeOffset);
					modificationDate = ResourceStrings.ResolveString(1898104021) + date.ToString(ResourceStrings.ResolveString(1898103934), System.Globalization.CultureInfo.InvariantCulture) + ResourceStrings.ResolveString(1898104060);
					metadataDate = ResourceStrings.ResolveString(1898103946) + date.ToString(ResourceStrings.ResolveString(1898103934), System.Globalization.CultureInfo.InvariantCulture) + ResourceStrings.ResolveString(1898103987);
				}
			}
			else if (!string.IsNullOrEmpty(descriptor.GetCreator()))
			{
				creatorToolEntry = ResourceStrings.ResolveString(1898104129) + EscapeXml(descriptor.GetCreator()) + ResourceStrings.ResolveString(1898104169);
			}
			if (!string.IsNullOrEmpty(format))
			{
				GemBox.Pdf.Objects.PdfDictionary entry = GemBox.Pdf.Objects.PdfDictionary.Create(1);
				entry.Add(GemBox.Pdf.Objects.PdfName.Create(ResourceStrings.ResolveString(1898107417)), GemBox.Pdf.Objects.PdfString.Create(format, GemBox.Pdf.Text.PdfEncoding.ASCII, GemBox.Pdf.Objects.PdfStringForm.Literal));
				// Replaces any existing catalog value under this name with a one-entry dictionary
				// holding the format as ASCII.
				pdf.GetCatalog()[GemBox.Pdf.Objects.PdfName.Create(ResourceStrings.ResolveString(1898324422))] = entry;
			}
			// A null CreatorTool uses a default text. An empty or whitespace-only value skips the
			// metadata stream entirely.
			if (descriptor.CreatorTool == null || !string.IsNullOrWhiteSpace(descriptor.CreatorTool))
			{
				string metadataCreatorTool = descriptor.CreatorTool ?? ResourceStrings.ResolveString(1898106570);
				System.Text.StringBuilder builder = new System.Text.StringBuilder(ResourceStrings.ResolveString(1898104210));
				builder.AppendLine();
				builder.AppendLine($"{ResourceStrings.ResolveString(1898104291)}{metadataCreatorTool}{ResourceStrings.ResolveString(1898152132)}");
				builder.AppendLine(ResourceStrings.ResolveString(1898117679));
				// The versioned section is written only when a version and revision can be derived
				// from the level.
				if (ConformanceMapper.TryGetPdfAVersion(valid, out var versionAsString, out var revisionAsString))
				{
					AppendSection(builder, ResourceStrings.ResolveString(1898117735), new string[]
					{
						ResourceStrings.ResolveString(1898117843) + versionAsString + ResourceStrings.ResolveString(1898117887),
						ResourceStrings.ResolveString(1898117860) + revisionAsString + ResourceStrings.ResolveString(1898117903)
					});
				}
				AppendSection(builder, ResourceStrings.ResolveString(1898117939), new string[]
				{
					producerEntry,
					keywordsEntry
				});
				AppendSection(builder, ResourceStrings.ResolveString(1898139549), new string[]
				{
					titleEntry,
					authorsEntry,
					subjectEntry,
					keywordsBag
				});
				AppendSection(builder, ResourceStrings.ResolveString(1898117985), new string[]
				{
					modificationDate,
					creationDate,
					metadataDate,
					creatorToolEntry
				});
				GemBox.Pdf.PdfDocumentIdentifier id = pdf.Id;
				// Both identifiers come from the SetId call in Write. A Guid.Empty part is left
				// out of the section.
				System.Guid creationId = id.Creation, modificationId = id.Modification;
				AppendSection(builder, ResourceStrings.ResolveString(1898118103), new string[]
				{
					(creationId != System.Guid.Empty) ? (ResourceStrings.ResolveString(1898117122) + creationId.ToString(ResourceStrings.ResolveString(1898417177), System.Globalization.CultureInfo.InvariantCulture) + ResourceStrings.ResolveString(1898117152)) : null,
					(modificationId != System.Guid.Empty) ? (ResourceStrings.ResolveString(1898117194) + modificationId.ToString(ResourceStrings.ResolveString(1898417177), System.Globalization.CultureInfo.InvariantCulture) + ResourceStrings.ResolveString(1898117224)) : null,
					ResourceStrings.ResolveString(1898117266),
                    ResourceStrings.ResolveString(1898117333)
                });
				builder.AppendLine(ResourceStrings.ResolveString(1898138803));
				pdf.Metadata.Value = builder.ToString();
				// The text is assigned first and its stream is then committed, so the value is
				// stored in the stream.
				GemBox.Pdf.Objects.PdfObjectExtensions.GetDictionary(pdf.Metadata).AsStream().Commit();
			}
		}
	}

	/// <summary>
	/// Writes the opening line, every non-null line and the closing line. Writes nothing when all
	/// lines are null, and also for an empty array, since TrueForAll returns true on it.
	/// </summary>
	private static void AppendSection(System.Text.StringBuilder stringBuilder, string openString, string[] props)
	{
		if (Array.TrueForAll(props, (string a) => a == null))
		{
			return;
		}
		stringBuilder.AppendLine(openString);
		foreach (string line in props)
		{
			if (line != null)
			{
				stringBuilder.AppendLine(line);
			}
		}
		stringBuilder.AppendLine(ResourceStrings.ResolveString(1898138762));
	}

	/// <summary>
	/// SecurityElement.Escape replaces &lt;, &gt;, &amp;, " and ' with entities, and returns null
	/// for null input.
	/// </summary>
	private static string EscapeXml(string value)
	{
		return System.Security.SecurityElement.Escape(value);
	}
}
